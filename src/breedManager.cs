using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class breedManager : MonoBehaviour {
	public GameObject creature; //the creature bred in this room

	private GameObject net;

	void Start () {
		net = GameObject.FindGameObjectWithTag("netManage");
		StartCoroutine(breed_timer());
	}

	//when breeding time is up everyone (me too) gets my creature (21); the handshake goes on in Extra_Control.
	private IEnumerator breed_timer(){
		yield return new WaitForSeconds(net.GetComponent<Map_Control>().breedSeconds);
		string lines = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().describeCreature(creature);
		net.GetComponent<GameplayGod>().net_toAll(21, true, net.GetComponent<GameplayGod>().SerializeObject<string>(lines));
	}

	//each player's creature waits hidden under netManage, which outlives the level load, for its first spawn.
	public void configure_for_nextRoom_(){
		List<string>[] constituents = net.GetComponent<Extra_Control>().player_creature_constituents;
		Map_Control map = net.GetComponent<Map_Control>();
		map.creatureBuffer = new GameObject[constituents.Length + net.GetComponent<GameplayGod>().initial_AI_Spawns.Length];
		for (int i=0; i<constituents.Length; i++){
			GameObject bred = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().makeCreature(constituents[i]);
			bred.transform.parent = net.transform;
			bred.SetActive(false);
			map.creatureBuffer[i] = bred;
		}
		//each bot: the built-in creature of its kind, as the breeding screen lists them
		saverLoader saver = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>();
		List<string> bots = net.GetComponent<lobbyGod>().AI_names_;
		for (int i=0; i<bots.Count; i++){
			GameObject bot = (GameObject)Instantiate(saver.creatureParents[saver.creatureNames.IndexOf(bots[i])]);
			bot.transform.parent = net.transform;
			bot.SetActive(false);
			map.creatureBuffer[constituents.Length+i] = bot;
		}
	}
}
