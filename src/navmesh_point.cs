/*
 * A node of the navigation graph: its neighbours and the path-search bookkeeping (scores, open and
 * closed flags, parent), which refresh clears.
 */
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

	//back to unvisited, for the next search
	public void refresh(){
		isClosed = false;
		on_open_list = false;
		my_parent = null;
		G_value = 0.0f;
		F_value = 0.0f;
	}
}
