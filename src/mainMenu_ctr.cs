using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class mainMenu_ctr : MonoBehaviour {
	public int breedsecs;
	public int roundsecs;
	public List<string> customNames = new List<string>();
	public List<GameObject> menu_players = new List<GameObject>();
	public int num_good_to_go;
	public int totalConnected;
	public GameObject canvas_mapbuttons;
	public void isConnected(int player){}
	public void change_miniSettings(int which, int value){}
	public string getOptionName_(int option, int value, bool translate){ return null; }
	public void getKicked(){}
	public void customcreatures_addremove(int op, string name){}
	public void removeAllPlayers(){}
	public void add_player_entry(string name, int index, bool isReal){}
	public void START(){}
	public void mouse_click(){}
	public void click_gamemode_button(int index, int menutype, string text){}
}
