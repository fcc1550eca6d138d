using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Diving_ControlScr1 : MonoBehaviour {
	public int spawnIndex;
	public bool shootMe;
	public float power;
	public float angle;
	public bool camLerp;
	public bool canControl;
	public void UpdateRay(){}
}
