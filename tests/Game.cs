using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine, its own data folder and the example's scenes.
/// </summary>
public abstract class Game : IDisposable
{
	protected readonly string Data;
	protected readonly Options Options;

	protected Game()
	{
		Data = Path.Combine(Path.GetTempPath(), "musicinvaders-tests", Guid.NewGuid().ToString("N"));
		EngineHost.Reset(Data);
		GoogleAnalyticsHelper.Events.Clear();
		TapjoyPluginIOS.currencyBalance = 0;
		MediaPlayerBinding.libraryFolder = null;
		FileBrowser.startFolder = null;
		Options = new Options { Data = Data };
		Scenes.Register(Options);
	}

	/// <summary>Loads a scene and runs its first frame; levels start behind the store check.</summary>
	protected void Start(string scene, bool genuine = true)
	{
		Application.genuine = genuine;
		EngineHost.LoadScene(scene);
		EngineHost.Step();
	}

	protected static void Wait(float seconds) { EngineHost.Wait(seconds); }

	protected static string Screen() { return string.Join("\n", EngineHost.Screen()); }

	protected static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " not found");
		return go.GetComponent<T>();
	}

	public void Dispose()
	{
		EngineHost.Reset(null);
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
