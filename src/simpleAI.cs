using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class simpleAI : MonoBehaviour {
	public void reset_mind(){}
}
