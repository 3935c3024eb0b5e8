// The host's part of Unity for the two scene scripts: it builds each scene as its scene file
// would, runs frames at 30 a second and passes on the commands read from standard input (README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {

	/// <summary>
	/// The scene's script; null once a scene that is not part of this project is loaded.
	/// </summary>
	public static MonoBehaviour script;

	public static void Build(string scene) {
		if (scene == "Game Over") {
			GameOver g = Make<GameOver>(scene);
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			foreach (GameObject o in new[] { g.restartButton, g.mainMenuButton, g.nextButton, g.dialogYesButton, g.dialogfbButton, g.dialogNoButton }) o.AddComponent<Collider>();
			foreach (GameObject o in new[] { g.earningTxt, g.totalEarningTxt, g.timeTxt, g.levelTxt }) o.AddComponent<TextMesh>();
			foreach (GameObject o in new[] { g.crash, g.timeUp, g.levelComplete, g.levelskipped, g.nextButton, g.loading }) o.SetActive(false);
			g.dialog.transform.position += new Vector3(0, -5, 0);
		}
		else if (scene.StartsWith("Level")) {
			HudCameraScript h = Make<HudCameraScript>("HUD");
			h.Vehicels = new[] { h.Vehicle1, h.Vehicle2 };
			foreach (GameObject v in h.Vehicels) {
				v.AddComponent<DriveScript>();
				v.AddComponent<AudioSource>().clip = h.busSoundClip;
				v.AddComponent<Rigidbody>().isKinematic = v == h.Vehicle2;
				GameObject target = new GameObject(v.name + "Target") { tag = v == h.Vehicle1 ? "CameraTarget" : "CameraTarget1" };
				target.transform.parent = v.transform;
				target.transform.localPosition = new Vector3(0, 2, 0);
			}
			h.OutSideCamera.AddComponent<SmoothFollowCSharp>();
			TouchRace race = h.toucrace.AddComponent<TouchRace>();
			race.Vehicle1 = h.Vehicle1;
			race.Vehicle2 = h.Vehicle2;
			h.levelStrip.AddComponent<SpriteRenderer>();
			h.lifesRemaining.gameObject.AddComponent<Animation>();
			foreach (GameObject o in new[] { h.pauseMenu, h.levelskippeddialouge, h.ending, h.Vehicle2arrow, h.car2camera, h.steering, h.Steering }) o.SetActive(false);
			foreach (GameObject o in new[] { h.pauseButton, h.cameraButton, h.levelskippedbuton, h.toucrace }) o.AddComponent<Collider>();
		}
		else {
			script = null;
			Console.WriteLine("\"" + scene + "\" is not part of this project: the example ends here.");
		}
	}

	// The script's object, and one object for each of its GameObject, Text and Camera fields, named
	// after the field and at a spot of its own; each clip is a named placeholder.
	static T Make<T>(string name) where T : MonoBehaviour, new() {
		T s = new GameObject(name).AddComponent<T>();
		script = s;
		float x = 0;
		foreach (FieldInfo f in typeof(T).GetFields().Where(f => !f.IsDefined(typeof(HideInInspector)) && f.Name != "Vehicle")) {
			if (f.FieldType == typeof(AudioClip)) {
				f.SetValue(s, new AudioClip { name = f.Name });
			}
			else if (f.FieldType == typeof(GameObject) || f.FieldType == typeof(Text) || f.FieldType == typeof(Camera)) {
				GameObject o = new GameObject(f.Name);
				o.transform.position = new Vector3(x += 2, 0, 0);
				f.SetValue(s, f.FieldType == typeof(Text) ? o.AddComponent<Text>() : f.FieldType == typeof(Camera) ? o.AddComponent<Camera>() : o);
			}
		}
		return s;
	}
}

public static class Program {

	const float Step = 1 / 30f;

	public static void Main(string[] args) {
		Start(args);
		string line;
		while (Scenes.script != null && (line = Console.ReadLine()) != null) {
			Do(line);
		}
	}

	/// <summary>
	/// SCENE [Key=Value ...]: the values go into PlayerPrefs (a number as an int), then the scene
	/// is built and runs its first frame. A level scene is entered as the menu enters it, with
	/// Level set to its number.
	/// </summary>
	public static void Start(params string[] args) {
		Engine.Build = Scenes.Build;
		if (args[0].StartsWith("Level")) PlayerPrefs.SetInt("Level", int.Parse(args[0].Substring(5)));
		foreach (string pair in args.Skip(1)) {
			string[] kv = pair.Split('=', 2);
			Pref(kv[0], kv[1]);
		}
		Engine.Load(args[0]);
		Engine.Frame(Step);
	}

	static void Pref(string key, string value) {
		if (int.TryParse(value, out int number)) PlayerPrefs.SetInt(key, number);
		else PlayerPrefs.SetString(key, value);
	}

	/// <summary>
	/// Runs one command, then a frame (wait runs its own frames, show none). set names a public
	/// number or flag of the script, or else a PlayerPrefs key.
	/// </summary>
	public static void Do(string command) {
		string[] w = command.Trim().Split(' ');
		MonoBehaviour script = Scenes.script;
		GameObject o = w.Length > 1 ? Engine.objects.FirstOrDefault(x => x.name == w[1]) : null;
		switch (w[0]) {
		case "click":
			Input.mousePosition = o.transform.position;
			Input.mouseButtonUp = true;
			break;
		case "touch":
		case "release":
			Vector3 p = o.transform.position;
			Input.touches.Add(new Touch { position = new Vector2 { x = p.x, y = p.y }, phase = w[0] == "touch" ? TouchPhase.Began : TouchPhase.Ended });
			break;
		case "key":
			Input.keys.Add(Enum.Parse<KeyCode>(w[1]));
			break;
		case "wait":
			for (int i = 0; i < Math.Round(double.Parse(w[1], CultureInfo.InvariantCulture) * 30); i++) Engine.Frame(Step);
			return;
		case "call":
			script.GetType().GetMethod(w[1]).Invoke(script, null);
			break;
		case "set":
			FieldInfo f = script.GetType().GetField(w[1]);
			if (f != null && f.FieldType.IsPrimitive) f.SetValue(script, Convert.ChangeType(w[2], f.FieldType, CultureInfo.InvariantCulture));
			else Pref(w[1], w[2]);
			break;
		case "show":
			Show();
			return;
		default:
			Console.WriteLine("unknown command: " + command);
			return;
		}
		Engine.Frame(Step);
		Input.mouseButtonUp = false;
		Input.touches.Clear();
		Input.keys.Clear();
	}

	// Each active object with its position and its components' public values (texts, the script's
	// numbers and flags), then the engine's settings and PlayerPrefs.
	static void Show() {
		foreach (GameObject o in Engine.objects.Where(x => x.activeInHierarchy)) {
			string parts = "";
			foreach (Component c in o.components) {
				FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string)).ToArray();
				bool off = c is Behaviour b && !b.enabled;
				if (fields.Length > 0 || off) {
					parts += " " + c.GetType().Name + (off ? " (off)" : "") + "{" + string.Join(", ", fields.Select(f => f.Name + "=" + f.GetValue(c))) + "}";
				}
			}
			Console.WriteLine("  " + o.name + " " + o.transform.position + parts);
		}
		Console.WriteLine("  Time.timeScale=" + Time.timeScale + ", AudioListener.volume=" + AudioListener.volume);
		Console.WriteLine("  PlayerPrefs: " + string.Join(", ", PlayerPrefs.values.Select(p => p.Key + "=" + p.Value)));
	}
}
