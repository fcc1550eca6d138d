using UnityEngine;

public class coinInstance_unstable : MonoBehaviour {
	public int coinIndex;
	private bool claimed;

	//the local player's touch tells the host, who removes the coin everywhere and scores it (packet 14: 5, then 6).
	void OnTriggerEnter(Collider c){
		if (claimed || c.gameObject.tag != "Player"){return;}

		// The Player-tagged collider sits two levels below an object carrying cubeParent.
		GameObject player_ = c.gameObject.transform.parent.parent.gameObject.GetComponent<cubeParent>().parentPlayer;
		if (player_.GetComponent<shared_functions>().localPlayer){
			claimed = true;
			byte[] info = new byte[]{5, (byte)coinIndex, (byte)GameObject.FindGameObjectWithTag("netManage").GetComponent<Map_Control>().localPlayerNumber};
			GameObject.FindGameObjectWithTag("netManage").GetComponent<GameplayGod>().net_toHost(14, info, true);
		}
	}
}
