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
	public void tickets_recieve_ack(uint user, string file){}
	public void got_someones_creature(string creature, int player){}
	public void someone_acknowledged_me(int player){}
	public void are_all_the_creatures_ready(int player){}
	public void setup_gamemode_(){}
}
