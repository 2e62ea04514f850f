/*
 * Spins the object every frame by speed degrees per second about the axis given by rotateX,
 * rotateY and rotateZ, and can restore the rotation saved by init.
 */
using UnityEngine;

public class AnimateRotate : MonoBehaviour
{
    private Vector3 startRotation;

    public float rotateX = 60f;
    public float rotateY = 60f;
    public float rotateZ = 60f;
    public float speed = 100;

    void Awake()
    {

    }

    void setup()
    {
        this.startRotation = transform.localEulerAngles;
    }
    
    public void init(float _speed, float _rotateX = 0.0f, float _rotateY = 0.0f, float _rotateZ = 0.0f)
    {
        this.speed = _speed;
        this.rotateX = _rotateX;
        this.rotateY = _rotateY;
        this.rotateZ = _rotateZ;
        setup();
    }

    void Update()
    {
        transform.Rotate(new Vector3(rotateX, rotateY, rotateZ), speed * Time.deltaTime);
    }

    /// <summary>
    /// Before any init call this restores a zero rotation.
    /// </summary>
    public void resetRotation()
    {
        transform.localEulerAngles = startRotation;
    }
}
