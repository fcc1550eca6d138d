using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class creature_animator : MonoBehaviour {
	public GameObject creature;
	public bool active_;

	//while active the creature stands on its player, turned as it is
	void LateUpdate () {
		if (active_){
			creature.transform.position = transform.position + Vector3.up*creature.GetComponent<cubeParent>().height*creature.transform.localScale.y;
			creature.transform.rotation = transform.rotation;
		}
	}
}
