/*
 * Moves a `platform` `Rigidbody` back and forth between `startTransform` and `endTransform` at
 * `moveSpeed`. It first heads for the start and turns around whenever it comes within one physics
 * step of its target.
 */
using UnityEngine;

public class PlatformMove : MonoBehaviour {
	public GameObject platform;

	public Transform startTransform;
	public Transform endTransform;

	Vector3 direction;
	Transform destination;

	public float moveSpeed;

	// Use this for initialization

	void Start(){
		SetDestination (startTransform);
	}

	void FixedUpdate () {
		platform.GetComponent<Rigidbody> ().MovePosition (platform.transform.position + direction * moveSpeed * Time.fixedDeltaTime);
		// The threshold is one step's travel. For example, speed 2 with a 0.02 s step gives 0.04,
		// so the platform turns around before it can pass the target.
		if (Vector3.Distance (platform.transform.position, destination.position) < moveSpeed * Time.fixedDeltaTime)
			SetDestination (destination == startTransform ? endTransform : startTransform);

	}

	void OnDrawGizmos(){
		Gizmos.DrawWireCube (startTransform.position, platform.transform.localScale);
		Gizmos.DrawWireCube (endTransform.position, platform.transform.localScale);
	}

	void SetDestination (Transform dest){
		destination = dest;
		direction = (destination.position - platform.transform.position).normalized;
	}
}
