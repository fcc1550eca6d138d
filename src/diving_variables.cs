using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class diving_variables : MonoBehaviour {
	public GameObject[] spawns;
	public bool doRave;
	public void changeBG(int index){}
	public void start_rave(){}
}
