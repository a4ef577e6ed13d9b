using System;
using System.IO;
using System.Reflection;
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
		// the gambling streak lives in statics, as in one run of the game
		typeof(SnakeGambling).GetField("lastWonSnakes", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		((System.Collections.IList)typeof(SnakeGambling).GetField("oldSnakes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	protected static void boot()
	{
		GameScene.load();
		GameScene.wait(2f);
	}

	/// <summary>
	/// Starts a round from the main menu and returns as soon as the snake moves.
	/// </summary>
	protected static void start()
	{
		boot();
		Assert.True(GameScene.click("Play"));
		for (int i = 0; i < 300 && !Gamelogic.isIngameState(); i++) {
			Host.Frame();
		}
	}

	/// <summary>
	/// Starts a round and runs the snake up the start lane's direct control: returns as the head
	/// leaves row 13, when the keys steer it again.
	/// </summary>
	protected static void play()
	{
		start();
		for (int i = 0; i < 4; i++) {
			step();
		}
	}

	protected static GameMode gm { get { return Gamelogic.GM(); } }

	protected static SnakeElem head { get { return Gamelogic.GM().snake[0]; } }

	/// <summary>
	/// Runs frames until the head starts its next step (or the round is no longer running).
	/// </summary>
	protected static void step()
	{
		Vector3 target = head.moveTarget;
		while (head.moveTarget == target && Gamelogic.isIngameState()) {
			Host.Frame();
		}
	}

	/// <summary>
	/// Puts an object in the cell after the one the head is entering.
	/// </summary>
	protected static void placeAhead(Component obj)
	{
		obj.transform.position = head.moveTarget * 2 - head.origiPos;
	}

	/// <summary>
	/// Spawns an object the way GameMode does, in the given cell when it is free.
	/// </summary>
	protected static RoadObject spawnAt(eRoadObjectType type, int row, int col)
	{
		RoadGenerator.Instance.spawnRoadObject(type, new[] { row, col, row, col });
		return RoadGenerator.Instance.ActualRoad.RoadPattern.roadObjects[RoadGenerator.Instance.ActualRoad.RoadPattern.roadObjects.Count - 1];
	}

	protected static void removeFruits()
	{
		foreach (Fruit f in UnityEngine.Object.FindObjectsOfType<Fruit>()) {
			UnityEngine.Object.DestroyImmediate(f.gameObject);
		}
	}

	/// <summary>
	/// From the start, turns right every second step: the snake runs round a 3x3 ring beside its
	/// start cell, for the given number of laps of two steps.
	/// </summary>
	protected static void circle(int laps)
	{
		for (int i = 0; i < laps && Gamelogic.isIngameState(); i++) {
			Input.Press(KeyCode.RightArrow);
			step();
			step();
		}
	}

	/// <summary>
	/// Grows the snake to six pieces and turns right three times: the head crosses its body.
	/// </summary>
	protected static void turnIntoTheBody()
	{
		for (int i = 0; i < 3; i++) {
			Input.Press(KeyCode.RightArrow);
			step();
			if (i == 0) {
				gm.feedTheSnake(1);
				gm.feedTheSnake(1);
			}
		}
		step();
		step();
	}

	/// <summary>
	/// Circles lap by lap until an object passes the test, for at most the given laps.
	/// </summary>
	protected static T circleUntil<T>(System.Func<T, bool> test, int laps) where T : UnityEngine.Object
	{
		T found = null;
		for (int i = 0; i < laps && found == null; i++) {
			circle(1);
			found = find<T>(test);
		}
		return found;
	}

	protected static T find<T>(System.Func<T, bool> test) where T : UnityEngine.Object
	{
		return System.Linq.Enumerable.FirstOrDefault(UnityEngine.Object.FindObjectsOfType<T>(), test);
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefsFile);
	}
}
