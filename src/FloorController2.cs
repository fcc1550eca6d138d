/*
 * Builds a 4 by 4 floor of tiles and runs the stage cycle on it. Tiles spawn away from the grid,
 * ease into place in LateUpdate, and snap after 3 seconds. After the snap, the host starts
 * ChangeTiles, which drops random pairs through Network_unstableearthSetup, and dropCoins, which
 * sends coin waves through the same component. liveNodes is the shared list of standing tiles.
 * When a stage ends, _buildFloor_Do keeps the standing tiles and respawns the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorController2 : MonoBehaviour
{
	public GameObject floorObj, coinType;
	/// <summary>
	/// Indexed by tile id 0 to 15. Tile i rests at x = (i/4)*1.5, z = (i%4)*1.5, so tile 6 sits at
	/// (1.5, -10, 3).
	/// </summary>
	private GameObject[] floorObjects = new GameObject[16];
	bool doSnap = false;
	public IEnumerator routine, routineCoins;
	private float startWait = 2f, dropWait = 7f;
	/// <summary>
	/// Ids of tiles not yet picked to drop. Rebuilt ids are added to the survivors already listed
	/// here, so it holds all 16 again after each rebuild.
	/// </summary>
	List<int> liveNodes = new List<int>();
	int server_coinIndex, server_stage;
	private List<int> survivorTiles = new List<int>();
	bool isBuilding = true;
	int server_stageAttemps = -1, server_maxAttempts = 2; //attempts at each stage
	void OnEnable(){
		CreateTiles(true);
	}

	/// <summary>
	/// With begin true, all 16 tiles spawn. Otherwise only ids missing from survivorTiles spawn, so
	/// standing tiles stay where they are.
	/// </summary>
	public void CreateTiles(bool begin) {
		for (int i = 0; i < 16; i++) {
			if (survivorTiles.Contains(i) == false || begin) {
				liveNodes.Add(i);
				floorObjects[i] = Instantiate(floorObj,floorInitPos(i),Quaternion.identity) as GameObject;
			}
		}
		survivorTiles.Clear();
		StartCoroutine(delay_snapFloor());
	}

	IEnumerator delay_snapFloor() {
		GameObject.FindGameObjectWithTag("netManage").GetComponent<Music_Control>().play_unst_rebuild();
		yield return new WaitForSeconds(3);
		doSnap = true;
	}
	/// <summary>
	/// Waits 1.5 s, then passes the rebuild to CmdBuildFloorz_.
	/// </summary>
	public void _buildFloor_startDelay_() {
		StartCoroutine(_buildFloor_Delay());
	} IEnumerator _buildFloor_Delay() {
		yield return new WaitForSeconds(1.5f);
		GetComponent<Network_unstableearthSetup>().CmdBuildFloorz_();
	}
	public void _buildFloor_Do() {
		// Drops still under way stop, so they cannot knock down the rebuilt tiles.
		StopAllCoroutines();
		// Survivors are the tiles still listed in liveNodes. Every other tile object is destroyed
		// and later respawned.
		for (int i = 0; i < liveNodes.Count; i++) {survivorTiles.Add(liveNodes[i]);}
		for (int i = 0; i < 16; i++) {
			if (survivorTiles.Contains(i) == false) {
				Destroy(floorObjects[i]);
			}
		}
		GetComponent<new_unstable_EVENTS>().reset_blades();
		// This runs after StopAllCoroutines so the new snap timer that CreateTiles starts is not
		// stopped too.
		CreateTiles(false);

		isBuilding = true;
	}

	void LateUpdate(){
		// Each frame, every entry of floorObjects is read, so all 16 tiles must exist while
		// building.
		if (isBuilding) {
			//translation
			for (int i = 0; i < 16; i++) {
				floorObjects[i].transform.position = Vector3.Lerp(floorObjects[i].transform.position,
					new Vector3((i/4)*1.5f,-10,(i%4)*1.5f),Time.fixedDeltaTime*2f);
			}

			if (doSnap) {
				doSnap = false;
				for (int i = 0; i < 16; i++) {
					floorObjects[i].transform.position = new Vector3(
													(i/4)*1.5f,-10,(i%4)*1.5f);
				}
				isBuilding = false;
				// Only the host picks drops and coins and counts stages.
				if (GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>().host) {
					routine = ChangeTiles();
					StartCoroutine(routine);
					routineCoins = dropCoins();
					StartCoroutine(routineCoins);

					// The counter starts at -1, so the first snap makes it 0. Going -1, 0, 1, 2,
					// it hits server_maxAttempts, resets to 0 and the stage goes up by one.
					server_stageAttemps++;
					if (server_stageAttemps == server_maxAttempts){
						server_stageAttemps = 0;
						server_stage++;
					}

					GetComponent<Network_unstableearthSetup>().CmdStartStagez(server_stage);
				}
			}
		}
	}

	public IEnumerator dropTiles(int a, int b) {

		// On the host, ChangeTiles already removed a and b when it picked them. Elsewhere they are
		// removed here, so both must still be listed.
		if (GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>().host == false) {
			int indexA = liveNodes.IndexOf(a); liveNodes.RemoveAt(indexA);
			int indexB = liveNodes.IndexOf(b); liveNodes.RemoveAt(indexB);
		}

		int flash=0;
		//flash materials
		while (flash < 7) {
			bool mat = flash % 2 == 0;
			floorObjects[a].transform.Find("flash").gameObject.SetActive(mat);
			floorObjects[b].transform.Find("flash").gameObject.SetActive(mat);
			yield return new WaitForSeconds(0.3f);
			flash++;
		}
		yield return new WaitForSeconds(1f);

		//apply gravity
		floorObjects[a].GetComponent<Rigidbody>().isKinematic = false;
		floorObjects[a].GetComponent<Rigidbody>().useGravity = true;

		floorObjects[b].GetComponent<Rigidbody>().isKinematic = false;
		floorObjects[b].GetComponent<Rigidbody>().useGravity = true;

		GameObject.FindGameObjectWithTag("netManage").GetComponent<Music_Control>().play_unst_drop();
	}

	public IEnumerator ChangeTiles() {
		// The first drop comes after 2 s plus startWait, 4 s in all.
		yield return new WaitForSeconds(2);

		yield return new WaitForSeconds(startWait);
		int rep = 0;
		// Seven pairs take 14 of the 16 tiles, one pair every dropWait (7 s), leaving 2 standing
		// for the rebuild.
		while (rep < 7) {
			int a_index = UnityEngine.Random.Range(0,liveNodes.Count);
			int a = liveNodes[a_index];
			// Removing a before picking b keeps the two picks different.
			liveNodes.RemoveAt(a_index);

			int b_index = UnityEngine.Random.Range(0,liveNodes.Count);
			int b = liveNodes[b_index];
			liveNodes.RemoveAt(b_index);

			GetComponent<Network_unstableearthSetup>().CmdDropTiles(a,b);

			yield return new WaitForSeconds(dropWait);

			rep++;
		}
		yield return new WaitForSeconds(2);
		//now start the next stage
		server_stage ++; server_stageAttemps = -1;
		_buildFloor_startDelay_();
	}

	IEnumerator dropCoins() {
		 yield return new WaitForSeconds(2);
		 int iter = 0;

		 while (iter< 8) {

		 	// The integer Range excludes its upper bound, so each wave has 2 to 4 coins.
		 	int numCoins = UnityEngine.Random.Range(2,5);
		    Vector3[] coinPos = new Vector3[numCoins];

			for (int i = 0; i < numCoins; i++) {

				//pick a random available tile
				int a_index = UnityEngine.Random.Range(0,liveNodes.Count);
				int a = liveNodes[a_index];
				Vector3 offset = new Vector3(UnityEngine.Random.Range(-0.3f,0.3f),
											UnityEngine.Random.Range(0f,0.3f),
											UnityEngine.Random.Range(-0.3f,0.3f));
		    	// Each coin starts at height 10, within 0.3 of the tile centre in x and z.
		    	coinPos[i] = new Vector3(floorObjects[a].transform.position.x+offset.x,
		    										10,floorObjects[a].transform.position.z+offset.z);
		    }

		    GetComponent<Network_unstableearthSetup>().CmdSpawncoins(coinPos,server_coinIndex);
		    // Coin ids run on across waves: a first wave of 3 uses 0 to 2, and the next wave
		    // starts at 3.
		    server_coinIndex += coinPos.Length;

		    yield return new WaitForSeconds(6);
		    iter ++;
		}
	}
    Vector3 floorInitPos(int i) {
		int worldOffset = 14;
		float spacing = 1.5f;

		// Edge tiles start well beyond the grid at height -10. Inner tiles 5, 6, 9 and 10 start at
		// -40, so the easing brings them in from the sides and from below.
		switch (i) {
			case 0 : 	return new Vector3(-worldOffset,-10,-worldOffset);
			case 1 : 	return new Vector3(-worldOffset,-10,-1);
			case 2 : 	return new Vector3(-worldOffset,-10,spacing*3+1);
			case 3 : 	return new Vector3(-worldOffset,-10,spacing*3+worldOffset);

			case 4 : 	return new Vector3(-1,-10,-worldOffset);
			case 7 : 	return new Vector3(-1,-10,spacing*3+worldOffset);

			case 8:		return new Vector3(spacing*3+1,-10,-worldOffset);
			case 11: 	return new Vector3(spacing*3+1,-10,spacing*3+worldOffset);

			case 12 : 	return new Vector3(spacing*3+worldOffset,-10,-worldOffset);
			case 13 : 	return new Vector3(spacing*3+worldOffset,-10,-1);
			case 14 : 	return new Vector3(spacing*3+worldOffset,-10,spacing*3+1);
			case 15 : 	return new Vector3(spacing*3+worldOffset,-10,spacing*3+worldOffset);

			case 5 : 	return new Vector3(0,-40,0);
			case 6 : 	return new Vector3(0,-40,spacing*3);
			case 9 : 	return new Vector3(spacing*3,-40,0);
			case 10 : 	return new Vector3(spacing*3,-40,spacing*3);
		}
		return new Vector3(0,0,0);
	}

}
