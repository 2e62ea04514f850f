using UnityEngine;

public class Coin : MonoBehaviour {

    public bool isCollected=false;
    public ParticleSystem particleSystem;
    public GameObject coinGraphics;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Marks the coin collected at once so it cannot be counted twice, and keeps the object 1 s for
    /// the particles.
    /// </summary>
    public void explode()
    {
        coinGraphics.SetActive(false);
        isCollected = true;
        particleSystem.Play();
        Destroy(this.gameObject, 1);
    }
}
