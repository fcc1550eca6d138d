using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cubeParent : MonoBehaviour {
	public GameObject parentPlayer;
	public float height;
	public GameObject shoulder; //holds the weapon
	public float ragdollSeconds = 3.0f;

	//the dead creature drops loose under gravity, then hides until its respawn (12) shows it again
	public IEnumerator createRagdoll(){
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null){
			body = gameObject.AddComponent<Rigidbody>();
		}
		body.isKinematic = false;
		body.useGravity = true;
		yield return new WaitForSeconds(ragdollSeconds);

		body.isKinematic = true;
		body.velocity = Vector3.zero;
		if (parentPlayer == null){ //not respawned yet
			gameObject.SetActive(false);
		}
	}

	//the weapon shoulder back to rest
	public void stiffenShoulder(){
		shoulder.transform.localRotation = Quaternion.identity;
	}
}
