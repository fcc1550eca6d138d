using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class navmesh_point : MonoBehaviour {
	public List<GameObject> neighbours = new List<GameObject>();
	public float G_value;
	public float F_value;
	public bool isClosed;
	public bool on_open_list;
	public GameObject my_parent;
	public void refresh(){}
}
