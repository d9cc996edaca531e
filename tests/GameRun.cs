using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics and one scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on a data folder, with the example's commands, and returns
/// what it printed. The scene stays as the run left it, for the test to read.
/// </summary>
public static class GameRun
{
	// A test that does not seed Random itself starts from this seed, whatever ran before it.
	static GameRun()
	{
		UnityEngine.Random.InitState(0);
	}

	public static string NewDataFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// The saved values of a player past the intro and the first tutorial.
	public static readonly string[] tutorial_done = { "intro_end=1", "pantry_tuto=1", "map_tuto=1", "direction_tuto=1", "chest_tuto=1", "stairs_tuto=1" };

	// A new data folder holding these saved values ("key=value"; a value "s:..." is a STRING), GAME_DATA_DIR set to it.
	public static string Saved(params string[] prefs)
	{
		return Write(NewDataFolder(), prefs);
	}

	// Writes these saved values (as Saved) into the data folder, GAME_DATA_DIR set to it.
	public static string Write(string data, params string[] prefs)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		foreach (string pref in prefs)
		{
			string key = pref.Split('=')[0], value = pref.Substring(key.Length + 1);
			if (value.StartsWith("s:"))
				AppPlayerPrefs.recordValue(key, value.Substring(2), AppPlayerPrefs.PARAM_TYPE.STRING);
			else
				AppPlayerPrefs.recordValue(key, value, AppPlayerPrefs.PARAM_TYPE.INT);
		}
		return data;
	}

	// A saved game past the intro and the tutorial locks, standing on that tile of that cell, with these saved values
	// too. Random is seeded with the cell, so that the cell's monsters and pickables are the same at every run.
	public static string At(int cell, int node, params string[] prefs)
	{
		UnityEngine.Random.InitState(cell);
		return Saved(new[] { "first_init_scenario=1", "current_cell=" + cell, "current_node=" + node }.Concat(tutorial_done).Concat(prefs).ToArray());
	}

	// A game after its first run (the world and the first-run goods), with these saved values written on top.
	public static string Played(params string[] prefs)
	{
		string data = NewDataFolder();
		Run(data, "quit");
		return Write(data, prefs);
	}

	// The commands of each part in turn: a command, or an array of them.
	public static string[] Cmds(params object[] parts)
	{
		return parts.SelectMany(p => p is string[] ? (string[])p : new string[] { (string)p }).ToArray();
	}

	// The player reads n dialogue lines (typed at a letter a frame) to their end, one tap on the box after each.
	public static string[] Read(int lines)
	{
		return Enumerable.Repeat(new[] { "wait 4.5", "show", "press MainGUI.NextMessage" }, lines).SelectMany(c => c).Concat(new[] { "wait 1" }).ToArray();
	}

	// A dialogue line as `show` prints it.
	public static string Said(string key, string sheet = "Mun_dialog")
	{
		return "Dialog_text: " + Language.Get(key, sheet);
	}

	public static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}

	public static T Screen<T>(string name) where T : Component
	{
		return GameObject.Find("/Canvas/" + name).GetComponent<T>();
	}

	public static string Run(string data, params string[] commands)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		string file = Path.GetTempFileName();
		File.WriteAllLines(file, commands);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Assert.Equal(0, Program.Main(new string[] { file }));
		}
		finally
		{
			Console.SetOut(console);
			File.Delete(file);
			UnityEngine.Random.InitState(0);
		}
		return output.ToString();
	}

	public static string Pref(string key)
	{
		return AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT);
	}
}
