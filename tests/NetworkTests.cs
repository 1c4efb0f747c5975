using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 16-18: the hosted multiplayer scene (25) on the networking stand-in.
public class NetworkTests : World {
	const float Frame = 1f / 60f;

	static GameObject Level() { return GameObject.Find("LevelControl"); }

	static void Open() {
		Scenes.Register();
		Engine.LoadScene(25);
		Engine.Step(Frame);
	}

	static void Press(string text) {
		var c = GUI.Find(text);
		Assert.NotNull(c);
		Click(c.Rect.x + c.Rect.width / 2, c.Rect.y + c.Rect.height / 2);
	}

	// Opens the scene, starts the server and picks a class's icon ("chaser", "commando", "tracer", "saboteur").
	static GameObject Host(string icon) {
		Open();
		Press("Start Server");
		Press(icon);
		return Engine.SceneObjects().Single(g => g.GetComponent<PlayerNetworkSetup>() && g.GetComponent<PlayerNetworkSetup>().isMine);
	}

	// A remote player joins the host and sends its SpawnPlayer RPC; returns that player's character.
	static GameObject Join(int id, string cls) {
		var p = Network.PlayerConnected(id);
		Network.ReceiveRPC(Level().networkView.viewID, "SpawnPlayer", p, cls, p);
		Engine.Step(Frame);
		return Engine.SceneObjects().Single(g => g.GetComponent<PlayerNetworkSetup>() && g.GetComponent<PlayerNetworkSetup>().owner == p);
	}

	// On a client: a character the server made with Network.Instantiate arrives with a server-owned view, then SetPlayer.
	static GameObject Arrive(string cls, int owner) {
		var prefab = (Transform)typeof(ServerConnection).GetField(cls.ToLower() + "Prefab").GetValue(Level().GetComponent<ServerConnection>());
		var copy = (Transform)Object.Instantiate(prefab, new Vector3(4 + owner, 1, 0), Quaternion.identity);
		copy.networkView.viewID = new NetworkViewID(50 + owner, new NetworkPlayer(0));
		Network.ReceiveRPC(copy.networkView.viewID, "SetPlayer", new NetworkPlayer(0), new NetworkPlayer(owner), cls);
		Engine.Step(Frame);
		return copy.gameObject;
	}

