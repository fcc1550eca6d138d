using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Diving_ControlScr : MonoBehaviour {
	public bool camLerp;
	public bool canControl;
	public void UpdateRay(){}
}
