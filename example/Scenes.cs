// The two scenes, built in code and wired as Unity's editor would, and the sword's swing, which the
// attack animation clip makes in Unity.
using System.Linq;
using UnityEngine;

static class Scenes
{
	/// <summary>
	/// Each object joins Engine.objects through the GameObject constructor at (x, 0, z), a world
	/// position that its parent does not shift. A positive radius adds the SphereCollider that the
	/// contact step and Host.Touch(x, z) look for.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, float x = 0, float z = 0, float radius = 0)
	{
		var o = new GameObject (name);
		o.transform.parent = parent;
		o.transform.position = new Vector3 (x, 0, z);
		if (radius > 0) {
			o.AddComponent<SphereCollider> ().radius = radius;
		}
		return o;
	}

	/// <summary>
	/// A window and its buttons, which it hides when it is closed.
	/// </summary>
	static GameObject Window (string name, params string[] buttons)
	{
		var window = Make (name);
		// The buttons are children, so hiding the window hides them too: Host.Touch by name skips
		// them, and they get no messages.
		foreach (string button in buttons) {
			Make (button, window.transform);
		}
		return window;
	}

	/// <summary>
	/// Kept out of the running scene, only copied by Instantiate.
	/// </summary>
	static GameObject Prefab (string name, float radius = 0)
	{
		var o = Make (name, null, 0, 0, radius);
		// Once out of Engine.objects, the template gets no Start, Update or contacts; its copies
		// join the list when Instantiate constructs them.
		Engine.objects.Remove (o);
		return o;
	}

	public static void MainMenu ()
	{
		// Host.Frame notices a load when the old camera's object is destroyed and then steps the
		// new scene once more, so every scene needs a Camera.
		Make ("camera").AddComponent<Camera> ();
		var menu = Make ("mainMenu").AddComponent<mainMenu> ();
		menu.menuRenderer = Make ("background").AddComponent<SpriteRenderer> ();
		menu.sprite = Enumerable.Range (0, 7).Select (i => new Sprite { name = "background" + i }).ToArray ();
		menu.audioSourceMain = Make ("music").AddComponent<AudioSource> ();
		menu.menuWindow = Window ("menuWindow", "play");
		menu.menuAltWindow = Window ("menuAltWindow", "settings", "credits", "exit");
		menu.playWindow = Window ("playWindow", "1", "2", "3", "4", "5", "6", "7", "8", "survivor", "backMenuPlay");
		menu.settingsWindow = Window ("settingsWindow", "musicCheckbox", "backMenu");
		menu.survivorTime = Make ("survivorTime", menu.playWindow.transform).AddComponent<tk2dTextMesh> ();
		var languageSettings = Make ("languageSettings").AddComponent<LanguageSettings> ();
		var dropDown = languageSettings.dropDown = Make ("language", menu.settingsWindow.transform).AddComponent<tk2dUIDropDownMenu> ();
		dropDown.selectedTextMesh = dropDown.gameObject.AddComponent<tk2dTextMesh> ();
		// Host.Pick sets Index, and UpdateList then sends onSelectedItem with the drop-down to
		// LanguageSettings; Pick works only while settingsWindow is shown.
		dropDown.SendMessageTarget = languageSettings.gameObject;
		dropDown.SendMessageOnSelectedItemChangeMethodName = "onSelectedItem";
		// Labels join Engine.objects in this order, and Screen lists them in that same order.
		foreach (var (button, key) in new[] { ("play", "play"), ("settings", "settings"), ("credits", "credits"), ("exit", "exit"),
			("survivor", "survivor"), ("backMenuPlay", "back"), ("backMenu", "back") }) {
			var label = Make (button + " label", Engine.objects.First (o => o.name == button).transform);
			label.AddComponent<tk2dTextMesh> ();
			label.AddComponent<LanguageText> ().key = key;
			languageSettings.textList.Add (label);
		}
		// A label under a hidden window gets no Start, so OnEnable sets its text when the window
		// is shown.
		menu.playWindow.SetActive (false);
		menu.settingsWindow.SetActive (false);
	}

