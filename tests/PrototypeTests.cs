using System.Linq;
using UnityEngine;
using Xunit;

// The prototype scenes' scripts (jobs 19-22), built the way their scenes hold them.
public class PrototypeTests : World {
	static GameObject Child(GameObject parent, string name) {
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static Camera MainCamera() {
		var go = new GameObject("Main Camera", typeof(Camera), typeof(CameraScrolling));
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 2, -10);
		return go.camera;
	}

	// A character as the prototype scenes hold it: controller, model child "<name>Model", GunMesh child.
	static GameObject Character(string name) {
		var go = new GameObject(name, typeof(CharacterController), typeof(AudioSource));
		go.tag = "Player";
		var model = Child(go, name + "Model");
		model.AddComponent<MeshRenderer>().material = new Material();
		var flash = Child(Child(go, "GunMesh"), "MuzzleFlash");
		flash.AddComponent<MeshRenderer>();
		var control = go.AddComponent<CharacterControl>();
		control.standHeight = 2; control.crouchHeight = 1; control.crouchPos = -0.5f;
		control.standCrouch = new Texture[] { new Texture2D("stand"), new Texture2D("crouch") };
		return go;
	}

	static GameObject Block(string name, Vector3 position, Vector3 size) {
		var go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	static GameObject Enemy(Vector3 position, GameObject bullet) {
		var go = new GameObject("Enemy", typeof(BoxCollider), typeof(AudioSource));
		go.tag = "Enemy";
		go.layer = 2;
		go.transform.position = position;
		Child(go, "EnemyModel").AddComponent<MeshRenderer>().material = new Material();
		var ai = go.AddComponent<EnemyAI>();
		ai.gunAim = Child(go, "GunAim");
		ai.muzzleFlash = Child(ai.gunAim, "MuzzleFlash").transform;
		ai.bullet = bullet;
		ai.healthPoints = 40;
		return go;
	}

	[Fact]
	public void PrototypeLobbyAndSpawn() {
		LevelControl level = null;
		Engine.Build(() => {
			MainCamera();
			var prefab = Character("Chaser");
			prefab.GetComponent<CharacterControl>().enabled = false;
			prefab.AddComponent<NetworkView>();
			prefab.AddComponent<NetworkView>();
			prefab.AddComponent<NetworkInit>();
			Engine.Prefab(prefab);
			var go = new GameObject("LevelControl", typeof(NetworkView));
			level = go.AddComponent<LevelControl>();
			level.chaser_icon = new Texture2D("chaser");
			go.AddComponent<SpawnPrefab>().chaserPrefab = prefab.transform;
			Enemy(new Vector3(8, 0, 0), null);
		});
		Engine.Step(1f / 60f);
		Assert.NotNull(GUI.Find("Start Server"));
		var start = GUI.Find("Start Server").Rect;
		Click(start.x + 5, start.y + 5);
		Assert.True(Network.isServer);
		Assert.NotNull(GUI.Find("Character Select"));
		var icon = GUI.Find("chaser").Rect;
		Click(icon.x + 5, icon.y + 5);

		var chaser = GameObject.Find("Chaser");
		Assert.NotNull(chaser);
		Assert.Equal(new Vector3(1, 4, 0), chaser.transform.position);
		Assert.True(chaser.GetComponent<CharacterControl>().enabled);
		Assert.Same(chaser.GetComponent<CharacterControl>(), level.player_controller);
		Assert.Equal(chaser.transform, Camera.main.GetComponent<CameraScrolling>().target);
		var spawn = Network.Outbox.Single(r => r.Method == "SpawnPlayer");
		Assert.Equal(RPCMode.AllBuffered, spawn.Mode);
		var views = chaser.GetComponents<NetworkView>();
		Assert.Equal((NetworkViewID)spawn.Args[1], views[0].viewID);
		Assert.Equal((NetworkViewID)spawn.Args[2], views[1].viewID);
		Assert.NotEqual(NetworkViewID.unassigned, views[0].viewID);
		Assert.NotEqual(views[0].viewID, views[1].viewID);
		Engine.Step(1f / 60f);
		Assert.NotNull(GUI.Find("HP: 100"));
		Assert.NotNull(GUI.Find("Lives: 5"));
		Assert.Empty(Engine.Errors);
	}
}
