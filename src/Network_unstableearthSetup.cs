using UnityEngine;

public class Network_unstableearthSetup : MonoBehaviour {
	public bool isAlive = false;
	public bool canJump = false;

	public bool[] playersAlive;

	/// <summary>
	/// Must be called with the real player count before player_died. Indices passed to player_died
	/// must be below it.
	/// </summary>
	public void reset_playersAlive(int totalPlayers){
		playersAlive = new bool[totalPlayers];
		for (int j = 0; j < totalPlayers; j++){
			playersAlive [j] = true;
		}	
	}

	public void player_died(int the_player){
		playersAlive [the_player] = false;

		int leftAlive = 0;
		foreach(bool s in playersAlive){
			if (s)
				leftAlive++;
		}
		// Once nobody is left, stop the floor's drop and coin coroutines and schedule a rebuild. A
		// repeat death report with everyone already down triggers this again.
		if (leftAlive == 0) {
			transform.GetComponent< FloorController2 > ().StopCoroutine (transform.GetComponent< FloorController2 > ().routine);
			transform.GetComponent< FloorController2 > ().StopCoroutine (transform.GetComponent< FloorController2 > ().routineCoins);
			transform.GetComponent< FloorController2 > ()._buildFloor_startDelay_ ();
		}
	}

	public void CmdBuildFloorz_(){
		// Sent on channel 14. The first byte picks the action: 1 drop tiles, 2 build floor, 3
		// coins, 4 start stage.
		byte[] stage_build_info = new byte[1];stage_build_info [0] = 2;
		GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, true, stage_build_info);
	}

	public void CmdStartStagez(int st){
		byte[] stage_start_info = new byte[2];
		stage_start_info [0] = 4;
		stage_start_info [1] = (byte)st;
		GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, true, stage_start_info);
	}

	public void CmdDropTiles (int a_index, int b_index) {
		byte[] stage_kill_info = new byte[3];
		stage_kill_info [0] = 1;
		// Indices are cast to byte, so they must lie in 0..255.
		stage_kill_info [1] = (byte)a_index;
		stage_kill_info [2] = (byte)b_index;
		GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, true, stage_kill_info);
	}

	/// <summary>
	/// Layout: [3, count, coinIndex, then x,y,z per coin]. Two coins take 9 bytes. Coordinates are
	/// cast to byte, so fractions are dropped and only 0..255 survives. The count is capped at 255.
	/// </summary>
	public void CmdSpawncoins(Vector3[] coinpos, int coinIndex){
		byte[] stage_coin_info = new byte[coinpos.Length * 3 + 3];
		stage_coin_info [0] = 3;
		stage_coin_info [1] = (byte)coinpos.Length;
		stage_coin_info [2] = (byte)coinIndex;

		for (int i = 0; i < coinpos.Length; i++) {
			stage_coin_info [3 + i * 3] = (byte)coinpos [i].x;
			stage_coin_info [4 + i * 3] = (byte)coinpos [i].y;
			stage_coin_info [5 + i * 3] = (byte)coinpos [i].z;
		}
		GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, true, stage_coin_info);
	}
}
