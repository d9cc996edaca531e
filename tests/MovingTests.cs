using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J11-J19: walking, leaving a cell, the world map, portals, sailing, the teleporter, the camera,
// the lantern and waiting for day or night.
public class MovingTests
{
	// A saved game past the intro and the tutorial locks, standing in that cell on that tile; more
	// prefs ("key=value") may follow.
	static string Saved(int cell, int node, params string[] prefs)
	{
		return GameRun.Saved(new[] { "first_init_scenario=1", "current_cell=" + cell, "current_node=" + node }.Concat(GameRun.tutorial_done).Concat(prefs).ToArray());
	}

	// The player reads each line to its end, then taps on, n times.
	static string[] Next(int n)
	{
		List<string> commands = new List<string>();
		for (int i = 0; i < n; i++)
			commands.AddRange(new string[] { "wait 3", "show", "press MainGUI.NextMessage" });
		return commands.ToArray();
	}

	static string[] Cmds(params object[] parts)
	{
		return parts.SelectMany(p => p is string[] ? (string[])p : new string[] { (string)p }).ToArray();
	}

	// The map slot's own button (the example's press reaches only the first slot): tapped once the
	// map is up, if the slot's button is enabled.
	static string RunClickingSlot(string data, int slot, params string[] commands)
	{
		bool clicked = false;
		Action click = () =>
		{
			MapGUI map = MainActivity.getInstance().Map_GUI;
			if (!clicked && map.map_window.activeSelf && map.map_slots[slot].location_background.GetComponent<Button>().enabled)
			{
				clicked = true;
				map.map_slots[slot].Click();
			}
		};
		PlayerLoop.onFrame += click;
		try
		{
			return GameRun.Run(data, commands);
		}
		finally
		{
			PlayerLoop.onFrame -= click;
		}
	}

	static ScenarioManager Scenario
	{
		get { return MainActivity.getInstance().scenario_manager; }
	}

	static string Mun(string key)
	{
		return "Dialog_text: " + Language.Get(key, "Mun_dialog");
	}

	// ---------- J11 walk to a tile

