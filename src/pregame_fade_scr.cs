using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class pregame_fade_scr : MonoBehaviour {
	public int gamesecs;
	public UnityEngine.UI.Image fade; //black over the screen before the round
	public UnityEngine.UI.Text clock;
	public UnityEngine.UI.Text scoreboard;

	//the round begins: the black fades away, the HUD shows the player's health and the clock runs
	public void do_play_(GameObject player){
		GameObject.FindGameObjectWithTag("netManage").GetComponent<Map_Control>().healthGUI_.text = player.GetComponent<shared_functions>().HEALTH_.ToString();
		StartCoroutine(fade_in());
		StartCoroutine(round_clock());
	}
	private IEnumerator fade_in(){
		for (float t = 0; t < 1.0f; t += Time.deltaTime){
			fade.color = new Color(0, 0, 0, 1.0f - t);
			yield return null;
		}
		fade.color = Color.clear;
	}
	//gamesecs count down; at 0 the host ends the game for all (30). 0 from the start: no time limit
	private IEnumerator round_clock(){
		while (gamesecs > 0){
			clock.text = (gamesecs/60) + ":" + (gamesecs%60).ToString("00");
			yield return new WaitForSeconds(1.0f);
			gamesecs--;
			if (gamesecs == 0 && GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>().host){
				GameObject.FindGameObjectWithTag("netManage").GetComponent<GameplayGod>().net_toAll(30, true, new byte[0]);
			}
		}
	}

	//a line a player: name and score
	public void updateScores(int[] scores){
		GameObject net = GameObject.FindGameObjectWithTag("netManage");
		Map_Control map = net.GetComponent<Map_Control>();
		string board = "";
		for (int i=0; i<scores.Length; i++){
			string name = map.is_real_player(i) ? net.GetComponent<GameplayGod>().lobby_names_[i] : net.GetComponent<lobbyGod>().AI_names_[map.AI_id(i)];
			board += name + ": " + scores[i] + "\n";
		}
		scoreboard.text = board;
	}

	public void game_over(){
		StopAllCoroutines();
		GameObject.FindGameObjectWithTag("netManage").GetComponent<Map_Control>().disableControls = true;
		clock.text = "Game Over";
	}

	//the round's score goes onto the player's EXP
	public void increaseEXP(){
		Map_Control map = GameObject.FindGameObjectWithTag("netManage").GetComponent<Map_Control>();
		int exp;
		SteamUserStats.GetStat("EXP", out exp);
		SteamUserStats.SetStat("EXP", exp + map.scores[map.localPlayerNumber]);
		SteamUserStats.StoreStats();
	}
}
