// The scene setups of the start program, one file a scene: each makes the objects that the scripts
// look up by name, with the components they fetch, the button wiring and the prefabs.
using UnityEngine;

public static partial class Scenes {

	public static void Register() {
		EngineHost.Scene("splash", Splash);
		EngineHost.Scene("main_menu", MainMenu);
		EngineHost.Scene("episodes", Episodes);
		EngineHost.Scene("gameplay", Gameplay);
	}
}
