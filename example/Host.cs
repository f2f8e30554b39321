// The host's part of Unity: starts the game with the main menu, steps frames, turns typed commands
// into touches and prints what the screen shows. Run: dotnet run --project example
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
	static void Main ()
	{
		Console.WriteLine (Start ());
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			Console.WriteLine (Command (line));
		}
	}

	/// <summary>
	/// Loads "mainMenu" as Unity does at launch and runs its first frame.
	/// </summary>
	public static string Start ()
	{
		Engine.scenes["mainMenu"] = Scenes.MainMenu;
		Engine.scenes["scene_01"] = Scenes.Level;
		Engine.quit = false;
		Application.LoadLevel ("mainMenu");
		Frame ();
		return Screen ();
	}

	public static string Command (string line)
	{
		var w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = w.Length > 0 ? w[0] : "";
		float x = 0, z = 0;
		if (verb == "wait" && w.Length == 2 && Number (w[1], out x)) {
			Wait (x);
		} else if (verb == "touch" && w.Length == 2) {
			if (!Touch (w[1])) {
				return "no " + w[1] + " is shown";
			}
		} else if (verb == "touch" && w.Length == 3 && Number (w[1], out x) && Number (w[2], out z)) {
			Touch (x, z);
		} else if (verb == "pinch" && w.Length == 3 && (w[1] == "in" || w[1] == "out") && int.TryParse (w[2], out int n)) {
			Pinch (w[1] == "out", n);
		} else if (verb == "tap" && w.Length == 1) {
			Tap ();
		} else if (verb == "pick" && w.Length == 2) {
			if (!Pick (w[1])) {
				return "no " + w[1] + " in a shown drop-down";
			}
		} else {
			return "unknown command: " + line;
		}
		return Screen ();
	}
	static bool Number (string s, out float value) => float.TryParse (s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

	/// <summary>
	/// One frame; a scene that it loads is shown after its own first frame, as Unity first draws it.
	/// </summary>
	static void Frame ()
	{
		var camera = Camera.main;
		Engine.Step ();
		if (!camera && !Engine.quit) {
			Frame ();
		}
	}

	public static void Wait (float seconds)
	{
		for (int i = 0; i < Math.Round (seconds * 30) && !Engine.quit; i++) {
			Engine.Step ();
		}
	}

	/// <summary>
	/// A finger down on the shown object of that name, hitting its position.
	/// </summary>
	public static bool Touch (string name)
	{
		var o = Engine.objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		if (o != null) {
			FingerDown (o, o.transform.position);
		}
		return o != null;
	}

	/// <summary>
	/// A finger down on the field at (x, 0, z): on the nearest object whose collider holds it, else the ground.
	/// </summary>
	public static void Touch (float x, float z)
	{
		var point = new Vector3 (x, 0, z);
		var hit = Engine.objects.Where (g => g.activeInHierarchy && g.GetComponent<SphereCollider> ()
			&& (g.transform.position - point).magnitude <= g.GetComponent<SphereCollider> ().radius)
			.OrderBy (g => (g.transform.position - point).magnitude).FirstOrDefault ();
		FingerDown (hit ?? Engine.objects.FirstOrDefault (g => g.name == "ground"), point);
	}

	static void FingerDown (GameObject selection, Vector3 point)
	{
		Send ("OnFingerDown", new FingerDownEvent { Selection = selection, Raycast = new ScreenRaycastData { Hit3D = new RaycastHit { point = point } } });
		Frame ();
	}

	/// <summary>
	/// Inward pinches send a negative Delta, outward ones a positive one.
	/// </summary>
	public static void Pinch (bool outward, int steps)
	{
		Send ("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Started });
		for (int i = 0; i < steps; i++) {
			Send ("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Updated, Delta = outward ? 1 : -1 });
		}
		Send ("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Ended });
		Frame ();
	}

	public static void Tap ()
	{
		Send ("OnTap", new TapGesture ());
		Frame ();
	}

	/// <summary>
	/// Chooses the item in the shown drop-down.
	/// </summary>
	public static bool Pick (string item)
	{
		var menu = Find<tk2dUIDropDownMenu> ();
		if (!menu || !menu.gameObject.activeInHierarchy || !menu.ItemList.Contains (item)) {
			return false;
		}
		menu.Index = menu.ItemList.IndexOf (item);
		Frame ();
		return true;
	}

	/// <summary>
	/// As FingerGestures' detectors on every shown object would.
	/// </summary>
	static void Send (string message, object gesture)
	{
		foreach (var o in Engine.objects.ToList ()) {
			o.SendMessage (message, gesture, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static T Find<T> () where T : Component
	{
		return Engine.objects.Select (o => o.GetComponent<T> ()).FirstOrDefault (c => c);
	}

	public static string Screen ()
	{
		var shown = Engine.objects.Where (o => o.activeInHierarchy).ToList ();
		var lines = new List<string> { "scene " + Application.loadedLevelName + "  time " + Time.time.ToString ("F1", CultureInfo.InvariantCulture) };
		string windows = "windows: " + string.Join (" ", shown.Where (o => o.name.EndsWith ("Window")).Select (o => o.name));
		var menu = Find<mainMenu> ();
		if (menu) {
			lines.Add (windows);
			lines.Add ("background " + Array.IndexOf (menu.sprite, menu.menuRenderer.sprite) + "  best time " + menu.survivorTime.text
				+ "  volume " + menu.audioSourceMain.volume + "  language " + Find<tk2dUIDropDownMenu> ().selectedTextMesh.text);
			lines.Add ("labels: " + string.Join (" | ", shown.Where (o => o.GetComponent<LanguageText> ()).Select (o => o.GetComponent<tk2dTextMesh> ().text)));
		}
		var loop = Find<GameLoop> ();
		if (loop) {
			lines[0] += "  division " + PlayerPrefs.GetInt ("division");
			foreach (var cell in shown.Select (o => o.GetComponent<Sperm> ()).Where (c => c)) {
				lines.Add ("cell " + cell.transform.position + " " + Colour (cell.head) + "/" + Colour (cell.tail) + " health " + cell.healt);
			}
			lines.Add ("egg health " + loop.eggScript.healt);
			var animator = loop.pillScript.pillAnimator;
			lines.Add ("fighter " + loop.pill.transform.position + " " + string.Join (" ", new[] { "run", "attack1", "attack2", "attack3" }.Where (animator.GetBool)));
			lines.Add ("camera " + Camera.main.transform.position + " field of view " + Camera.main.fieldOfView);
			lines.Add (windows + "  particles " + (loop.particleObje.activeSelf ? "on" : "off") + "  volume " + loop.audioSourceMain.volume);
		}
		return string.Join ("\n", lines);
	}

	static string Colour (Renderer part)
	{
		var c = part.material.color;
		return c.Equals (Color.grey) ? "grey" : c.Equals (Color.green) ? "green" : c.Equals (Color.yellow) ? "yellow" : "red";
	}
}
