/*
 * Moves the level camera after each frame so it keeps a fixed offset from the player, and stops
 * once the level is over.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    private Transform target;

    private Player player;

    Vector3 cameraPos;
    Vector3 startPos;

    private LevelManager manager;

    void Awake()
    {

    }

    /// <summary>
    /// The offset is read from the camera only on the first call, while startPos is still zero;
    /// later calls just put the camera back there.
    /// </summary>
    public void init()
    {

        manager = FindObjectOfType<LevelManager>();
        player = GetComponent<Player>();

        target = player.sphere.transform;

        if (startPos == Vector3.zero)
        {
            cameraPos = new Vector3(manager.camera.transform.position.x, manager.camera.transform.position.y, manager.camera.transform.position.z);
            startPos = new Vector3(cameraPos.x, cameraPos.y, cameraPos.z);
        }

        manager.camera.transform.position = startPos;



    }

    void LateUpdate()
    {
        
        if(manager == null)
        {
            return;
        }

        if(manager.isGameOver)
        {
            return;
        }

        Vector3 newPos;


        // In horizontal levels x follows the ball sphere and z follows this object, while y rises
        // only during a bounce, by the height above startPosBall; other levels follow this
        // object's y and z.
        if(manager.levelAngle == LevelManager.LevelAngles.HORIZONTAL)
        {
            float bounceDistance = 0f;
            if (player.isBouncing)
            {
                bounceDistance = transform.position.y - manager.startPosBall.y;
            }

            newPos = new Vector3(cameraPos.x + target.transform.position.x, cameraPos.y + bounceDistance, cameraPos.z + transform.position.z);
            
        } else
        {
            newPos = new Vector3(cameraPos.x, cameraPos.y + transform.position.y, cameraPos.z + transform.position.z);

        }


        manager.camera.transform.position = newPos;


    }

}
