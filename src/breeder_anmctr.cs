using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class breeder_anmctr : MonoBehaviour {
	public void closeInv(){}
}
