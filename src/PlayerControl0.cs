/*
 * Camera-relative player control. Horizontal and Vertical move the transform along the camera's
 * flattened right and forward axes, 0.05 per physics step at full input. Inputs are zeroed while
 * Map_Control disables controls. The body turns to face its motion.
 */
using UnityEngine;

public class PlayerControl0 : MonoBehaviour {
	private Rigidbody torsoRigidbody;
	private Collider torsoCollider;

	private float powerInputH;
	private float powerInputV;
	private bool canJump, doJump;
	private float speed = 3;
	private float jumpHeight = 8.5f;
	private float distToGround;
	private float startHeight;
	public GameObject floorControl;
	public bool isDead;
	
	private int mapType;
	
	
	void Start () {
		torsoRigidbody = GetComponent<Rigidbody>();
		torsoCollider = GetComponent<Collider>();
		distToGround = torsoCollider.bounds.extents.y;
	}

	void Update () {
		if (!(GameObject.FindGameObjectWithTag("netManage")
				       .GetComponent<Map_Control>().disableControls)) {
			powerInputH = Input.GetAxis("Horizontal");
			powerInputV = Input.GetAxis("Vertical");
		} else {powerInputH = 0; powerInputV = 0;}
		doJump = Input.GetKeyDown("space") && !(GameObject.FindGameObjectWithTag("netManage")
				       .GetComponent<Map_Control>().disableControls);
		
		// Counts as grounded only when y is within 0.2 of -6.5. For example, -6.4 passes and -6.2
		// fails.
		canJump = Mathf.Abs(transform.position.y - -6.5f)  < 0.2f;
		
		
		if (doJump && canJump)
			torsoRigidbody.velocity = new Vector3(torsoRigidbody.velocity.x,jumpHeight,torsoRigidbody.velocity.z);
	}

	//movement
	void FixedUpdate() {

		Vector3 iterator = transform.position;
		// Clears horizontal velocity so only the direct position moves steer. Vertical velocity is
		// kept for jumps and gravity.
		GetComponent<Rigidbody>().velocity = new Vector3(0,GetComponent<Rigidbody>().velocity.y,0);
		//Horizontal
		Vector3 base_Movement = Camera.main.transform.rotation * Vector3.right;
		transform.position += new Vector3(base_Movement.x,0,base_Movement.z).normalized*powerInputH*0.05f;
		//Vertical
		base_Movement = Camera.main.transform.rotation * Vector3.forward;
		transform.position += new Vector3(base_Movement.x,0,base_Movement.z).normalized*powerInputV*0.05f;
		
		//cleanup
		Vector3 movementVector = new Vector3(iterator.x-transform.position.x,0,iterator.z-transform.position.z);
		if (movementVector.magnitude > 0.02f) {
			movementVector.Normalize();
			transform.LookAt(transform.position + Quaternion.Euler(0,180,0) * movementVector);
		}
	}

	void OnTriggerEnter(Collider c) {
	}
}
