using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, the host's scene layouts and a temporary persistentDataPath.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected const float dt = 0.05f;
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Debug.echo = false;
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		UnityEngine.Random.InitState(1);
		Scenes.register();
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
	}

	/// Loads LaunchScene as the host does and runs until the menu is up.
	protected void launch()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("LaunchScene");
		Engine.Run(5, dt);
	}

	protected void run(float seconds) { Engine.RunSeconds(seconds, dt); }

	protected static GameObject find(string name) => GameObject.Find(name);

	protected static bool logged(string text) => Debug.messages.Exists(m => m.Contains(text));
}
