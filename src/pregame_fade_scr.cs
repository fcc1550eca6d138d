using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class pregame_fade_scr : MonoBehaviour {
	public int gamesecs;
	public void do_play_(GameObject player){}
	public void updateScores(int[] scores){}
	public void game_over(){}
	public void increaseEXP(){}
}
