using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PerspectiveSwitcher : MonoBehaviour {
	public void Switch(){}
}
