/*
 * Builds the lobby scene as host and checks both members are listed.
 */
using Xunit;

public class SceneTests {
	[Fact]
	public void LobbyFillsMembers() {
		Scene.Build("CONNECT", Scene.host);
		Assert.Equal(2, Scene.god.lobby_members_.Count);
		Assert.Equal("Bob", Scene.god.lobby_names_[1]);
	}
}
