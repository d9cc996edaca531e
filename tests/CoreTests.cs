using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The core classes' rules, each through the game's own code.
public class CoreTests
{
	[Fact]
	public void PrefsNeverWrittenReadAsZeroOrEmpty()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", GameRun.NewDataFolder());

		Assert.Equal("0", AppPlayerPrefs.getValue("never_written", AppPlayerPrefs.PARAM_TYPE.INT));
		Assert.Equal("", AppPlayerPrefs.getValue("never_written", AppPlayerPrefs.PARAM_TYPE.STRING));
		AppPlayerPrefs.recordValue("written", "-1", AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("written_s", "56-0|87-9", AppPlayerPrefs.PARAM_TYPE.STRING);
		Assert.Equal("-1", AppPlayerPrefs.getValue("written", AppPlayerPrefs.PARAM_TYPE.INT));
		Assert.Equal("56-0|87-9", AppPlayerPrefs.getValue("written_s", AppPlayerPrefs.PARAM_TYPE.STRING));
	}

	[Fact]
	public void CellWrittenIsReadBack()
	{
		string data = GameRun.NewDataFolder();
		GameRun.Run(data, "wait 1");
		DataActivity store = DataActivity.getInstance();

		Cell cell = store.LoadCell(57);
		Assert.Equal(23, cell.structure[19]);   // the tutorial chest from the initial world
		cell.structure[19] = -1;
		cell.h[0] = 4;
		cell.harvest_time[5] = 42;
		cell.last_time_visited = 1234567890123L;
		store.SaveCell(cell);

		Cell back = store.LoadCell(57);
		Assert.Equal(-1, back.structure[19]);
		Assert.Equal(4, back.h[0]);
		Assert.Equal(42, back.harvest_time[5]);
		Assert.Equal(1234567890123L, back.last_time_visited);
		Assert.Equal(cell.outputs, back.outputs);
		Assert.True(new FileInfo(Path.Combine(data, "Cell57.xml")).Length > 8800);   // ScenarioManager takes smaller files as unfinished

		File.Delete(Path.Combine(data, "Cell57.xml"));
		Assert.Equal(new int[] { -1, -1, -1, -1 }, store.LoadCell(57).outputs);   // missing: a blank cell, so the caller copies it again
	}

	// QuestActivity reads "quest<cell>_<quest>_<n>" (opening) and "endquest..." (closing) from n = 1
	// until a text contains '#', each line with a "_c" key "character-emotion" (MainGUI's portraits).
	[Fact]
	public void EveryQuestDialogueEndsAndNamesItsSpeakers()
	{
		GameRun.Run(GameRun.NewDataFolder(), "wait 1");
		MainGUI gui = MainActivity.getInstance().Main_GUI;   // the portraits the lines index
		List<string> faults = new List<string>();

		foreach (KeyValuePair<int, List<Quest>> chain in QuestActivity.getInstance().quests)
			for (int id_quest = 0; id_quest < chain.Value.Count; id_quest++)
				foreach (string prefix in new string[] { "quest", "endquest" })
				{
					string key = prefix + chain.Key + "_" + id_quest + "_";
					int id_msg = 1;
					for (; id_msg <= 50 && !Language.Get(key + id_msg, "Quest").Contains("#"); id_msg++)
					{
						string[] speaker = Language.Get(key + id_msg + "_c", "Quest").Split('-');
						int character, emotion;
						if (speaker.Length < 2 || !int.TryParse(speaker[0], out character) || !int.TryParse(speaker[1], out emotion)
							|| emotion < 0 || emotion >= gui.MUN_sprites.Length || character < 0 || character > gui.ANK_sprites.Length)
							faults.Add(key + id_msg + "_c");
					}
					if (id_msg > 50)
						faults.Add(key + " has no '#' line");
				}

		Assert.Empty(faults);
		Assert.True(QuestActivity.getInstance().quests.ContainsKey(0) && QuestActivity.getInstance().quests[56].Count > 2);   // ForceEndQuest(0,0), (0,1), (56,2)
	}
}
