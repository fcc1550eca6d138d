using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class navmesh_functions : MonoBehaviour {
	//the node (a child of navGod) nearest to pos, but skip
	public GameObject findNearest(Vector3 pos, GameObject skip){
		GameObject nearest = null;
		float nearest_dist = float.MaxValue;
		foreach (Transform node in transform){
			float dist = Vector3.Distance(node.position, pos);
			if (node.gameObject != skip && dist < nearest_dist){
				nearest_dist = dist;
				nearest = node.gameObject;
			}
		}
		return nearest;
	}
}
