/*
 * Handles stage events for a falling-floor mode. Each frame it watches the players this machine
 * moves and reports a fall below `fallDeath_y` to every peer. It keeps a per-player alive table,
 * and when the last player dies it stops the floor controller's two coroutines and restarts the
 * floor build. The `Cmd` methods pack stage events into small byte arrays: a tag value first, then
 * arguments, all sent through `GameplayGod.net_toAll` with the same channel number.
 */
using UnityEngine;
using System.Collections.Generic;

public class Network_unstableearthSetup : MonoBehaviour {
	public bool isAlive = false;
	public bool canJump = false;

	public bool[] playersAlive;
	public float fallDeath_y = -20.0f; //below the floor (y -10): fallen off
	/// <summary>
	/// Holds players already reported, so one that stays below the line is not reported again on
	/// every later frame.
	/// </summary>
	private List<GameObject> fallen = new List<GameObject>();

	/// <summary>
	/// A player who falls below the floor dies: the machine that moves it (its own; the host's for a
	/// bot) tells everyone once (11, no killer).
	/// </summary>
	void Update(){
		GameObject net = GameObject.FindGameObjectWithTag("netManage");
		Map_Control map = net.GetComponent<Map_Control>();
		for (int pid = 0; pid < map.playerObjects.Length + map.AI_player_objects.Length; pid++){
			// Ids below the length of `playerObjects` are looked up there; `AI_id` maps the others
			// into `AI_player_objects`. Unspawned entries are null and are skipped.
			GameObject guy = map.is_real_player(pid) ? map.playerObjects[pid] : map.AI_player_objects[map.AI_id(pid)];
			// A real player is reported only by its own machine, and a bot only by the host, so
			// each fall is sent from one place.
			bool mine = map.is_real_player(pid) ? pid == map.localPlayerNumber : net.GetComponent<lobbyGod>().host;
			if (guy != null && mine && guy.transform.position.y < fallDeath_y && !fallen.Contains(guy)){
				fallen.Add(guy);
				net.GetComponent<GameplayGod>().net_toAll(11, true, new byte[]{(byte)pid, 69, 0, 0});
			}
		}
	}

	public void reset_playersAlive(int totalPlayers){
		playersAlive = new bool[totalPlayers];
		for (int j = 0; j < totalPlayers; j++){
			playersAlive [j] = true;
		}	
	}

	public void player_died(int the_player){
		// `the_player` must be below the length given to `reset_playersAlive`. Example: with three
		// players of whom two are already dead, this death brings `leftAlive` to 0 and triggers
		// the rebuild.
		playersAlive [the_player] = false;

		int leftAlive = 0;
		foreach(bool s in playersAlive){
			if (s)
				leftAlive++;
		}
		if (leftAlive == 0) {
			transform.GetComponent< FloorController2 > ().StopCoroutine (transform.GetComponent< FloorController2 > ().routine);
			transform.GetComponent< FloorController2 > ().StopCoroutine (transform.GetComponent< FloorController2 > ().routineCoins);
			transform.GetComponent< FloorController2 > ()._buildFloor_startDelay_ ();
		}
	}

	public void CmdBuildFloorz_(){
		byte[] stage_build_info = new byte[1];stage_build_info [0] = 2;
		GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, true, stage_build_info);
	}

	public void CmdStartStagez(int st){
		// the fallen come back for the new stage, each at its first spawn point (12)
		GameplayGod god = GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ();
		for (int pid = 0; pid < god.initialSpawns.Length + god.initial_AI_Spawns.Length; pid++){
			// Real players take ids `0..initialSpawns.Length-1`, and bots follow. For example,
			// with 2 real players, id 3 respawns at `initial_AI_Spawns[1]`.
			god.GetComponent<Map_Control>().respawn(pid, pid < god.initialSpawns.Length ? god.initialSpawns[pid] : god.initial_AI_Spawns[pid - god.initialSpawns.Length]);
		}
		byte[] stage_start_info = new byte[2];
		stage_start_info [0] = 4;
		stage_start_info [1] = (byte)st;
		GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, true, stage_start_info);
	}

	public void CmdDropTiles (int a_index, int b_index) {
		byte[] stage_kill_info = new byte[3];
		stage_kill_info [0] = 1;
		stage_kill_info [1] = (byte)a_index;
		stage_kill_info [2] = (byte)b_index;
		GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, true, stage_kill_info);
	}

	public void CmdSpawncoins(Vector3[] coinpos, int coinIndex){
		// Layout: tag, coin count, `coinIndex`, then x, y, z per coin. For example, two coins give
		// 9 bytes, with the second coin at indices 6 to 8.
		byte[] stage_coin_info = new byte[coinpos.Length * 3 + 3];
		stage_coin_info [0] = 3;
		stage_coin_info [1] = (byte)coinpos.Length;
		stage_coin_info [2] = (byte)coinIndex;

		for (int i = 0; i < coinpos.Length; i++) {
			// Each coordinate becomes one byte, so fractions are dropped, and only whole values
			// 0–255 arrive as sent.
			stage_coin_info [3 + i * 3] = (byte)coinpos [i].x;
			stage_coin_info [4 + i * 3] = (byte)coinpos [i].y;
			stage_coin_info [5 + i * 3] = (byte)coinpos [i].z;
		}
		GameObject.FindGameObjectWithTag ("netManage").GetComponent < GameplayGod > ().net_toAll (14, true, stage_coin_info);
	}
}
