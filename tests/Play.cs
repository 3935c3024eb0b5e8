using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts its scene through the example, as the program joins the parts, from fresh
/// PlayerPrefs and time scale, and reads what the stand-ins print.
/// </summary>
public abstract class Play {

	readonly StringWriter printed = new StringWriter();

	protected string Printed { get { return printed.ToString(); } }

	protected T Enter<T>(params string[] args) where T : MonoBehaviour {
		PlayerPrefs.values.Clear();
		Time.timeScale = 1;
		Console.SetOut(printed);
		Program.Start(args);
		return (T)Scenes.script;
	}

	protected static void Do(params string[] commands) {
		foreach (string command in commands) {
			Program.Do(command);
		}
	}

	protected static GameObject Find(string name) {
		return Engine.objects.Single(o => o.name == name);
	}
}
