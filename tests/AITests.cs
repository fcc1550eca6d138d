using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AITests {
	// nodes under a navGod at these points, linked both ways in pairs of indices
	static GameObject[] Graph(Vector3[] at, params int[] links) {
		Host.Reset();
		GameObject god = new GameObject("navGod");
		god.tag = "navGod";
		god.AddComponent<navmesh_functions>();
		GameObject[] n = new GameObject[at.Length];
		for (int i = 0; i < at.Length; i++) {
			n[i] = new GameObject("node" + i);
			n[i].AddComponent<navmesh_point>();
			n[i].transform.position = at[i];
			n[i].transform.parent = god.transform;
		}
		for (int i = 0; i < links.Length; i += 2) {
			n[links[i]].GetComponent<navmesh_point>().neighbours.Add(n[links[i + 1]]);
			n[links[i + 1]].GetComponent<navmesh_point>().neighbours.Add(n[links[i]]);
		}
		return n;
	}

	static AI_functions Bot() {
		return new GameObject("bot").AddComponent<AI_functions>();
	}

	[Fact]
	public void BotWalksRouteToTarget() {
		GameObject[] n = Graph(new[] { Vector3.zero, new Vector3(0, 0, 5), new Vector3(0, 0, 10), new Vector3(10, 0, 10) }, 0, 1, 1, 2, 2, 3);
		simpleAI bot = Bot().gameObject.AddComponent<simpleAI>();
		bot.target = new GameObject("target").transform;
		bot.target.position = new Vector3(11, 0, 10);
		bool corner = false;
		for (int i = 0; i < 300; i++) {
			Host.Frame();
			corner |= bot.transform.position == n[2].transform.position;
		}
		Assert.True(corner);	// went round by the nodes, not straight
		Assert.Equal(bot.target.position, bot.transform.position);
	}

	[Fact]
	public void TakesShorterOfTwoRoutes() {
		// node 2 is nearer the start, but the route by node 1 is shorter
		GameObject[] n = Graph(new[] { Vector3.zero, new Vector3(5, 0, 3), new Vector3(-1, 0, 0), new Vector3(10, 0, 0) }, 0, 1, 1, 3, 0, 2, 2, 3);
		Assert.Equal(new[] { n[1], n[3] }, Bot().get_shortest_path(n[3].transform.position));
	}

	[Fact]
	public void UnreachableEndGivesNoRoute() {
		GameObject[] n = Graph(new[] { Vector3.zero, new Vector3(5, 0, 0), new Vector3(0, 0, 9) }, 0, 1);
		AI_functions ai = Bot();
		Assert.Equal(new[] { n[1] }, ai.get_shortest_path(n[1].transform.position));
		Assert.Empty(ai.get_shortest_path(n[2].transform.position));
	}
}
