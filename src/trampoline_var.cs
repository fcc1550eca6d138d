using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class trampoline_var : MonoBehaviour {
	public float FORCE;
}
