using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class perkLister : MonoBehaviour {
	public GameObject[] spawns; //pickup spawn points
	public GameObject perkPrefab; //tagged "perk", with a trigger collider
	public GameObject weaponPrefab; //tagged "weapon", with a trigger collider
	public GameObject[] weaponModels; //what a weapon pickup gives, by number
	public GameObject[] lying; //the pickup at each spawn point, null when none
	public float spawnEvery = 20.0f;
	private float timer;

	void Start () {
		// One slot per spawn point, all empty at start.
		lying = new GameObject[spawns.Length];
	}

	//the host puts a perk or a weapon on a free spawn point now and then (9 = [9, 0 or 1, spawn])
	void Update () {
		GameObject net = GameObject.FindGameObjectWithTag("netManage");
		if (!net.GetComponent<lobbyGod>().host || net.GetComponent<Map_Control>().disableControls){return;}
		timer += Time.deltaTime;
		// One random spawn is tried a frame; if it is taken, a later frame tries again with the
		// timer still full.
		int spawn = Random.Range(0, spawns.Length);
		if (timer < spawnEvery || lying[spawn] != null){return;}
		// Reset only when a packet actually goes.
		timer = 0;
		// Integer Random.Range excludes the max, so the kind is 0 or 1.
		net.GetComponent<GameplayGod>().net_toAll(9, true, new byte[]{(byte)Random.Range(0, 2), (byte)spawn});
	}

	public void recieved_spawn_perk(int spawn){
		put(perkPrefab, spawn);
	}
	public void recieved_spawn_weapon(int spawn){
		put(weaponPrefab, spawn);
	}
	private void put(GameObject prefab, int spawn){
		// Whatever already lies on that spawn is replaced.
		Destroy(lying[spawn]);
		lying[spawn] = (GameObject)Instantiate(prefab, spawns[spawn].transform.position, Quaternion.identity);
	}
}
