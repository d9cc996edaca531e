using System;
using System.Collections.Generic;
using Xunit;

// The data the quests rest on: every dialogue of every chain, not only those the job tests play.
public class CoreTests
{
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
	}
}
