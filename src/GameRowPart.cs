/*
 * Knocks a single row piece loose and can later put it back. restoreHit must first run while the
 * piece sits in place, because that call records its home pose, parent and Rigidbody. hit frees
 * the piece into physics and passes the knock on to the piece above it.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class GameRowPart : MonoBehaviour
{
	public bool isHit;
	public GameObject parent;
	public Vector3 startPos;
	public Vector3 defaultRotation;
	Rigidbody rb;
	bool isSetup;

	// Use this for initialization
	void Start()
	{

	}
	
	public void restoreHit()
	{
		// The first call stores the current pose as home, so a piece hit before this call would
		// take its displaced pose as home.
		if(!isSetup)
		{
			startPos = transform.position;
			defaultRotation = transform.eulerAngles;
			
			if(!GetComponent<Rigidbody>())
				gameObject.AddComponent<Rigidbody>();
			
			rb = GetComponent<Rigidbody>();
			rb.isKinematic = true;
			parent = transform.parent.gameObject;
			isSetup = true;
		}
		else
		{
			rb.useGravity = false;
			rb.isKinematic = true;
			rb.velocity = Vector3.zero;
			rb.angularVelocity  = Vector3.zero;

			transform.position = startPos;
			gameObject.layer = 1;
			transform.rotation = Quaternion.Euler(defaultRotation);
			transform.parent = parent.transform;

			if(GetComponent<PlatformMoving>())
			{
				GetComponent<PlatformMoving>().isActive = true;
			}
		}

		isHit = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	public void hit(Vector3 hitPoint, float speed, bool destroy)
	{
		// Each piece reacts only once per restore, which also keeps the upward chain from hitting
		// the same piece twice.
		if(isHit) return;

		isHit = true;

		// The passed speed is replaced, which gives a force scale of 40 × 35 = 1400 and a torque
		// of 35.
		speed = 35;

		if(!GetComponent<Rigidbody>())
			gameObject.AddComponent<Rigidbody>();
		
		if(GetComponent<PlatformMoving>())
		{
			GetComponent<PlatformMoving>().isActive = false;
		}
		
		if(GetComponentInChildren<PlatformMoving>())
		{
			GetComponentInChildren<PlatformMoving>().isActive = false;
		}
		
		Rigidbody body = GetComponent<Rigidbody>();
		body.useGravity = false;
		body.isKinematic = false;
		
		gameObject.layer = 2;
		
		Vector3 direction = -Vector3.forward + Vector3.up * 0.66f;
		// Integer Random.Range gives -3 to 2, so the sideways tilt runs from -0.3 to 0.2.
		float randomness = Random.Range(-3, 3);
		randomness *= 0.1f;
		direction += Vector3.right * randomness;
		
		body.AddForceAtPosition(direction * (40f * speed), new Vector3(hitPoint.x, transform.position.y, transform.position.z));
		body.AddTorque(-Vector3.forward * (1f * speed));
		
		transform.parent = null;
		
		if(GetComponent<PlatformDeathRow>() == false)
		{
			Vector3 lineBottom = transform.position;
			Vector3 lineTop = new Vector3(transform.position.x, transform.position.y + 5, transform.position.z);
			gameObject.layer = 2;
			// -5 clears only bit 2, so the linecast skips layer-2 objects, including this freshly
			// hit piece, and finds the piece up to 5 units above.
			int layerMask = -5;
			
			RaycastHit hit;
			if (Physics.Linecast(lineBottom, lineTop, out hit, layerMask))
			{
				if(hit.collider.gameObject == this) return;
				
				if(hit.collider.GetComponent<GameRowPart>() && !hit.collider.GetComponent<GameRowPart>().isHit)
				{
					hit.collider.GetComponent<GameRowPart>().hit(hitPoint, speed, destroy);
				}
			}
		}
		
		if(destroy)
		{
			Destroy(gameObject, 2f);
		}
	}
}
