/*
 * Checks the bots' navigation and chasing. Graph resets the host and hangs navmesh_point nodes
 * under an object tagged navGod, each link added in both directions. get_shortest_path is then
 * asked for a route from a bot at the origin, and the node list it returns leaves out the start
 * node. The networked test runs two machines on a map. It checks that the bot chases the nearer
 * player, that the second machine shows the bot in the same place, that the bot turns to the other
 * player after a type-11 message naming the first one, and that it is gone after a type-11 message
 * naming the bot's slot.
 */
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
	public void BotGoesForTheNearerPlayerAndTheOthersSeeItThenForTheOtherWhenItDies() {
		Host.Machine[] both = Scene.ToMap(0, 0, true);
		Program.Use(both[0]);
		Map_Control map = Program.Net().GetComponent<Map_Control>();
		GameObject bot = map.AI_player_objects[0];
		System.Func<int, float> away = p => Vector3.Distance(map.playerObjects[p].transform.position, bot.transform.position);
		// Index of the player closer to the bot, which the bot is expected to pick.
		int near = away(0) < away(1) ? 0 : 1;
		float from = away(near);
		Program.Play(1f, both);
		Assert.Same(map.playerObjects[near].transform, bot.GetComponent<simpleAI>().target);
		// After one second of play the bot must have closed the gap by more than 3 units.
		Assert.True(away(near) < from - 3f);
		Vector3 at = bot.transform.position;
		Program.Use(both[1]);
		// The second machine must show the bot within half a unit of where the first machine has
		// it.
		Assert.True(Vector3.Distance(at, Program.Net().GetComponent<Map_Control>().AI_player_objects[0].transform.position) < 0.5f);
		Program.Use(both[0]);
		// A type-11 message with the nearer player's index in its first byte, after which the bot
		// is expected to go for the other player.
		Program.Net().GetComponent<GameplayGod>().net_toAll(11, true, new byte[] { (byte)near, 69, 0, 0 });
		Program.Play(0.1f, both);
		Assert.Same(map.playerObjects[1 - near].transform, bot.GetComponent<simpleAI>().target);
		typeof(simpleAI).GetField("sendTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(bot.GetComponent<simpleAI>(), 1f); // its send is due
		Program.Net().GetComponent<GameplayGod>().net_toAll(11, true, new byte[] { 2, 69, 0, 0 }); // the bot dies
		Program.Play(0.1f, both);
		Assert.True(Program.Net().GetComponent<Map_Control>().AI_player_objects[0] == null); // Bob's machine read on
	}

	[Fact]
	public void TakesShorterOfTwoRoutes() {
		// node 2 is nearer the start, but the route by node 1 is shorter
		GameObject[] n = Graph(new[] { Vector3.zero, new Vector3(5, 0, 3), new Vector3(-1, 0, 0), new Vector3(10, 0, 0) }, 0, 1, 1, 3, 0, 2, 2, 3);
		Assert.Equal(new[] { n[1], n[3] }, Bot().get_shortest_path(n[3].transform.position));
	}

	[Fact]
	public void UnreachableEndGivesNoRoute() {
		// Node 2 has no links, so nothing reaches it, while node 1 is one link from the start.
		GameObject[] n = Graph(new[] { Vector3.zero, new Vector3(5, 0, 0), new Vector3(0, 0, 9) }, 0, 1);
		AI_functions ai = Bot();
		Assert.Equal(new[] { n[1] }, ai.get_shortest_path(n[1].transform.position));
		Assert.Empty(ai.get_shortest_path(n[2].transform.position));
	}
}
