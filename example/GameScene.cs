// The host's part of Unity for the example and the tests: loads the scene the way Unity would (scene
// objects created inactive, their fields set, then activated), runs frames, passes keys and button
// clicks, and prints what is on the screen.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class GameScene
{
	/// <summary>
	/// Objects made by create, which load activates together once every field is set. Cameras and
	/// the GameWorld transform are not in this list, so they keep the active state they were made
	/// with.
	/// </summary>
	static readonly List<GameObject> sceneObjects = new List<GameObject>();

	/// <summary>
	/// The object is made inactive before the component is added, so the component's Awake does not
	/// run until load activates it.
	/// </summary>
	static T create<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		sceneObjects.Add(go);
		return go.AddComponent<T>();
	}

	static Camera camera(string name, bool active)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<Camera>();
	}

	public static void load()
	{
		// The list is cleared first so it holds only this load's objects.
		sceneObjects.Clear();
		Game game = create<Game>("Game");
		game.menuCamera = camera("MenuCamera", false);
		game.gamblingCamera = camera("GamblingCamera", false);

		Gamelogic logic = create<Gamelogic>("Gamelogic");
		logic.gameWorld = new GameObject("GameWorld").transform;
		logic.mainCamera = camera("MainCamera", true);
		logic.gameCameras = new Camera[5];
		for (int i = 0; i < logic.gameCameras.Length; i++) {
			logic.gameCameras[i] = camera("GameCamera" + i, false);
		}

		create<Storage>("Storage");
		create<RoadGenerator>("RoadGenerator").mainCamera = logic.mainCamera;
		create<GUI2D>("GUI2D");
		create<SoundManager>("SoundManager");
		create<THPManager>("THPManager");
		create<IAPManager>("IAPManager");
		create<AdManager>("AdManager");
		create<GameServicesManager>("GameServicesManager");

		// Activation runs last, in creation order, so each component wakes with every reference
		// set above already in place.
		foreach (GameObject go in sceneObjects) {
			go.SetActive(true);
		}
	}

	public static void wait(float seconds)
	{
		// Seconds are turned into frames, with at least one frame. For example, with a FrameTime
		// of 0.02, wait(0.1) runs 5 frames and wait(0) still runs 1. The loop stops early once
		// quit is requested.
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Host.FrameTime));
		for (int i = 0; i < frames && !Host.QuitRequested; i++) {
			Host.Frame();
		}
	}

	public static void press(KeyCode key)
	{
		// The key is handed to Input, and the single frame that follows is where Update code sees
		// it.
		Input.Press(key);
		Host.Frame();
	}

	static string label(Button b)
	{
		Text t = b.GetComponentInChildren<Text>();
		return t != null ? t.text : "";
	}

	static bool visible(Behaviour b)
	{
		// Null-safe: a component counts only when it is enabled and its object is active in the
		// hierarchy.
		return b != null && b.enabled && b.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Depth-first, in child order. An inactive object hides its whole subtree. A visible button is
	/// listed as "[label]" and its children are skipped, so the button's own label Text is not
	/// printed twice. Empty texts are left out.
	/// </summary>
	static void walk(Transform t, List<Button> buttons, List<string> lines)
	{
		if (!t.gameObject.activeInHierarchy) {
			return;
		}
		Button b = t.GetComponent<Button>();
		if (visible(b)) {
			buttons.Add(b);
			lines.Add("[" + label(b) + "]");
			return;
		}
		Text txt = t.GetComponent<Text>();
		if (visible(txt) && !string.IsNullOrEmpty(txt.text)) {
			lines.Add(txt.text);
		}
		for (int i = 0; i < t.childCount; i++) {
			walk(t.GetChild(i), buttons, lines);
		}
	}

	public static List<Button> buttons()
	{
		// The same walk that screen uses, so buttons come in the order they are printed; the text
		// lines are thrown away.
		List<Button> list = new List<Button>();
		foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects()) {
			walk(go.transform, list, new List<string>());
		}
		return list;
	}

	/// <summary>
	/// Clicks the visible button with this label (case is ignored) and runs a frame; false when none.
	/// </summary>
	public static bool click(string text)
	{
		// The first match in walk order wins, so when two buttons share a label, the one earlier
		// in the hierarchy is clicked.
		foreach (Button b in buttons()) {
			if (string.Equals(label(b), text, StringComparison.OrdinalIgnoreCase)) {
				b.onClick.Invoke();
				Host.Frame();
				return true;
			}
		}
		return false;
	}

	public static string screen()
	{
		List<string> lines = new List<string>();
		foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects()) {
			walk(go.transform, new List<Button>(), lines);
		}
		StringBuilder sb = new StringBuilder();
		foreach (string l in lines) {
			sb.AppendLine(l);
		}
		// The map is added only ingame and only when the snake has at least one element.
		if (Game.isIngame() && Gamelogic.GM() != null && Gamelogic.GM().snake.Count > 0) {
			sb.Append(map());
		}
		return sb.ToString();
	}

	static char symbol(RoadObject ro)
	{
		// The checks run from specific kinds down to the objectType table, so an Enemy or a frog
		// is tagged before its type is looked at. Anything unmatched that is not fruit prints '#'.
		if (ro is Enemy) return 'E';
		if (ro.isFrog()) return 'f';
		if (ro.isButterFly()) return 'b';
		if (ro.isGate()) return 'G';
		if (ro.isTrap()) return '^';
		if (ro is Switcher) return 'S';
		if (ro.GetComponent<EventTrigger>() != null) return '~';
		switch (ro.objectType) {
			case eRoadObjectType.Coin: return '$';
			case eRoadObjectType.EggInvincible: return 'I';
			case eRoadObjectType.EggTimer: return 'T';
			case eRoadObjectType.EggLife: return 'L';
		}
		return RoadObject.isFruit(ro.objectType) ? '*' : '#';
	}

	static void put(char[,] m, Vector3 p, char c)
	{
		// z gives the row and x the column, both floored: (3.7, 0, 12.2) lands in row 12, column
		// 3. Cells outside 0-19 are dropped.
		int row = Mathf.FloorToInt(p.z), col = Mathf.FloorToInt(p.x);
		if (row >= 0 && row < 20 && col >= 0 && col < 20) {
			m[row, col] = c;
		}
	}

	/// <summary>
	/// Top-down text map of the 20x20 arena, row 19 at the top: what can be hit (objects with an
	/// enabled collider) and the snake.
	/// </summary>
	public static string map()
	{
		char[,] m = new char[20, 20];
		for (int r = 0; r < 20; r++) for (int c = 0; c < 20; c++) m[r, c] = '.';
		foreach (RoadObject ro in UnityEngine.Object.FindObjectsOfType<RoadObject>()) {
			BoxCollider box = ro.GetComponent<BoxCollider>();
			if (box == null || !box.enabled) continue;
			char s = symbol(ro);
			int[] size = RoadObject.getObjectSize(ro.objectType);
			// size[0] rows go toward smaller z and size[1] columns toward larger x. For example,
			// size {2,3} at (5,0,10) fills rows 10 and 9, columns 5 to 7.
			for (int i = 0; i < size[0]; i++) for (int j = 0; j < size[1]; j++) {
				put(m, ro.transform.position + new Vector3(j, 0, -i), s);
			}
		}
		List<SnakeElem> snake = Gamelogic.GM().snake;
		// Drawn from tail to head, so the head 'H' is written last and wins a cell it shares.
		for (int i = snake.Count - 1; i >= 0; i--) {
			if (snake[i] != null) put(m, snake[i].transform.position, i == 0 ? 'H' : 'o');
		}
		StringBuilder sb = new StringBuilder();
		// Row 19 is printed first, so larger z appears at the top.
		for (int r = 19; r >= 0; r--) {
			for (int c = 0; c < 20; c++) sb.Append(m[r, c]);
			sb.AppendLine();
		}
		return sb.ToString();
	}
}
