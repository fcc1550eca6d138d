using UnityEngine;

public class CoinSpin : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Turns 3 degrees per frame, so the speed follows the frame rate: 180 degrees per second
		// at 60 fps.
		transform.Rotate (Vector3.up * 3);
	}
}
