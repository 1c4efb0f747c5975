/*
 * Runs the hosted multiplayer scene as host and as client and checks spawning, buffered RPCs,
 * class authorization and the syncing of movement, animation, shots, damage and specials. The
 * helpers build state in order: Open registers and loads the scene; pressing Start Server or
 * Connect makes the peer; Join plays a remote SpawnPlayer into the host; Arrive plays a
 * server-made character into a client. Tests read Network.Buffered and Network.Outbox to see which
 * RPCs left, on which view, with which mode and arguments. Each test ends by requiring
 * Engine.Errors to be empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The hosted multiplayer scene (25) on the networking stand-in: host and spawn, authorization, sync.
public class NetworkTests : World {
	/// <summary>
	/// One frame at 60 frames per second; the helpers advance by this, so one Step is one frame.
	/// </summary>
	const float Frame = 1f / 60f;

	/// <summary>
	/// Found again on every call rather than kept: after ServerLost the scene reloads and an older
	/// reference reads as destroyed.
	/// </summary>
	static GameObject Level() { return GameObject.Find("LevelControl"); }

	static void Open() {
		// Registration must come before LoadScene; the single Step lets the scripts wake and build
		// their GUI, so Press can find the buttons afterwards.
		Scenes.Register();
		Engine.LoadScene(25);
		Engine.Step(Frame);
	}

	static void Press(string text) {
		// Assert.NotNull fails the test when no control shows that text, rather than clicking
		// empty space.
		var c = GUI.Find(text);
		Assert.NotNull(c);
		// Clicks the centre of the control's rect; a rect at x 100 with width 200 is clicked at x
		// 200.
		Click(c.Rect.x + c.Rect.width / 2, c.Rect.y + c.Rect.height / 2);
	}

	// Opens the scene, starts the server and picks a class's icon ("chaser", "commando", "tracer", "saboteur").
	static GameObject Host(string icon) {
		Open();
		Press("Start Server");
		Press(icon);
		// Single throws unless exactly one character is marked isMine, so picking the icon must
		// spawn one local character and no more.
		return Engine.SceneObjects().Single(g => g.GetComponent<PlayerNetworkSetup>() && g.GetComponent<PlayerNetworkSetup>().isMine);
	}

	// A remote player joins the host and sends its SpawnPlayer RPC; returns that player's character.
	static GameObject Join(int id, string cls) {
		// The connect event comes first, so the host knows the player before its SpawnPlayer
		// arrives.
		var p = Network.PlayerConnected(id);
		// The arguments are the class and the player, matching what a client sends (see
		// ClientSendsSpawnAndReloadsWhenServerGoes); the sender is the joining player itself.
		Network.ReceiveRPC(Level().networkView.viewID, "SpawnPlayer", p, cls, p);
		Engine.Step(Frame);
		// The new character is found by its owner rather than by isMine, which belongs to the
		// host.
		return Engine.SceneObjects().Single(g => g.GetComponent<PlayerNetworkSetup>() && g.GetComponent<PlayerNetworkSetup>().owner == p);
	}

	// On a client: a character the server made with Network.Instantiate arrives with a server-owned view, then SetPlayer.
	static GameObject Arrive(string cls, int owner) {
		// Reads the prefab by reflection from the lower-cased class name plus "Prefab", so
		// "Tracer" reads tracerPrefab; a name with no such field makes GetField return null and
		// the call throws.
		var prefab = (Transform)typeof(ServerConnection).GetField(cls.ToLower() + "Prefab").GetValue(Level().GetComponent<ServerConnection>());
		// Placed at x 4 + owner, so owners 0 and 1 stand at x 4 and x 5.
		var copy = (Transform)Object.Instantiate(prefab, new Vector3(4 + owner, 1, 0), Quaternion.identity);
		// The view belongs to player 0, the server, as a Network.Instantiate view would; adding
		// the owner keeps the two arrivals in one test on different view IDs.
		copy.networkView.viewID = new NetworkViewID(50 + owner, new NetworkPlayer(0));
		// SetPlayer comes from the server and names the real owner and class, which is how the
		// client learns whether the copy is its own.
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
		// The host's own Instantiate is buffered for later joiners, with the spawn point (4, 5, 0)
		// as its second argument.
		Assert.Contains(Network.Buffered, r => r.Method == "Instantiate" && r.ViewID == host.networkView.viewID && (Vector3)r.Args[1] == new Vector3(4, 5, 0));
		// One frame later the character still stands at x 4.
		Assert.Equal(4, host.transform.position.x, 2);
		Assert.Equal("Chaser", status.playerClass);
		Assert.True(status.authorized);
		Assert.Same(host.transform, Camera.main.GetComponent<CameraScrolling>().target);
		var auth = Level().GetComponent<AuthorizationController>();
		// Only the host's id 0 is listed before anyone joins.
		Assert.Equal(new object[] { 0 }, auth.playerIDList.Cast<object>());
		Assert.Equal("Chaser", auth.authorizedClass);
		Assert.Null(GUI.Find("chaser"));

		var remote = Join(1, "Tracer");
		// The remote character spawns at x 6, not on top of the host at x 4.
		Assert.Equal(6, remote.transform.position.x, 2);
		Assert.False(remote.GetComponent<StatusController>().authorized);
		// The remote's copy on the host keeps its AudioListener off.
		Assert.False(remote.GetComponent<AudioListener>().enabled);
		// playerClass fills in join order: the host's class first, then the remote's.
		Assert.Equal(new object[] { "Chaser", "Tracer" }, auth.playerClass.Cast<object>());
		Assert.Contains(Network.Buffered, r => r.Method == "SetPlayer" && r.ViewID == remote.networkView.viewID);

		// The view ID is saved now because the remote object is destroyed by the disconnect.
		var remoteView = remote.networkView.viewID;
		Network.PlayerDisconnected(new NetworkPlayer(1));
		Engine.Step(Frame);
		Assert.False(remote);
		Assert.True(host);
		// Every buffered RPC of the gone player's view and of group 1 has been removed.
		Assert.DoesNotContain(Network.Buffered, r => r.ViewID == remoteView || r.Group == 1);

		Press("Disconnect");
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		Assert.False(host);
		Assert.NotNull(GUI.Find("Start Server"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ClientSendsSpawnAndReloadsWhenServerGoes() {
		Open();
		Press("Connect");
		Assert.True(Network.isClient);
		Press("saboteur");
		var spawn = Network.Outbox.Single(r => r.Method == "SpawnPlayer");
		// The client capitalises the icon's name and sends its own player with it.
		Assert.Equal(new object[] { "Saboteur", Network.player }, spawn.Args);
		Assert.Equal(Level().networkView.viewID, spawn.ViewID);
		// No character exists on the client yet; it waits for the server's.
		Assert.DoesNotContain(Engine.SceneObjects(), g => g.GetComponent<PlayerNetworkSetup>());

		var level = Level();
		Network.ServerLost();
		Engine.Step(Frame);
		// The old level reads as destroyed while a fresh lookup finds one, so one frame after
		// losing the server the scene has reloaded.
		Assert.False(level);
		Assert.True(Level());
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		// A second frame is needed before the Connect button is built again.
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
		// Cleared so that the checks below see only what the following steps send.
		Network.Outbox.Clear();

		PressSpecial();
		Assert.True(status.specialMode);
		// The host starts authorized, so its special goes to the others with true.
		Assert.Contains(Network.Outbox, r => r.Method == "HandleSpecial" && r.ViewID == host.networkView.viewID && r.Mode == RPCMode.Others && (bool)r.Args[0]);

		// Releasing at the very point where the menu opened counts as over the tracer face: the
		// tracer shows its hover texture and the saboteur, the host's class, its authorized
		// texture.
		HoldAuthMenu(400, 300, () => {
			var menu = Level().GetComponent<AuthMenuController>();
			Assert.True(menu.chaserGui.enabled && menu.tracerGui.enabled && menu.commandoGui.enabled && menu.saboteurGui.enabled);
			Assert.Same(menu.mOverTracerTex, menu.tracerGui.texture);
			Assert.Same(menu.mAuthSaboteurTex, menu.saboteurGui.texture);
		});
		Assert.False(Level().GetComponent<AuthMenuController>().tracerGui.enabled);
		// Authorization passes to player 1, the one playing Tracer, and the host loses it.
		Assert.Equal(1, auth.authorizedID);
		Assert.Equal("Tracer", auth.authorizedClass);
		Assert.False(status.authorized);
		// OthersBuffered keeps the broadcast for players who join later.
		Assert.Contains(Network.Outbox, r => r.Method == "BroadcastAuthorization" && r.Mode == RPCMode.OthersBuffered && Equals(r.Args[0], 1) && Equals(r.Args[1], "Tracer"));

		Network.Outbox.Clear();
		PressSpecial();
		Assert.True(status.specialMode);
		// Special still leaves specialMode set, but without authorization no HandleSpecial is
		// sent.
		Assert.DoesNotContain(Network.Outbox, r => r.Method == "HandleSpecial");

		Network.ReceiveRPC(Level().networkView.viewID, "SetAuthorized", new NetworkPlayer(1), "Commando");	// a class nobody plays
		// When no player has the named class the broadcast carries id -1.
		Assert.Contains(Network.Outbox, r => r.Method == "BroadcastAuthorization" && Equals(r.Args[0], -1) && Equals(r.Args[1], "Commando"));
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
		// Without authorization the client's choice sends nothing.
		Assert.DoesNotContain(Network.Outbox, r => r.Method == "SetAuthorized");

		Network.ReceiveRPC(Level().networkView.viewID, "BroadcastAuthorization", new NetworkPlayer(0), 1, "Tracer");
		// The server's broadcast with id 1 authorizes the client's own Tracer.
		Assert.True(status.authorized);
		Assert.Equal("Tracer", Level().GetComponent<AuthorizationController>().authorizedClass);
		// (340, 240) lies below left of the opening point (400, 300), over the commando face.
		HoldAuthMenu(340, 240, () => Assert.Same(menu.mOverCommandoTex, menu.commandoGui.texture));
		var pass = Network.Outbox.Single(r => r.Method == "SetAuthorized");
		Assert.Equal(RPCMode.Server, pass.Mode);
		Assert.Equal(new object[] { "Commando" }, pass.Args);
		// The client drops its own authorization at once, without waiting for the server's reply.
		Assert.False(status.authorized);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Sync() {
		var host = Host("tracer");
		var remote = Join(1, "Saboteur");
		var view = remote.networkView.viewID;
		// A second of running lets the spawned characters settle before the outbox is cleared.
		Engine.Run(1f);
		Network.Outbox.Clear();

		// The server moves the remote character itself from the input it receives; half a second
		// must carry it more than one unit.
		Network.ReceiveRPC(view, "SendMovementInput", new NetworkPlayer(1), 1f, 0f);
		float x = remote.transform.position.x;
		Engine.Run(0.5f);
		Assert.True(remote.transform.position.x > x + 1);
		Assert.Contains(Network.Outbox, r => r.ViewID == view && r.Method == "UpdateAnimation" && r.Mode == RPCMode.Others && Equals(r.Args[0], 1f));
		// The remote sent no animation name, yet a Run animation goes out on its view.
		Assert.Contains(Network.Outbox, r => r.ViewID == view && r.Method == "AnimateCharacter" && ((string)r.Args[0]).StartsWith("Run"));	// the server chooses from its movement
		Assert.Contains(Network.Outbox, r => r.ViewID == view && r.Method == "SendPos" && (Vector3)r.Args[0] == remote.transform.position);
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "AnimateCharacter");
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "AimGun");

		// Stopping the remote first keeps it still while the shots are checked.
		Network.ReceiveRPC(view, "SendMovementInput", new NetworkPlayer(1), 0f, 0f);
		Network.Outbox.Clear();
		// The mouse is right of the screen centre, so the host fires to the right.
		Input.mousePosition = new Vector3(700, 300, 0);
		Input.SetMouseButton(0, true);
		Engine.Step(Frame);
		Input.SetMouseButton(0, false);
		// 1.1 s lets the host's bullet fly and die, so both SyncBullet and SyncBulletDeath are
		// sent.
		Engine.Run(1.1f);
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "InstantiateNetworkBullet");
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "SyncSound" && Equals(r.Args[0], "Gunshot1"));
		Assert.Contains(Network.Outbox, r => r.Method == "SyncBullet");
		Assert.Contains(Network.Outbox, r => r.Method == "SyncBulletDeath");
		// Fire is pressed for one frame, then released; Vector3.left is the aim, and it comes back
		// as the bullet's third argument.
		Network.ReceiveRPC(view, "SendFireInput", new NetworkPlayer(1), true, false, Vector3.left);
		Engine.Step(Frame);
		Network.ReceiveRPC(view, "SendFireInput", new NetworkPlayer(1), false, false, Vector3.left);
		Engine.Run(0.4f);
		Assert.Contains(Network.Outbox, r => r.ViewID == view && r.Method == "InstantiateNetworkBullet" && (Vector3)r.Args[2] == Vector3.left);
		var status = host.GetComponent<StatusController>();
		// The remote stands at x 6 and the host at x 4, so a leftward shot crosses the host.
		Assert.True(status.healthPoints < 100);	// the remote's shot passes the host's body and reaches its hit zones
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "UpdateStatus" && Equals(r.Args[0], status.healthPoints));
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "SyncSound" && Equals(r.Args[0], "Hit"));
		Network.Outbox.Clear();
		var turret = Scenes.Turret(new Vector3(40, 0.5f, 0));
		// The turret is built outside the network spawn, so it gets a NetworkView and online by
		// hand; its hit then reports its new HP, 40.
		turret.AddComponent<NetworkView>();
		turret.GetComponent<TurretController>().online = true;
		turret.SendMessage("OnHit", new HitInfo(10, turret.transform.position, Vector3.left));
		Assert.Contains(Network.Outbox, r => r.ViewID == turret.networkView.viewID && r.Method == "UpdateStatus" && Equals(r.Args[0], 40));

		var camZ = Camera.main.transform.position.z;
		Network.ReceiveRPC(view, "HandleSpecial", new NetworkPlayer(1), true);
		Engine.Run(0.5f);
		Assert.True(remote.GetComponent<StatusController>().specialMode);
		// The remote's special runs for half a second while the host's camera keeps its depth.
		Assert.Equal(camZ, Camera.main.transform.position.z, 2);	// the remote's rocket mode leaves the host's camera
		PressSpecial();
		// The host plays Tracer, so its own special is synced as the forcefield's rotation.
		Assert.Contains(Network.Outbox, r => r.ViewID == host.networkView.viewID && r.Method == "SyncForcefield");
		Assert.Empty(Engine.Errors);
	}

	static void Receive(GameObject on, string method, params object[] args) {
		// Every RPC delivered this way comes from player 0, the server.
		Network.ReceiveRPC(on.networkView.viewID, method, new NetworkPlayer(0), args);
	}

	[Fact]
	public void ClientSendsInputAndAppliesWhatArrives() {
		Open();
		Press("Connect");
		// The client is player 1, so the Saboteur is its own and the Tracer, owner 0, is someone
		// else's.
		var mine = Arrive("Saboteur", 1);
		var other = Arrive("Tracer", 0);
		Network.Outbox.Clear();
		Input.SetAxis("Horizontal", 1);
		Engine.Step(Frame);
		// A single frame of input yields exactly one movement RPC, sent only to the server.
		var input = Network.Outbox.Single(r => r.Method == "SendMovementInput");
		Assert.Equal(mine.networkView.viewID, input.ViewID);
		Assert.Equal(RPCMode.Server, input.Mode);
		Assert.Equal(new object[] { 1f, 0f }, input.Args);
		Assert.Contains(Network.Outbox, r => r.ViewID == mine.networkView.viewID && r.Method == "SendFireInput" && r.Mode == RPCMode.Server);
		// Nothing is sent for a character the client does not own.
		Assert.DoesNotContain(Network.Outbox, r => r.ViewID == other.networkView.viewID);

		// Each server RPC is applied locally to the other character; the checks follow after 0.1
		// s.
		Receive(other, "AnimateCharacter", "Run");
		Receive(other, "AimGun", 0.5f, true);
		Receive(other, "UpdateStatus", 70);
		Receive(other, "SyncSound", "Hit");
		Receive(other, "SyncForcefield", Quaternion.Euler(0, 0, 45));
		Receive(other, "HandleSpecial", true);
		Receive(other, "InstantiateNetworkBullet", new Vector3(3, 2, 0), Quaternion.identity, Vector3.right);
		Engine.Run(0.1f);
		Assert.True(other.animation.IsPlaying("Run"));
		// The AimGun value becomes the AimUp weight.
		Assert.Equal(0.5f, other.animation["AimUp"].weight);
		Assert.Equal(70, other.GetComponent<StatusController>().healthPoints);
		// A synced "Hit" sound plays the grunt clip.
		Assert.Contains(other.audio.Played, c => c.name == "grunt");
		Assert.Equal(45, other.transform.Find("Bip01/Forcefield").rotation.eulerAngles.z, 1);
		Assert.True(other.GetComponent<StatusController>().specialMode);
		var bullet = Engine.SceneObjects().Single(g => g.GetComponent<BulletController>());
		// A bullet made from an RPC is a fake bullet, with the gunshot2 clip played on the
		// shooter.
		Assert.True(bullet.GetComponent<BulletController>().isFakeBullet);
		Assert.Contains(other.audio.Played, c => c.name == "gunshot2");

		Receive(bullet, "SyncBullet", new Vector3(5, 2, 0), Quaternion.identity);
		// SyncBullet puts the bullet straight on the sent position.
		Assert.Equal(new Vector3(5, 2, 0), bullet.transform.position);
		Receive(bullet, "SyncBulletDeath", new Vector3(6, 2, 0), Quaternion.identity);
		Assert.Contains(Engine.SceneObjects(), g => g.name == "Spark(Clone)");
		Engine.Run(1.1f);
		// After its death RPC the bullet is gone within 1.1 s.
		Assert.False(bullet);

		var turret = Scenes.Turret(new Vector3(20, 0.5f, 0));
		turret.AddComponent<NetworkView>();
		Receive(turret, "UpdateStatus", 25);
		// UpdateStatus sets a turret's turretHP just as it sets a player's healthPoints.
		Assert.Equal(25, turret.GetComponent<TurretController>().turretHP);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void InterpolationPlacesCopyBetweenStates() {
		Open();
		Press("Connect");
		var other = Arrive("Tracer", 0);
		// The first state arrives with x 0.
		Receive(other, "SendPos", new Vector3(0, 1, 0), Quaternion.identity);
		Receive(other, "SendPos", new Vector3(5, 1, 0), Quaternion.identity);	// not newer than the one before: dropped
		Engine.Step(Frame);
		// Together the two steps make 0.1 s before the next state.
		Engine.Step(0.1f - Frame);
		Receive(other, "SendPos", new Vector3(2, 1, 0), Quaternion.identity);
		Engine.Step(0.05f);
		// x 1 is half way from 0 to 2: the point for 0.05 s between the states at 0 and 0.1 s.
		Assert.Equal(1, other.transform.position.x, 2);
		Assert.Empty(Engine.Errors);
	}
}