	[Fact]
	public void HostAndSpawn() {
		var host = Host("chaser");
		var status = host.GetComponent<StatusController>();
		Assert.True(Network.isServer);
		Assert.Equal("Chaser(Clone)", host.name);
		Assert.Contains(Network.Buffered, r => r.Method == "Instantiate" && r.ViewID == host.networkView.viewID && (Vector3)r.Args[1] == new Vector3(4, 5, 0));
		Assert.Equal(4, host.transform.position.x, 2);
		Assert.Equal("Chaser", status.playerClass);
		Assert.True(status.authorized);
		Assert.Same(host.transform, Camera.main.GetComponent<CameraScrolling>().target);
		var auth = Level().GetComponent<AuthorizationController>();
		Assert.Equal(new object[] { 0 }, auth.playerIDList.Cast<object>());
		Assert.Equal("Chaser", auth.authorizedClass);
		Assert.Null(GUI.Find("chaser"));

		var remote = Join(1, "Tracer");
		Assert.Equal(6, remote.transform.position.x, 2);
		Assert.False(remote.GetComponent<StatusController>().authorized);
		Assert.False(remote.GetComponent<AudioListener>().enabled);
		Assert.Equal(new object[] { "Chaser", "Tracer" }, auth.playerClass.Cast<object>());
		Assert.Contains(Network.Buffered, r => r.Method == "SetPlayer" && r.ViewID == remote.networkView.viewID);

		var remoteView = remote.networkView.viewID;
		Network.PlayerDisconnected(new NetworkPlayer(1));
		Engine.Step(Frame);
		Assert.False(remote);
		Assert.True(host);
		Assert.DoesNotContain(Network.Buffered, r => r.ViewID == remoteView || r.Group == 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ClientSendsSpawnAndReloadsWhenServerGoes() {
		Open();
		Press("Connect");
		Assert.True(Network.isClient);
		Press("saboteur");
		var spawn = Network.Outbox.Single(r => r.Method == "SpawnPlayer");
		Assert.Equal(new object[] { "Saboteur", Network.player }, spawn.Args);
		Assert.Equal(Level().networkView.viewID, spawn.ViewID);
		Assert.DoesNotContain(Engine.SceneObjects(), g => g.GetComponent<PlayerNetworkSetup>());

		var level = Level();
		Network.ServerLost();
		Engine.Step(Frame);
		Assert.False(level);
		Assert.True(Level());
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		Engine.Step(Frame);
		Assert.NotNull(GUI.Find("Connect"));
		Assert.Empty(Engine.Errors);
	}

	// Holds AuthMenu (opening it at the screen centre), hovers a screen point (pixels from the bottom left), then lets go.
	// Around the point where it opened: tracer face above right, chaser above left, saboteur below right, commando below left.
	static AuthMenuController HoldAuthMenu(float x, float y, System.Action whileShown = null) {
		var menu = Level().GetComponent<AuthMenuController>();
		Input.mousePosition = new Vector3(400, 300, 0);
		Input.SetButton("AuthMenu", true);
		Engine.Step(Frame);
		Input.mousePosition = new Vector3(x, y, 0);
		Engine.Step(Frame);
		whileShown?.Invoke();
		Input.SetButton("AuthMenu", false);
		Engine.Step(Frame);
		return menu;
	}

	static void PressSpecial() {
		Input.SetButton("Special", true);
		Engine.Step(Frame);
		Input.SetButton("Special", false);
		Engine.Step(Frame);
	}

	[Fact]
	public void Authorization() {
		var host = Host("saboteur");
		var status = host.GetComponent<StatusController>();
		var remote = Join(1, "Tracer");
		var auth = Level().GetComponent<AuthorizationController>();
		Network.Outbox.Clear();

		PressSpecial();
		Assert.True(status.specialMode);
		Assert.Contains(Network.Outbox, r => r.Method == "HandleSpecial" && r.ViewID == host.networkView.viewID && r.Mode == RPCMode.Others && (bool)r.Args[0]);

		HoldAuthMenu(400, 300, () => {
			var menu = Level().GetComponent<AuthMenuController>();
			Assert.True(menu.chaserGui.enabled && menu.tracerGui.enabled && menu.commandoGui.enabled && menu.saboteurGui.enabled);
			Assert.Same(menu.mOverTracerTex, menu.tracerGui.texture);
			Assert.Same(menu.mAuthSaboteurTex, menu.saboteurGui.texture);
		});
		Assert.False(Level().GetComponent<AuthMenuController>().tracerGui.enabled);
		Assert.Equal(1, auth.authorizedID);
		Assert.Equal("Tracer", auth.authorizedClass);
		Assert.False(status.authorized);
		Assert.Contains(Network.Outbox, r => r.Method == "BroadcastAuthorization" && r.Mode == RPCMode.OthersBuffered && Equals(r.Args[0], 1) && Equals(r.Args[1], "Tracer"));

		Network.Outbox.Clear();
		PressSpecial();
		Assert.True(status.specialMode);
		Assert.DoesNotContain(Network.Outbox, r => r.Method == "HandleSpecial");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ClientPassesAuthorizationThroughServer() {
		Open();
		Press("Connect");
		var status = Arrive("Tracer", 1).GetComponent<StatusController>();
		Assert.False(status.authorized);
		var menu = HoldAuthMenu(400, 300, () => {
			var m = Level().GetComponent<AuthMenuController>();
			Assert.True(m.tracerGui.enabled);
			Assert.Same(m.tracerTex, m.tracerGui.texture);
		});
		Assert.DoesNotContain(Network.Outbox, r => r.Method == "SetAuthorized");

		Network.ReceiveRPC(Level().networkView.viewID, "BroadcastAuthorization", new NetworkPlayer(0), 1, "Tracer");
		Assert.True(status.authorized);
		Assert.Equal("Tracer", Level().GetComponent<AuthorizationController>().authorizedClass);
		HoldAuthMenu(340, 240, () => Assert.Same(menu.mOverCommandoTex, menu.commandoGui.texture));
		var pass = Network.Outbox.Single(r => r.Method == "SetAuthorized");
		Assert.Equal(RPCMode.Server, pass.Mode);
		Assert.Equal(new object[] { "Commando" }, pass.Args);
		Assert.False(status.authorized);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Sync() {
		var host = Host("saboteur");
		var remote = Join(1, "Tracer");
		var view = remote.networkView.viewID;
		Engine.Run(1f);
		Network.Outbox.Clear();

		Network.ReceiveRPC(view, "SendMovementInput", new NetworkPlayer(1), -1f, 0f);
		float x = remote.transform.position.x;
		Engine.Run(0.5f);
		System.Console.WriteLine("DBG " + x + " " + remote.transform.position + " " + remote.GetComponent<NetworkInput>().serverHorizontalInput + " " + remote.GetComponent<MovementController>().enabled);
		Assert.True(remote.transform.position.x < x - 1);
		Assert.Contains(Network.Outbox, r => r.ViewID == view && r.Method == "UpdateAnimation" && r.Mode == RPCMode.Others && Equals(r.Args[0], -1f));
		Assert.Contains(Network.Outbox, r => r.ViewID == view && r.Method == "SendPos" && (Vector3)r.Args[0] == remote.transform.position);
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "AnimateCharacter");
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "AimGun");

		Network.Outbox.Clear();
		Input.mousePosition = new Vector3(700, 300, 0);
		Input.SetMouseButton(0, true);
		Engine.Step(Frame);
		Input.SetMouseButton(0, false);
		Engine.Run(0.1f);
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "InstantiateNetworkBullet");
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "SyncSound" && Equals(r.Args[0], "Gunshot1"));
		Assert.Contains(Network.Outbox, r => r.Method == "SyncBullet");
		Assert.Empty(Engine.Errors);
	}
}
