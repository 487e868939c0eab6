// The start: does the engine host's part. It builds the scenes, runs the frames and reads touches as typed
// commands, one a line, until the end of input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Start();
		string line;
		// Reads until ReadLine returns null at the end of input.
		while ((line = Console.ReadLine()) != null)
			Run(line);
	}

	public static void Start()
	{
		// The scene names are registered before LoadLevel asks for "menu".
		Scenes.Register();
		Application.LoadLevel("menu");
		Player.Frame();
	}

	public static void Run(string line)
	{
		// Blank lines are dropped without an echo.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		Console.WriteLine("> " + line);
		// A bad number throws FormatException, and a missing word throws IndexOutOfRangeException.
		// Both are reported and reading goes on; other exceptions escape.
		try
		{
			Execute(words);
		}
		catch (FormatException)
		{
			Console.WriteLine("numbers expected: " + line);
		}
		catch (IndexOutOfRangeException)
		{
			Console.WriteLine("missing arguments: " + line);
		}
	}

	static void Execute(string[] words)
	{
		switch (words[0])
		{
			case "tap":
				Tap(string.Join(" ", words.Skip(1)));
				break;
			case "drag":
				// Up to four numbers: start x and y, then end x and y. With fewer, indexing v
				// throws and the line counts as missing arguments.
				float[] v = words.Skip(1).Take(4).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
				Drag(new Vector3(v[0], v[1]), new Vector3(v[2], v[3]));
				break;
			case "wait":
				// Seconds become frames at 60 a second, rounded: "wait 1.5" runs 90 frames, and
				// "wait 0" runs none.
				for (int frame = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60); frame > 0; frame--)
					Player.Frame();
				break;
			case "show":
				foreach (GameObject root in Player.Roots)
					Show(root, "");
				break;
			case "remote":
				PluginManager.SetRemoteParameter(words[1], words[2]);
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	// A name, or name/child/...: the first part is an active object anywhere, the rest its descendants.
	static void Tap(string path)
	{
		int slash = path.IndexOf('/');
		// For "GUI/pauseMenu/resumeBS", GUI is found by name, then pauseMenu/resumeBS is looked up
		// beneath it.
		GameObject found = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
		if (found != null && slash >= 0)
		{
			Transform child = found.transform.Find(path.Substring(slash + 1));
			found = child == null ? null : child.gameObject;
		}
		if (found == null || !found.activeInHierarchy)
			Console.WriteLine("no active object " + path);
		else if (!Player.Touch(found))
			Console.WriteLine(path + " takes no touches");
		Player.Frame();
	}

	static void Drag(Vector3 from, Vector3 to)
	{
		Camera camera = Camera.main;
		// Each of press, move and release is followed by its own frame, so the scripts see them
		// one frame apart.
		Player.Press(camera.WorldToScreenPoint(from));
		Player.Frame();
		Player.Move(camera.WorldToScreenPoint(to));
		Player.Frame();
		Player.Release();
		Player.Frame();
	}

	static void Show(GameObject go, string indent)
	{
		// An inactive object is skipped together with all its children.
		if (!go.activeInHierarchy)
			return;
		exSpriteFont font = go.GetComponent<exSpriteFont>();
		// Newlines in the text become spaces, keeping each object on one line.
		string text = font == null || font.text == "" ? "" : " \"" + font.text.Replace("\n", " ") + "\"";
		if (font != null && font.botColor.g == 0 && font.botColor.b == 0)
			text += " in red";
		Console.WriteLine(indent + go.name + " " + go.transform.position + text);
		for (int i = 0; i < go.transform.childCount; i++)
			Show(go.transform.GetChild(i).gameObject, indent + "  ");
	}
}
