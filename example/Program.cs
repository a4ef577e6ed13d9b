// The example host: starts the game and reads commands, one a line, from standard input; prints the
// screen after each. Commands: key <left|right|up|down|esc>, click <label>, wait <seconds>, quit.
using System;
using UnityEngine;

public static class Program
{
	static KeyCode keyCode(string name)
	{
		// Case is ignored. An unknown name throws ArgumentException, which the command loop prints
		// before skipping the command.
		switch (name.ToLowerInvariant()) {
			case "left": return KeyCode.LeftArrow;
			case "right": return KeyCode.RightArrow;
			case "up": return KeyCode.UpArrow;
			case "down": return KeyCode.DownArrow;
			case "esc": return KeyCode.Escape;
		}
		throw new ArgumentException("no key: " + name);
	}

	public static void Main()
	{
		GameScene.load();
		// A tenth of a second of frames runs so the first screen shows the state after startup.
		GameScene.wait(0.1f);
		Console.WriteLine(GameScene.screen());
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
			// Split at the first space only, so a label such as "Play again" stays whole.
			string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) continue;
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			try {
				switch (parts[0].ToLowerInvariant()) {
					case "key": GameScene.press(keyCode(arg)); break;
					case "click":
						if (!GameScene.click(arg)) Console.WriteLine("no button: " + arg);
						break;
					// The invariant culture makes "0.5" parse the same on every locale.
					case "wait": GameScene.wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
					case "quit": Application.Quit(); break;
					// continue skips the echo and the screen print.
					default: Console.WriteLine("commands: key <name>, click <label>, wait <seconds>, quit"); continue;
				}
			} catch (ArgumentException e) {
				Console.WriteLine(e.Message);
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			if (!Host.QuitRequested) Console.WriteLine(GameScene.screen());
		}
		// When input ends without a quit command, the game is quit here.
		if (!Host.QuitRequested) Application.Quit();
	}
}
