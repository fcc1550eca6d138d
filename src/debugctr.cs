/*
 * Debug player control. Horizontal and Vertical move the transform along world x and z by 0.05 per
 * physics step. A jump of 7 is allowed when y is within 0.2 of -6.5. The body turns to face its
 * motion.
 */
using UnityEngine;

public class debugctr : MonoBehaviour {

	 private Rigidbody torsoRigidbody;
	private Collider torsoCollider;
	private float powerInputH;
	private float powerInputV;
	private bool doJump;
	private float speed = 3;
	private float jumpHeight = 7;
	private float distToGround;
	private float startHeight;
	public GameObject floorControl;
	public bool isDead;
	private bool canJump;
	
	void Start () {
		torsoRigidbody = GetComponent<Rigidbody>();
		torsoCollider = GetComponent<Collider>();
		distToGround = torsoCollider.bounds.extents.y;
	}

	void Update () {
		powerInputH = Input.GetAxis("Horizontal");
		powerInputV = Input.GetAxis("Vertical");
		doJump = Input.GetKeyDown("space");
		canJump = Mathf.Abs(transform.position.y - -6.5f)  < 0.2f;
		
		if (doJump && canJump)
			torsoRigidbody.velocity = new Vector3(torsoRigidbody.velocity.x,jumpHeight,torsoRigidbody.velocity.z);
	}

	//movement
	void FixedUpdate() {

		Vector3 iterator = transform.position;
		// Full input on both axes moves about 0.071 per step.
		transform.position += new Vector3(powerInputH*0.05f,0,powerInputV*0.05f);

		// This vector runs from the new position back to the old one, so turning it 180 degrees
		// faces the way the body moved. Steps under 0.02 keep the current facing.
		Vector3 movementVector = new Vector3(iterator.x-transform.position.x,0,iterator.z-transform.position.z);
		if (movementVector.magnitude > 0.02f) {
			movementVector.Normalize();
			transform.LookAt(transform.position + Quaternion.Euler(0,180,0) * movementVector);
		}
	}

	void OnTriggerEnter(Collider c) {
		if (c.gameObject.tag == "DEADLY") {
		}
	}
}
