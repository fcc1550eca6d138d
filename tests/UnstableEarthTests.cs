using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Xunit;

// the start's scene: the host's GameplayGod and FloorController2 as the level joins them
public class UnstableEarthTests {
	// the packets waiting for `user`, read as that user's machine would
	static List<byte[]> Inbox(CSteamID user) {
		CSteamID me = SteamUser.GetSteamID();
		SteamHost.SetCurrentUser(user, "");
		List<byte[]> got = new List<byte[]>();
		uint size;
		CSteamID from;
		while (SteamNetworking.IsP2PPacketAvailable(out size)) {
			byte[] p = new byte[size];
			SteamNetworking.ReadP2PPacket(p, size, out size, out from);
			got.Add(p);
		}
		SteamHost.SetCurrentUser(me, "");
		return got;
	}

	[Fact]
	public void RoundDropsTilesAndSpawnsCoinsThenRebuildsOnceAllAreDown() {
		Scene.Build("5_UnstableEarth", Scene.host);
		Program.BuildLevel(Scene.god, Scene.map);
		Host.Run(11f);
		List<byte[]> got = Inbox(Scene.client);
		Assert.Contains(got, p => p[0] == 14 && p[1] == 4 && p[2] == 0); //stage 0
		byte[] drop = got.Find(p => p[0] == 14 && p[1] == 1);
		Assert.NotEqual(drop[2], drop[3]);
		byte[] coins = got.Find(p => p[0] == 14 && p[1] == 3);
		Assert.Equal(coins[2], GameObject.FindGameObjectsWithTag("Coin_").Length);
		Assert.Equal(10, coins[5]); //height 10
		Assert.Single(Scene.net.GetComponent<Music_Control>().sfx_source.oneShots.FindAll(s => s.Key == null && s.Value == 0.5f * 0.35f)); //one drop fell

		Scene.god.net_toAll(11, true, new byte[] { 0, 69, 0, 0 });
		Host.Run(3f);
		Assert.DoesNotContain(Inbox(Scene.client), p => p[0] == 14 && p[1] == 2); //one player still stands
		Scene.god.net_toAll(11, true, new byte[] { 1, 69, 0, 0 });
		Host.Run(2f);
		Assert.Contains(Inbox(Scene.client), p => p[0] == 14 && p[1] == 2); //floor rebuilds
	}

	[Fact]
	public void CoinPickedUpByClientOrByTheHostsTouchScoresOnce() {
		Scene.Build("5_UnstableEarth", Scene.host);
		Collider[] touch = Program.BuildLevel(Scene.god, Scene.map);
		Host.Run(6f);
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin_");
		byte index = (byte)coins[0].GetComponent<coinInstance_unstable>().coinIndex;
		Inbox(Scene.client);

		Scene.Send(Scene.client, Scene.host, 14, 5, index, 1);
		Host.Frame();
		Scene.Send(Scene.client, Scene.host, 14, 5, index, 1); //the same coin again
		Host.Frame();
		Assert.Equal(new[] { 0, 1 }, Scene.map.scores);
		Assert.True(coins[0] == null);
		Assert.Single(Inbox(Scene.client), p => p[0] == 14 && p[1] == 6 && p[2] == index && p[3] == 1);

		Host.Trigger(coins[1], touch[0]);
		Host.Trigger(coins[1], touch[0]);
		Host.Frame();
		Assert.Equal(new[] { 1, 1 }, Scene.map.scores);
	}
}
