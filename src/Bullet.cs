/*
 * Moves a projectile along negative Z at a fixed speed once init has run. Each frame it sweeps two
 * parallel linecasts over the distance it will travel in that frame. The first unhit row part it
 * meets is hit, and the bullet then destroys itself; a non-player ball in the path stops it for
 * that frame.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

    private float speed;
    private LevelManager manager;
    private bool isSetup=false;
    public bool destroyed=false;

    private Vector3 lastPos;

    public GameObject bulletGraphics;
    public ParticleSystem particles;
    public AudioSource explosionSound;
    private RaycastHit hit;

    // Use this for initialization
    void Start () {
	
	}
	
	public void init(float startSpeed)
    {
        manager = FindObjectOfType<LevelManager>();
        // The bullet is 25 units per second faster than the shooter; a startSpeed of 10 gives 35.
        speed = startSpeed + 25f;
        lastPos = transform.position;

        isSetup = true;
    }

    // Update is called once per frame
    void Update () {
        if (!isSetup || destroyed)
        {
            return;
        }
        float newZ = transform.position.z;
        newZ = newZ - (Time.deltaTime * speed);

        Vector3 oldPos = new Vector3(transform.position.x, 0f, transform.position.z);
        Vector3 newPos = new Vector3(transform.position.x, 0f, newZ);

        // Two rays, 0.15 to each side of the centre at height 0.1, give the bullet a width.
        // Because of ||, the right ray is cast only when the left one misses, and hit then holds
        // whichever ray hit.
        Vector3 offsetLeftOld = new Vector3(oldPos.x-0.15f, 0.1f, oldPos.z);
        Vector3 offsetLeftNew = new Vector3(newPos.x - 0.15f, 0.1f, newPos.z);
        Vector3 offsetRightOld = new Vector3(oldPos.x + 0.15f, 0.1f, oldPos.z);
        Vector3 offsetRightNew = new Vector3(newPos.x + 0.15f, 0.1f, newPos.z);

        int layerMask = -5;
        if (Physics.Linecast(offsetLeftOld, offsetLeftNew, out hit)==true || Physics.Linecast(offsetRightOld, offsetRightNew, out hit) == true)
        {
            if (hit.collider.GetComponent<GameRowPart>() && hit.collider.GetComponent<GameRowPart>().isHit == false)
            {
                hit.collider.GetComponent<GameRowPart>().hit(transform.position, speed, manager.levelType == LevelManager.LevelTypes.ARCADE);
                destroyBullet();
                return;
            }else if (hit.collider.GetComponent<Ball>() && hit.collider.GetComponent<Ball>().isPlayer ==false)
            {
                // Returns before the position update, so the bullet stays where it is while that
                // ball is in its path.
                return;
            }
        }
        // y is set to 0 on every move.
        transform.position = newPos;
    }

    void destroyBullet()
    {

        if (GameManager.playerData.soundMuted == false)
        {
            explosionSound.Play();
        }
        
        bulletGraphics.SetActive(false);
        particles.Play();
        destroyed = true;
        // The delayed destroy leaves 2 s for the particles and the sound; destroyed already stops
        // Update from moving the bullet or hitting again.
        Destroy(this.gameObject, 2f);

    }
}
