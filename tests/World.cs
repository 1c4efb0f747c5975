using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty world: the engine stand-in is one static world.
public abstract class World {
	protected World() {
		Engine.Echo = false;
		Engine.Reset();
		PlayerPrefs.DeleteAll();
	}

	// Presses and releases mouse button 0 at a GUI point (pixels from the top left).
	protected static void Click(float x, float y) {
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		Input.SetMouseButton(0, true);
		Engine.Step(1f / 60f);
		Input.SetMouseButton(0, false);
		Engine.Step(1f / 60f);
	}
}
