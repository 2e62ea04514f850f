/*
 * Makes a selected character ball hop: on each physics step while selected and not cooling down, a
 * ray checks for ground just below the collider, and a hit on a non-trigger collider clears
 * velocity, pushes up with 250 times jumpForce, and blocks hops for 0.4 seconds.
 */
using UnityEngine;

public class CharacterSelectItem : MonoBehaviour {

	public bool selected;

	private Rigidbody rb;
	private float distToGround;
	bool cooldown;


	private Character character;

	private void Awake () {
		distToGround = GetComponent<Collider>().bounds.extents.y;
		rb = GetComponent<Rigidbody>();

		character = GetComponent<Ball>().character;

	}

	public void init() {
	}

	public void setSelected(bool val) {
		selected = val;
		cooldown = false;
	}

	private void FixedUpdate() {
		
		if (cooldown) {
			return;
		}

		if (selected) {
            RaycastHit hit;
            float rayLength = distToGround + 0.1f;
			if (Physics.Raycast(transform.position, -Vector3.up, out hit, rayLength)) {

				if (hit.collider.gameObject.GetComponent<Collider> ().isTrigger) {
					return;
				}

				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;
                rb.AddForce(Vector3.up * (1f * 250f * character.jumpForce));
				cooldown = true;
				LeanTween.delayedCall (0.4f, reset);
			}
		}

	}

	private void reset() {
		cooldown = false;
	}



}
