using System;
using System.IO;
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
