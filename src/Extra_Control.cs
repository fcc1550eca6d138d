using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Extra_Control : MonoBehaviour {
	public List<uint> ticket_theuser_ = new List<uint>();
	public List<string> ticket_thefile_ = new List<string>();
	public List<string> ticket_playername_ = new List<string>();
	public List<string>[] player_creature_constituents;
	public bool[] who_has_acknowledged;
	public bool[] host_areweready;
	public GameObject loadWindow;
	public Transform loadWindow_canvas;

	//the user has the creature file now: its ticket goes.
	public void tickets_recieve_ack(uint user, string file){
		for (int i=0; i<ticket_thefile_.Count; i++){
			if (ticket_theuser_[i] == user && ticket_thefile_[i] == file){
				ticket_theuser_.RemoveAt(i);
				ticket_thefile_.RemoveAt(i);
				ticket_playername_.RemoveAt(i);
				return;
			}
		}
	}

	//a player's bred creature, one cube a line; tell them we have it.
	public void got_someones_creature(string creature, int player){
		player_creature_constituents[player] = new List<string>(creature.Split('\n'));
		GetComponent<GameplayGod>().net_toOne(22, new byte[0], true, GetComponent<GameplayGod>().lobby_members_[player]);
	}

	//once everyone has my creature, tell the host.
	public void someone_acknowledged_me(int player){
		if (who_has_acknowledged[player]){return;}
		who_has_acknowledged[player] = true;
		if (System.Array.TrueForAll(who_has_acknowledged, a => a)){
			GetComponent<GameplayGod>().net_toHost(23, new byte[0], true);
		}
	}

	//host: once every creature reached everyone, end breeding for all.
	public void are_all_the_creatures_ready(int player){
		if (host_areweready[player]){return;}
		host_areweready[player] = true;
		if (System.Array.TrueForAll(host_areweready, a => a)){
			GetComponent<GameplayGod>().net_toAll(24, true, new byte[0]);
		}
	}

	//the round starts: fresh scores on the board, the players free to move (unstable earth's floor frees them itself).
	public void setup_gamemode_(){
		Map_Control map = GetComponent<Map_Control>();
		map.scores = new int[map.playerObjects.Length + map.AI_player_objects.Length];
		GetComponent<GameplayGod>().pregame_fade.GetComponent<pregame_fade_scr>().updateScores(map.scores);
		if (Application.loadedLevelName != "5_UnstableEarth"){
			map.unkinemate_players();
		}
	}
}
