using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: plays the Unity player's part. Builds LaunchScene, runs frames and reads input lines between them.
/// </summary>
public static class Program
{
	public const float frameTime = 0.05f;

	public static void Main(string[] args)
	{
		Scenes.register();
		SceneManager.LoadScene("LaunchScene");
		Engine.Run(10, frameTime);
		string line;
		while (!Application.quitRequested && (line = Console.In.ReadLine()) != null) {
			run(line.Trim());
			Engine.Step(frameTime);
		}
		if (!Application.quitRequested)
			Application.Quit();
	}

	/// One input line: click|press|release <object>, key <KeyCode>, wait <seconds>, scene|push <Name>, labels, quit.
	public static void run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 2);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0]) {
		case "click":
		case "press":
		case "release":
			GameObject go = GameObject.Find(arg);
			if (go == null)
				Console.WriteLine("no active object " + arg);
			else if (w[0] == "click")
				UIInput.click(go);
			else
				UIInput.press(go, w[0] == "press");
			break;
		case "key":
			KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), arg);
			Input.pressKey(k);
			Engine.Step(frameTime);
			Input.releaseKey(k);
			break;
		case "wait":
			Engine.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture), frameTime);
			break;
		case "scene":
			Director.replaceScene(arg);
			// loads at this frame's end; the loop's next frame runs its Start before the next input, as in Unity
			Engine.Step(frameTime);
			break;
		case "push":
			Director.pushScene(arg);
			break;
		case "labels":
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (label.enabled)
					Console.WriteLine("[" + label.name + "] " + label.text);
			break;
		case "quit":
			Application.Quit();
			break;
		case "":
			break;
		default:
			Console.WriteLine("unknown input: " + line);
			break;
		}
	}
}
