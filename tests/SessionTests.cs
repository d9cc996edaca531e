using System.IO;
using UnityEngine;
using Xunit;

public class SessionTests
{
	[Fact]
	public void FirstRunSetsUpTheWorldAndTypesTheIntro()
	{
		string data = GameRun.NewDataFolder();
		string output = GameRun.Run(data, "wait 8", "show", "quit");

		Assert.Equal("1", GameRun.Pref("first_init"));
		Assert.Equal("100", GameRun.Pref("HUNGRY"));
		Assert.Equal("5", GameRun.Pref("SNACK_n_pantry"));
		Assert.Equal("56", GameRun.Pref("current_cell"));
		Assert.Equal("35", GameRun.Pref("current_node"));
		Assert.Equal(144, Directory.GetFiles(data, "Cell*.xml").Length);
		Assert.Contains("Dialog_text: " + Language.Get("endquest0_0_1", "Quest"), output);
		Assert.NotEqual("0", GameRun.Pref("last_ini_time"));
		Assert.DoesNotContain("Exception", output);
	}
}
