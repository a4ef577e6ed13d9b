using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and a fresh profile in its own prefs file, then loads the
/// scene the way the example does.
/// </summary>
public abstract class SceneTest : IDisposable
{
	readonly string prefsFile = Path.Combine(Path.GetTempPath(), "snake-test-" + Guid.NewGuid() + ".json");

	protected SceneTest()
	{
		Host.Reset();
		PlayerPrefs.FilePath = prefsFile;
		User.Instance.loadData();
		UnityEngine.Random.InitState(7);
	}

	protected static void boot()
	{
		GameScene.load();
		GameScene.wait(2f);
	}

	protected static void play()
	{
		boot();
		Assert.True(GameScene.click("Play"));
		GameScene.wait(2f);
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefsFile);
	}
}
