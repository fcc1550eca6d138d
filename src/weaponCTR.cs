using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class weaponCTR : MonoBehaviour {
	public bool petrifiedShoulder;
	public GameObject weaponModel;
	public int myWeapon = -1;
}
