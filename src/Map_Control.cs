using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Map_Control : MonoBehaviour {
	public GameObject[] playerObjects;
	public GameObject[] AI_player_objects;
	public int localPlayerNumber;
	public int[] scores;
	public int gameMode_;
	public int breedSeconds;
	public bool disableControls;
	public Vector3 last_checkpoint;
	public List<string> stats_levels;
	public GameObject[] creatureBuffer;
	public UnityEngine.UI.Text gui_gametype;
	public UnityEngine.UI.Text healthGUI_;
	public GameObject respawn_widget;
	public bool respawn_is_played;
	public GameObject perklord;
	public GameObject zombieOverlay_;
	public GameObject you_are_infected;
	public GameObject zombieParticle;
	public GameObject coinParticle;
	public GameObject breedSCROLL;
	public UnityEngine.UI.Text chatBox;
	public GameObject outro; //frame_holder

	// real players come first, then the bots
	public bool is_real_player(int pid){
		return pid < playerObjects.Length;
	}
	public int AI_id(int pid){
		return pid - playerObjects.Length;
	}
	public void addChat(string text, string hexColour){
		chatBox.text += "<color=#" + hexColour + ">" + text + "</color>";
	}
	public void do_outro(string level){
		outro.SetActive(true);
		outro.GetComponent<frame_holder>().Play(level);
	}
	public void DeserializeTransform(byte[] data, int kind){}
	public void Deserialize_AI_Transform(byte[] data, int kind){}
	public void try_pickup_perk(int player, int spawn){}
	public void try_pickup_weapon(int player, int spawn){}
	public void recieved_perk_wasGot(int player, int spawn, int perk){}
	public void recieved_weapon_wasGot(int player, int spawn, int weapon){}
	public void on_player_death(int victim, int killer, bool headshot, bool silent, int cause){
		GameObject guy = is_real_player(victim) ? playerObjects[victim] : AI_player_objects[AI_id(victim)];
		if (guy == null){return;}

		//the creature stays for the ragdoll and the respawn, the player object goes.
		creatureBuffer[victim] = guy.GetComponent<shared_functions>().mycreature;
		guy.GetComponent<creature_animator>().active_ = false;
		if (is_real_player(victim)){
			playerObjects[victim] = null;
		}else{
			AI_player_objects[AI_id(victim)] = null;
		}
		Destroy(guy);

		if (Application.loadedLevelName == "5_UnstableEarth"){
			if (GetComponent<lobbyGod>().host && is_real_player(victim)){
				GameObject.FindGameObjectWithTag("Plane").GetComponent<Network_unstableearthSetup>().player_died(victim);
			}
		}
	}
	public GameObject spawnPlayer(int pid, int spawn){ return null; }
	public GameObject spawnAIplayer(int ai, int spawn){ return null; }
	public void activate_AI(int ai, bool on){}
	public void unkinemate_players(){
		foreach (GameObject guy in playerObjects){
			if (guy != null){ guy.GetComponent<Rigidbody>().isKinematic = false; }
		}
		foreach (GameObject guy in AI_player_objects){
			if (guy != null){ guy.GetComponent<Rigidbody>().isKinematic = false; }
		}
	}
	public void show_respawn_window_(string text){}
}