	[Fact]
	public void TapOnATileWalksThere()
	{
		string output = GameRun.Run(Saved(56, 35), "wait 2", "tap Tile 20", "wait 5", "quit");

		Assert.Equal("20", GameRun.Pref("current_node"));
		Assert.Equal(GameObject.Find("Tile 20").transform.position, Scenario.character.transform.position);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TooHeavyABagRefusesToWalk()
	{
		string output = GameRun.Run(Saved(56, 35), "wait 2", "press ItemsActivity.addInventoryNumObject STONE 500 false", "tap Tile 20", "wait 5", "show", "quit");

		Assert.Equal("35", GameRun.Pref("current_node"));
		Assert.Contains(Mun("cant_move"), output);
	}

	// At night outside a village the player walks no more than two tiles at a time, unless the
	// lantern is on.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NightStopsALongWalkWithoutTheLantern(bool lantern)
	{
		string output = GameRun.Run(Saved(57, 1), "wait 2", "press ToolsGUI.wait", "wait 2", lantern ? "press MainGUI.toogleLantern" : "wait 0",
			"tap Tile 36", "wait 8", "show", "quit");

		Assert.True(MainActivity.getInstance().b_night_afraid);
		Assert.Equal(lantern, GameRun.Pref("current_node") == "36");
		Assert.Equal(!lantern, output.Contains(Mun("night_afraid")));
	}

	// ---------- J12 leave the cell

	// Each exit leads to the neighbour that way, where the player stands on the opposite exit.
	[Theory]
	[InlineData(58, 57, 3)]
	[InlineData(3, 55, 58)]
	[InlineData(39, 44, 40)]
	[InlineData(40, 68, 39)]
	public void AnExitLeadsToTheNeighbourOnItsMatchingExit(int exit, int cell, int node)
	{
		string output = GameRun.Run(Saved(56, 35), "wait 2", "tap Tile " + exit, "wait 8", "quit");

		Assert.Equal(cell.ToString(), GameRun.Pref("current_cell"));
		Assert.Equal(node.ToString(), GameRun.Pref("current_node"));
		Assert.Equal("1", GameRun.Pref("cell_" + cell + "_discovered"));
		Assert.Equal(GameObject.Find("Tile " + node).transform.position, Scenario.character.transform.position);
		Assert.DoesNotContain("Exception", output);
	}

	// The tutorial, the magic barriers and the missing shovel keep the player in the cell with a
	// word from Mun.
	[Theory]
	[InlineData(56, 36, 58, "not_ready_to_explore", "map_tuto=0")]
	[InlineData(56, 36, 3, "not_ready_to_explore", "stairs_tuto=0")]
	[InlineData(41, 32, 40, "not_pass")]
	[InlineData(58, 36, 3, "craft_shovel", "SAW_LV=1")]
	public void ALockedExitKeepsThePlayerInTheCell(int cell, int node, int exit, string message, params string[] prefs)
	{
		string output = GameRun.Run(Saved(cell, node, prefs), Cmds("wait 2", "tap Tile " + exit, "wait 8", Next(3), "quit"));

		Assert.Equal(cell.ToString(), GameRun.Pref("current_cell"));
		Assert.Equal(exit.ToString(), GameRun.Pref("current_node"));
		Assert.Contains(Mun(message), output);
	}

	// Refused on the exit, the player takes the staff and taps the tile they stand on again.
	[Fact]
	public void TheMagicStaffOpensTheBarrier()
	{
		string output = GameRun.Run(Saved(52, 50), Cmds("wait 2", "tap Tile 58", "wait 4", Next(1), "press MainGUI.selectTool MAGIC_STAFF", "tap Tile 58", "wait 8", Next(2), "quit"));

		Assert.Contains(Mun("not_pass"), output);
		Assert.Contains(Mun("can_pass"), output);
		Assert.Equal("53", GameRun.Pref("current_cell"));
	}

	// ---------- J13 world map

	[Fact]
	public void TheMapShowsTheExploredCellsAndWhereThePlayerIs()
	{
		string data = Saved(56, 35, "map_tuto=0");
		for (int i = 0; i < 14; i++)
			AppPlayerPrefs.recordValue("cell_" + i + "_discovered", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		string output = GameRun.Run(data, "wait 2", "press MainGUI.showMap", "wait 1", "show", "quit");

		MapGUI map = MainActivity.getInstance().Map_GUI;
		Assert.Contains("MapGUI/title: " + Language.Get("map", "General").ToUpper(), output);
		// cells 0-13 and 56: 15 of 144
		Assert.Contains("MapGUI/exploration: " + Language.Get("exploration", "General").ToUpper() + " 10%", output);
		Assert.Contains("MapGUI/tuto/tuto_text: " + Language.Get("map_tuto", "Actions"), output);
		Assert.DoesNotContain("teleport_text", output);
		Assert.Equal("1", GameRun.Pref("map_tuto"));
		Assert.False(map.map_slots[56].fog.activeSelf);
		Assert.True(map.map_slots[57].fog.activeSelf);
		Assert.Equal(map.map_slots[56].transform, map.Mun_position.transform.parent);
		Assert.Equal(MapGUI.Mode.NORMAL, map.map_mode);
		Assert.False(map.map_slots[87].location_background.GetComponent<Button>().enabled);
	}

	[Fact]
	public void TheMapClosesAndShowsItsTutorialOnce()
	{
		string data = Saved(56, 35);
		string output = GameRun.Run(data, "wait 2", "press MainGUI.showMap", "wait 1", "press MapGUI.hide", "wait 1", "show", "press MainGUI.showMap", "wait 1", "show", "quit");

		Assert.DoesNotContain("tuto_text", output);
		Assert.Single(output.Split('\n'), l => l.StartsWith("MapGUI/title"));
	}

	// ---------- J14 portals

	[Fact]
	public void ASphereActivatesThePortalAndTakesThePlayerAway()
	{
		string output = GameRun.Run(Saved(39, 8), Cmds("wait 2", Next(3), "press ItemsActivity.addInventoryNumObject SPHERE 1", "tap Tile 9", Next(4), "wait 8", "quit"));

		Assert.Contains(Mun("portal_enabled"), output);
		Assert.Equal("0", GameRun.Pref("SPHERE_n_inventory"));
		Assert.Equal("1", GameRun.Pref("first_portal_enabled"));
		Assert.Equal("87", GameRun.Pref("current_cell"));
		Assert.Equal("20", GameRun.Pref("current_node"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WithoutASphereThePortalStaysOff()
	{
		string output = GameRun.Run(Saved(39, 8), Cmds("wait 2", Next(3), "tap Tile 9", Next(2), "quit"));

		Assert.Contains(Mun("no_sphere"), output);
		Assert.Equal("0", GameRun.Pref("first_portal_enabled"));
		Assert.Equal("39", GameRun.Pref("current_cell"));
	}

	// The north portal has its own flag and moves on the hunter's quest.
	[Fact]
	public void TheNorthPortalSetsItsOwnFlag()
	{
		string output = GameRun.Run(Saved(11, 36, "first_portal_enabled=1"), Cmds("wait 2", Next(3), "press ItemsActivity.addInventoryNumObject SPHERE 1", "tap Tile 37", "wait 3", "quit"));

		Assert.Equal("1", GameRun.Pref("north_portal_enabled"));
		Assert.Equal("2", GameRun.Pref("current_quest_87_phase"));
		Assert.Equal("0", GameRun.Pref("SPHERE_n_inventory"));
	}

	[Fact]
	public void AnActivePortalOpensTheMapOfPortals()
	{
		RunClickingSlot(Saved(87, 20, "first_portal_enabled=1"), 113, Cmds("wait 2", Next(3), "tap Tile 21", Next(3), "wait 8", "quit"));

		Assert.Equal(MapGUI.Mode.PORTAL, MainActivity.getInstance().Map_GUI.map_mode);
		Assert.Equal("113", GameRun.Pref("current_cell"));
		Assert.Equal("25", GameRun.Pref("current_node"));
	}

	// ---------- J15 sailing

	[Fact]
	public void TheMapOfAHarbourSailsToAnotherHarbour()
	{
		string output = RunClickingSlot(Saved(5, 61), 119, Cmds("wait 2", Next(3), "press MainGUI.showMap", "wait 8", Next(3), "wait 4", "quit"));

		Assert.Equal(MapGUI.Mode.HARVOUR, MainActivity.getInstance().Map_GUI.map_mode);
		Assert.Equal("119", GameRun.Pref("current_cell"));
		Assert.Equal("44", GameRun.Pref("current_node"));
		Assert.True(Scenario.character.character_GO.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	// Away from the sea, the harbours on the map cannot be picked.
	[Fact]
	public void HarboursCannotBePickedInland()
	{
		RunClickingSlot(Saved(56, 35), 119, Cmds("wait 2", "press MainGUI.showMap", "wait 4", "quit"));

		Assert.Equal(MapGUI.Mode.NORMAL, MainActivity.getInstance().Map_GUI.map_mode);
		Assert.Equal("56", GameRun.Pref("current_cell"));
	}

	// ---------- J16 teleporter

	[Fact]
	public void TheTeleporterTakesThePlayerBackToTheSpaceship()
	{
		string output = GameRun.Run(Saved(57, 3), Cmds("wait 2", Next(3), "press MainGUI.ShowConfirmation", "show", "press MainGUI.ConfirmTeleport", Next(3), "wait 6", "quit"));

		Assert.Contains("MainGUI/confirmation_panel/confirmation_text: " + Language.Get("confirmation", "General"), output);
		Assert.Contains(Mun("teleport"), output);
		Assert.False(MainActivity.getInstance().Main_GUI.confirmation_panel.activeSelf);
		Assert.Equal("56", GameRun.Pref("current_cell"));
		Assert.Equal("36", GameRun.Pref("current_node"));
	}

	[Fact]
	public void SayingNoToTheTeleporterStaysHere()
	{
		string output = GameRun.Run(Saved(57, 3), "wait 2", "press MainGUI.ShowConfirmation", "press MainGUI.HideConfirmation", "wait 6", "show", "quit");

		Assert.DoesNotContain("confirmation_text", output);

		Assert.False(MainActivity.getInstance().Main_GUI.confirmation_panel.activeSelf);
		Assert.Equal("57", GameRun.Pref("current_cell"));
	}

	// ---------- J17 camera

	// The camera zooms in for the shovel's edit mode and back out after.
	[Fact]
	public void TheCameraZoomsForEditing()
	{
		string data = Saved(56, 35, "SHOVEL_LV=1");
		GameRun.Run(data, "wait 2", "press MainGUI.selectTool SHOVEL", "press MainGUI.selectHability 1", "wait 2", "quit");
		Camera camera = Visor3DActivity.getInstance().main_camera;
		Assert.Equal(20f, camera.fieldOfView, 1);

		GameRun.Run(data, "wait 2", "press MainGUI.selectTool SHOVEL", "press MainGUI.selectHability 1", "wait 2", "press MainGUI.selectHability 1", "wait 2", "quit");
		Assert.Equal(40f, Visor3DActivity.getInstance().main_camera.fieldOfView, 1);
	}

	// A finger dragged sideways turns the camera around the character that way. Its release is no
	// tap: with too heavy a bag a tap, even on nothing, has Mun refuse to walk.
	[Theory]
	[InlineData(20f)]
	[InlineData(-20f)]
	public void ADragTurnsTheCamera(float dx)
	{
		string output = GameRun.Run(Saved(56, 35), "wait 2", "press ItemsActivity.addInventoryNumObject STONE 500 false", "drag " + dx + " 1", "wait 1", "show", "quit");

		float y = GameObject.Find("/CameraPivot").transform.localEulerAngles.y;
		float turn = y > 180f ? y - 360f : y;
		Assert.Equal(Math.Sign(dx), Math.Sign(turn));
		Assert.InRange(Math.Abs(turn), 10f, 30f);
		Assert.DoesNotContain(Mun("cant_move"), output);
		Assert.DoesNotContain("Exception", output);
	}

	// Spreading two fingers zooms in (a narrower view), closing them zooms out, within 20-50 degrees.
	[Theory]
	[InlineData(100f, 20f, 40f)]
	[InlineData(-100f, 40f, 50f)]
	[InlineData(1000f, 20f, 20f)]
	[InlineData(-1000f, 50f, 50f)]
	public void APinchZoomsWithinItsBounds(float d, float min, float max)
	{
		GameRun.Run(Saved(56, 35), "wait 2", "pinch " + d + " 1", "wait 1", "quit");

		float fov = Visor3DActivity.getInstance().main_camera.fieldOfView;
		Assert.InRange(fov, min - 0.01f, max + 0.01f);
		Assert.NotEqual(40f, fov, 1);
	}

	// ---------- J18 lantern

	[Fact]
	public void TheLanternDrainsTheBattery()
	{
		GameRun.Run(Saved(56, 35), "wait 2", "press MainGUI.toogleLantern", "wait 70", "quit");

		Assert.True(Scenario.character.lantern.activeSelf);
		Assert.Equal("90", GameRun.Pref("battery_level"));

		GameRun.Run(Saved(56, 35), "wait 2", "press MainGUI.toogleLantern", "wait 7", "press MainGUI.toogleLantern", "wait 70", "quit");
		Assert.False(Scenario.character.lantern.activeSelf);
		Assert.Equal("99", GameRun.Pref("battery_level"));
	}

	[Fact]
	public void AnEmptyBatteryTurnsTheLanternOff()
	{
		string output = GameRun.Run(Saved(56, 35), Cmds("wait 2", "press AppPlayerPrefs.recordValue battery_level 1 INT", "press MainGUI.toogleLantern", "wait 14", Next(1), "quit"));

		Assert.False(MainActivity.getInstance().Main_GUI.b_lantern);
		Assert.False(Scenario.character.lantern.activeSelf);
		Assert.Equal("0", GameRun.Pref("battery_level"));
		Assert.Contains(Mun("battery_off"), output);
	}

	// The pantry at the spaceship charges the battery.
	[Fact]
	public void ThePantryRecharges()
	{
		GameRun.Run(Saved(56, 35), "wait 2", "press AppPlayerPrefs.recordValue battery_level 30 INT", "press PantryGUI.show", "wait 1", "quit");
		Assert.Equal("100", GameRun.Pref("battery_level"));
	}

	// ---------- J19 wait for day or night

	[Fact]
	public void WaitingSwitchesBetweenDayAndNight()
	{
		string output = GameRun.Run(Saved(56, 35), "wait 2", "press StatusGUI.show", "show", "press StatusGUI.wait", "wait 2", "press StatusGUI.show", "show", "press StatusGUI.wait", "wait 2", "quit");

		string[] waits = output.Split('\n').Where(l => l.StartsWith("StatusGUI/wait_text")).ToArray();
		Assert.Equal(new string[] { "StatusGUI/wait_text: " + Language.Get("wait_for_night", "General"), "StatusGUI/wait_text: " + Language.Get("wait_for_day", "General") }, waits);
		DayNightCycleManager climate = MainActivity.getInstance().climate;
		Assert.True(climate.b_day);
		Assert.True(climate.sun_GO.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}
}
