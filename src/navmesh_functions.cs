using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class navmesh_functions : MonoBehaviour {
	public GameObject findNearest(Vector3 pos, GameObject skip){ return null; }
}
