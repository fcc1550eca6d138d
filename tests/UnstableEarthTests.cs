using Steamworks;
using UnityEngine;
using Xunit;

// Unstable Earth played from the start: Alice hosts, Bob's machine joins, a bot plays too
public class UnstableEarthTests {
	static Map_Control Map() { return Program.Net().GetComponent<Map_Control>(); }

	[Fact]
	public void FallsEndTheRoundThenTheRebuiltFloorStandsAndTheFallenPlayTheNext() {
		Host.Machine[] both = Scene.ToMap(5, 5, true);
		Program.Use(both[0]);
		while (Map().playerObjects[0].GetComponent<Rigidbody>().isKinematic) Program.Play(0.02f, both); // the stage starts
		Program.Play(2f, both); // coins fall; the last falls while the first drop is under way
		Program.Use(both[0]);
		int[] coins = System.Array.ConvertAll(GameObject.FindGameObjectsWithTag("Coin_"), c => c.GetComponent<coinInstance_unstable>().coinIndex);
		System.Action<int, int> touch = (p, index) => { // p's creature touches p's copy of that coin
			Program.Use(both[p]);
			Host.Trigger(System.Array.Find(GameObject.FindGameObjectsWithTag("Coin_"), c => c.GetComponent<coinInstance_unstable>().coinIndex == index), Program.Touch(Map().playerObjects[p]));
		};
		touch(0, coins[0]);
		Program.Play(0.02f, both[0]);
		touch(1, coins[0]); // taken by Alice a frame ago, Bob's machine does not know yet
		touch(1, coins[1]);
		Program.Play(0.2f, both);
		foreach (Host.Machine m in both) { Program.Use(m); Host.SetAxis("Vertical", 1f); } // both walk off the floor
		Program.Play(1f, both);
		foreach (Host.Machine m in both) { Program.Use(m); Host.SetAxis("Vertical", 0f); }
		Program.Play(3f, both);
		Program.Use(both[0]);
		Assert.True(Map().playerObjects[0] == null && Map().playerObjects[1] == null);
		Assert.Equal(new[] { false, false }, GameObject.FindGameObjectWithTag("Plane").GetComponent<Network_unstableearthSetup>().playersAlive);
		Program.Play(9f, both); // rebuilt, the next stage started a while ago
		foreach (Host.Machine m in both) {
			Program.Use(m);
			Assert.All(new[] { Map().playerObjects[0], Map().playerObjects[1], Map().AI_player_objects[0] }, p => Assert.True(p.transform.position.y > -10f));
			Assert.Equal(new[] { 1, 1, 0 }, Map().scores);
			Assert.Equal(16, System.Array.FindAll(GameObject.FindGameObjectsWithTag("floor"), t => t.transform.position.y == -10f).Length);
		}
		Assert.Equal(new[] { true, true }, GameObject.FindGameObjectWithTag("Plane").GetComponent<Network_unstableearthSetup>().playersAlive);
	}
}