	public static void Level ()
	{
		Make ("camera").AddComponent<Camera> ().fieldOfView = 24;
		// Host.Touch(x, z) uses the object with exactly this name when no collider holds the
		// touched point.
		Make ("ground");
		var loop = Make ("gameLoop").AddComponent<GameLoop> ();
		// The egg (radius 2) and the fighter (radius 1) start 6 apart, which keeps them out of
		// contact.
		loop.egg = Make ("egg", null, 0, 0, 2);
		loop.egg.tag = "egg";
		loop.eggScript = loop.egg.AddComponent<Egg> ();
		loop.eggScript.healt = 20;
		loop.eggScript.healtBar = loop.egg.AddComponent<EnergyBar> ();
		loop.pill = Make ("pill", null, 0, -6, 1);
		loop.pill.tag = "pill";
		var pill = loop.pillScript = loop.pill.AddComponent<Pill> ();
		pill.speed = 5;
		pill.pillAnimator = loop.pill.AddComponent<Animator> ();
		pill.anglePill = Quaternion.identity;
		pill.targetVector = loop.pill.transform.position;
		var sword = Make ("sword", null, 0, -6, 1.5f);
		sword.tag = "sword";
		var swordScript = sword.AddComponent<Sword> ();
		swordScript.pill = loop.pill;
		swordScript.pillScript = pill;
		swordScript.pillAnimator = pill.pillAnimator;
		sword.AddComponent<Swing> ().pill = pill;
		Make ("menu");
		loop.menuWindow = pill.gameMenuWindow = Window ("menuWindow", "resume", "reset", "exit", "musicCheckbox", "highQualityCheckbox");
		loop.nextLevelWindow = Window ("nextLevelWindow", "nextLevel", "exit");
		loop.particleObje = Make ("particles");
		loop.audioSourceMain = Make ("music").AddComponent<AudioSource> ();
		var menu = loop.gameObject.AddComponent<gameMenu> ();
		menu.menuWindow = loop.menuWindow;
		menu.gameLoopScript = loop;
		var cell = loop.spermPrefab = Prefab ("sperm", 0.5f);
		cell.tag = "sperm";
		var sperm = cell.AddComponent<Sperm> ();
		sperm.speed = 2;
		sperm.power = 1;
		// Head and tail are two Renderers on one object, told apart only by these fields.
		// Instantiate maps each one to the copy's matching Renderer and gives it its own Material.
		sperm.head = cell.AddComponent<Renderer> ();
		sperm.tail = cell.AddComponent<Renderer> ();
		sperm.healtBar = cell.AddComponent<EnergyBar> ();
		sperm.spermAnimator = cell.AddComponent<Animator> ();
		sperm.hitPrefab = Prefab ("hit");
		loop.menuWindow.SetActive (false);
		loop.nextLevelWindow.SetActive (false);
	}
}

/// <summary>
/// The attack clip's part: the sword follows the fighter and, while one of its attack bools is set,
/// reaches into contact range and draws back every 0.35 s; otherwise it stays drawn back.
/// </summary>
class Swing : MonoBehaviour
{
	public Pill pill;
	float swingTime;
	bool reach;
	void Update ()
	{
		var animator = pill.pillAnimator;
		if (!animator.GetBool ("attack1") && !animator.GetBool ("attack2") && !animator.GetBool ("attack3")) {
			reach = false;
		} else if (Time.time - swingTime >= 0.35f) {
			swingTime = Time.time;
			reach = !reach;
		}
		// Drawn back, the sword sits 5 above the fighter. That is beyond its contact distance of
		// 2.5 with the fighter and 2 with a cell, so only a reach touches anything. The sword is
		// made after the fighter, so it reads the position the fighter's Update left this frame.
		transform.position = pill.transform.position + new Vector3 (0, reach ? 0 : 5, 0);
	}
}
