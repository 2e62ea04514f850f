/*
 * Pickup that follows the player sphere's position through LevelManager. It destroys itself once
 * its z exceeds the player's z by more than 15. When collected, it hides its visuals, plays its
 * particles and removes itself after a delay.
 */
using UnityEngine;

public class PowerItem : MonoBehaviour
{
    public GAMERULES.ITEM_TYPES itemType;
    public bool isCollected;
    public ParticleSystem particleSystem;

    public GameObject itemGraphics;
    public GameObject collided;
    public int itemEffect = 1;

    public Light light;

    private bool inited;
    private bool destroyed;

    private LevelManager manager;

    private Transform playerTransform;

    void Start()
    {
        init();
    }

    public void init()
    {
        manager = FindObjectOfType<LevelManager>();
        // Requires a LevelManager with its sphere assigned when init runs.
        playerTransform = manager.sphere.transform;
        // A TIME item activates its light object but leaves the light disabled; every other type
        // keeps the light's current enabled state.
        if (itemType == GAMERULES.ITEM_TYPES.TIME)
        {
            light.gameObject.SetActive(true);
            light.enabled = false;
            light.intensity = 0.3f;
        }
        else
        {
            light.intensity = 0.3f;
        }
        inited = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!inited)
            return;
        if (destroyed)
            return;
        // With the player at z 10, an item at z 26 is destroyed and one at z 25 stays.
        if (playerTransform.position.z + 15 < transform.position.z)
        {
            // destroyed prevents repeat Destroy calls in the frames before the object goes away.
            destroyed = true;
            GameObject.Destroy(gameObject);
        }       
    }

    public void explode()
    {
        itemGraphics.SetActive(false);
        light.enabled = false;
        isCollected = true;
        particleSystem.Play();
        // The 3 s delay lets the particle effect play out before the object is removed.
        Destroy(gameObject, 3.0f);
    }
}
