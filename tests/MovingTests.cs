using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// J11-J19: walking, leaving a cell, the world map, portals, sailing, the teleporter, the camera,
// the lantern and waiting for day or night.
public class MovingTests
{
	static ScenarioManager Scenario
	{
		get { return MainActivity.getInstance().scenario_manager; }
	}

	// ---------- J11 walk to a tile

	[Fact]
	public void TapOnATileWalksThere()
	{
		string output = Run(At(56, 35), "wait 2", "tap Tile 20", "wait 5", "quit");

		Assert.Equal("20", Pref("current_node"));
		Assert.Equal(GameObject.Find("Tile 20").transform.position, Scenario.character.transform.position);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TooHeavyABagRefusesToWalk()
	{
		string output = Run(At(56, 35), "wait 2", "press ItemsActivity.addInventoryNumObject STONE 500 false", "tap Tile 20", "wait 5", "show", "quit");

		Assert.Equal("35", Pref("current_node"));
		Assert.Contains(Said("cant_move"), output);
	}

	// At night outside a village the player walks no more than two tiles at a time, unless the
	// lantern is on.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NightStopsALongWalkWithoutTheLantern(bool lantern)
	{
		string output = Run(At(57, 1), "wait 2", "press ToolsGUI.wait", "wait 2", lantern ? "press MainGUI.toogleLantern" : "wait 0",
			"tap Tile 36", "wait 8", "show", "quit");

		Assert.True(MainActivity.getInstance().b_night_afraid);
		Assert.Equal(lantern, Pref("current_node") == "36");
		Assert.Equal(!lantern, output.Contains(Said("night_afraid")));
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
		string output = Run(At(56, 35), "wait 2", "tap Tile " + exit, "wait 8", "quit");

		Assert.Equal(cell.ToString(), Pref("current_cell"));
		Assert.Equal(node.ToString(), Pref("current_node"));
		Assert.Equal("1", Pref("cell_" + cell + "_discovered"));
		Assert.Equal(GameObject.Find("Tile " + node).transform.position, Scenario.character.transform.position);
		Assert.DoesNotContain("Exception", output);
	}

	// The magic barriers and the missing shovel keep the player in the cell with a word from Mun.
	[Theory]
	[InlineData(41, 32, 40, "not_pass")]
	[InlineData(58, 36, 3, "craft_shovel", "SAW_LV=1")]
	public void ALockedExitKeepsThePlayerInTheCell(int cell, int node, int exit, string message, params string[] prefs)
	{
		string output = Run(At(cell, node, prefs), Cmds("wait 2", "tap Tile " + exit, "wait 8", Read(3), "quit"));

		Assert.Equal(cell.ToString(), Pref("current_cell"));
		Assert.Equal(exit.ToString(), Pref("current_node"));
		Assert.Contains(Said(message), output);
	}

	// Refused on the exit, the player takes the staff from the tool picker and taps the tile they stand on again.
	[Fact]
	public void TheMagicStaffOpensTheBarrier()
	{
		string output = Run(At(52, 50, "MAGIC_STAFF_LV=1"), Cmds("wait 2", "tap Tile 58", "wait 4", Read(1), "press ToolsGUI.show", "press ToolsGUI.selectTool 9 @Magic staff", "tap Tile 58", "wait 8", Read(2), "quit"));

		Assert.Contains(Said("not_pass"), output);
		Assert.Contains(Said("can_pass"), output);
		Assert.Equal("53", Pref("current_cell"));
	}

	// ---------- J13 world map

	[Fact]
	public void TheMapShowsTheExploredCellsAndWhereThePlayerIs()
	{
		string data = At(56, 35, "map_tuto=0");
		for (int i = 0; i < 14; i++)
			AppPlayerPrefs.recordValue("cell_" + i + "_discovered", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		string output = Run(data, "wait 2", "press MainGUI.showMap", "wait 1", "show", "quit");

		MapGUI map = MainActivity.getInstance().Map_GUI;
		Assert.Contains("MapGUI/title: " + Language.Get("map", "General").ToUpper(), output);
		// cells 0-13 and 56: 15 of 144
		Assert.Contains("MapGUI/exploration: " + Language.Get("exploration", "General").ToUpper() + " 10%", output);
		Assert.Contains("MapGUI/tuto/tuto_text: " + Language.Get("map_tuto", "Actions"), output);
		Assert.DoesNotContain("teleport_text", output);
		Assert.Equal("1", Pref("map_tuto"));
		Assert.False(map.map_slots[56].fog.activeSelf);
		Assert.True(map.map_slots[57].fog.activeSelf);
		Assert.Equal(map.map_slots[56].transform, map.Mun_position.transform.parent);
		Assert.Equal(MapGUI.Mode.NORMAL, map.map_mode);
		Assert.False(map.map_slots[87].location_background.GetComponent<Button>().enabled);
	}

	[Fact]
	public void TheMapClosesAndShowsItsTutorialOnce()
	{
		string data = At(56, 35, "map_tuto=0");
		string output = Run(data, "wait 2", "press MainGUI.showMap", "wait 1", "show", "press MapGUI.hide", "wait 1", "show", "press MainGUI.showMap", "wait 1", "show", "quit");

		Assert.Single(output.Split('\n'), l => l.StartsWith("MapGUI/tuto/tuto_text"));
		Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("MapGUI/title")));   // none while closed
	}

	// ---------- J14 portals

	[Fact]
	public void ASphereActivatesThePortalAndTakesThePlayerAway()
	{
		string output = Run(At(39, 8), Cmds("wait 2", Read(3), "press ItemsActivity.addInventoryNumObject SPHERE 1", "tap Tile 9", Read(4), "wait 8", "quit"));

		Assert.Contains(Said("portal_enabled"), output);
		Assert.Equal("0", Pref("SPHERE_n_inventory"));
		Assert.Equal("1", Pref("first_portal_enabled"));
		Assert.Equal("87", Pref("current_cell"));
		Assert.Equal("20", Pref("current_node"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WithoutASphereThePortalStaysOff()
	{
		string output = Run(At(39, 8), Cmds("wait 2", Read(3), "tap Tile 9", Read(2), "quit"));

		Assert.Contains(Said("no_sphere"), output);
		Assert.Equal("0", Pref("first_portal_enabled"));
		Assert.Equal("39", Pref("current_cell"));
	}

	// The north portal has its own flag and moves on the hunter's quest.
	[Fact]
	public void TheNorthPortalSetsItsOwnFlag()
	{
		string output = Run(At(11, 36, "first_portal_enabled=1"), Cmds("wait 2", Read(3), "press ItemsActivity.addInventoryNumObject SPHERE 1", "tap Tile 37", "wait 3", "quit"));

		Assert.Equal("1", Pref("north_portal_enabled"));
		Assert.Equal("2", Pref("current_quest_87_phase"));
		Assert.Equal("0", Pref("SPHERE_n_inventory"));
	}

	[Fact]
	public void AnActivePortalOpensTheMapOfPortals()
	{
		Run(At(87, 20, "first_portal_enabled=1"), Cmds("wait 2", Read(3), "tap Tile 21", Read(3), "wait 2", "press MapSlotController.Click @map_slot_ref(Clone)#113", "wait 8", "quit"));

		Assert.Equal(MapGUI.Mode.PORTAL, MainActivity.getInstance().Map_GUI.map_mode);
		Assert.Equal("113", Pref("current_cell"));
		Assert.Equal("25", Pref("current_node"));
	}

	// ---------- J15 sailing

	[Fact]
	public void TheMapOfAHarbourSailsToAnotherHarbour()
	{
		string output = Run(At(5, 61), Cmds("wait 2", Read(3), "press MainGUI.showMap", "wait 8", "press MapSlotController.Click @map_slot_ref(Clone)#119", Read(3), "wait 4", "quit"));

		Assert.Equal(MapGUI.Mode.HARVOUR, MainActivity.getInstance().Map_GUI.map_mode);
		Assert.Equal("119", Pref("current_cell"));
		Assert.Equal("44", Pref("current_node"));
		Assert.True(Scenario.character.character_GO.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	// Away from the sea, the harbours on the map cannot be picked.
	[Fact]
	public void HarboursCannotBePickedInland()
	{
		string output = Run(At(56, 35), "wait 2", "press MainGUI.showMap", "wait 4", "press MapSlotController.Click @map_slot_ref(Clone)#119", "wait 4", "quit");

		Assert.Contains("Error: the button of MapSlotController is off", output);
		Assert.Equal(MapGUI.Mode.NORMAL, MainActivity.getInstance().Map_GUI.map_mode);
		Assert.Equal("56", Pref("current_cell"));
	}

	// ---------- J16 teleporter

	// The tool picker holds the teleporter's button while the bag holds a teleporter; it asks first.
	[Fact]
	public void TheTeleporterTakesThePlayerBackToTheSpaceship()
	{
		string output = Run(At(57, 3, "TELEPORTER_n_inventory=1"), Cmds("wait 2", Read(3), "press ToolsGUI.show", "show", "press ToolsGUI.teleport @Teleporter", "show",
			"press MainGUI.ConfirmTeleport", Read(3), "wait 6", "quit"));

		Assert.Contains("tool_icon/teleporter_btn/teleporter_text: " + Language.Get("teleporter", "Items"), output);
		Assert.Contains("MainGUI/confirmation_panel/confirmation_text: " + Language.Get("confirmation", "General"), output);
		Assert.Contains(Said("teleport"), output);
		Assert.False(MainActivity.getInstance().Main_GUI.confirmation_panel.activeSelf);
		Assert.Equal("56", Pref("current_cell"));
		Assert.Equal("36", Pref("current_node"));
	}

	[Fact]
	public void SayingNoToTheTeleporterStaysHere()
	{
		string output = Run(At(57, 3, "TELEPORTER_n_inventory=1"), "wait 2", "press ToolsGUI.show", "press ToolsGUI.teleport @Teleporter", "press MainGUI.HideConfirmation", "wait 6", "show", "quit");

		Assert.DoesNotContain("confirmation_text", output);
		Assert.False(MainActivity.getInstance().Main_GUI.confirmation_panel.activeSelf);
		Assert.Equal("57", Pref("current_cell"));
	}

	[Fact]
	public void WithoutATeleporterThePickerHasNoTeleporterButton()
	{
		string output = Run(At(57, 3), "wait 2", "press ToolsGUI.show", "show", "press ToolsGUI.teleport @Teleporter", "wait 1", "show", "quit");

		Assert.DoesNotContain("teleporter_text", output);
		Assert.Contains("Error: no shown ToolsGUI at Teleporter", output);
		Assert.DoesNotContain("confirmation_text", output);
	}

	// ---------- J17 camera

	// The camera zooms in for the shovel's edit mode and back out after.
	[Fact]
	public void TheCameraZoomsForEditing()
	{
		string data = At(56, 35, "SHOVEL_LV=1");
		Run(data, "wait 2", "press ToolsGUI.show", "press ToolsGUI.selectTool 1 @Shovel", "press MainGUI.selectHability 1", "wait 2", "quit");
		Camera camera = Visor3DActivity.getInstance().main_camera;
		Assert.Equal(20f, camera.fieldOfView, 1);

		Run(data, "wait 2", "press ToolsGUI.show", "press ToolsGUI.selectTool 1 @Shovel", "press MainGUI.selectHability 1", "wait 2", "press MainGUI.selectHability 1", "wait 2", "quit");
		Assert.Equal(40f, Visor3DActivity.getInstance().main_camera.fieldOfView, 1);
	}

	// A finger dragged sideways turns the camera around the character that way. Its release is no
	// tap, nor is a pinch right after it: with too heavy a bag a tap, even on nothing, has Mun refuse to walk.
	[Theory]
	[InlineData(20f)]
	[InlineData(-20f)]
	public void ADragTurnsTheCamera(float dx)
	{
		string output = Run(At(56, 35), "wait 2", "press ItemsActivity.addInventoryNumObject STONE 500 false", "drag " + dx + " 1", "pinch 100 1", "wait 1", "show", "quit");

		float y = GameObject.Find("/CameraPivot").transform.localEulerAngles.y;
		float turn = y > 180f ? y - 360f : y;
		Assert.Equal(Math.Sign(dx), Math.Sign(turn));
		Assert.InRange(Math.Abs(turn), 10f, 30f);
		Assert.DoesNotContain(Said("cant_move"), output);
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
		Run(At(56, 35), "wait 2", "pinch " + d + " 1", "wait 1", "quit");

		float fov = Visor3DActivity.getInstance().main_camera.fieldOfView;
		Assert.InRange(fov, min - 0.01f, max + 0.01f);
		Assert.NotEqual(40f, fov, 1);
	}

	// ---------- J18 lantern

	[Fact]
	public void TheLanternDrainsTheBattery()
	{
		Run(At(56, 35), "wait 2", "press MainGUI.toogleLantern", "wait 70", "quit");

		Assert.True(Scenario.character.lantern.activeSelf);
		Assert.Equal("90", Pref("battery_level"));

		Run(At(56, 35), "wait 2", "press MainGUI.toogleLantern", "wait 7", "press MainGUI.toogleLantern", "wait 70", "quit");
		Assert.False(Scenario.character.lantern.activeSelf);
		Assert.Equal("99", Pref("battery_level"));
	}

	[Fact]
	public void AnEmptyBatteryTurnsTheLanternOff()
	{
		string output = Run(At(56, 35), Cmds("wait 2", "press AppPlayerPrefs.recordValue battery_level 1 INT", "press MainGUI.toogleLantern", "wait 14", Read(1), "quit"));

		Assert.False(MainActivity.getInstance().Main_GUI.b_lantern);
		Assert.False(Scenario.character.lantern.activeSelf);
		Assert.Equal("0", Pref("battery_level"));
		Assert.Contains(Said("battery_off"), output);
	}

	// The pantry at the spaceship charges the battery.
	[Fact]
	public void ThePantryRecharges()
	{
		Run(At(56, 35), "wait 2", "press AppPlayerPrefs.recordValue battery_level 30 INT", "press PantryGUI.show", "wait 1", "quit");
		Assert.Equal("100", Pref("battery_level"));
	}

	// ---------- J19 wait for day or night

	[Fact]
	public void WaitingSwitchesBetweenDayAndNight()
	{
		string output = Run(At(56, 35), "wait 2", "press StatusGUI.show", "show", "press StatusGUI.wait", "wait 2", "press StatusGUI.show", "show", "press StatusGUI.wait", "wait 2", "quit");

		string[] waits = output.Split('\n').Where(l => l.StartsWith("StatusGUI/wait_text")).ToArray();
		Assert.Equal(new string[] { "StatusGUI/wait_text: " + Language.Get("wait_for_night", "General"), "StatusGUI/wait_text: " + Language.Get("wait_for_day", "General") }, waits);
		DayNightCycleManager climate = MainActivity.getInstance().climate;
		Assert.True(climate.b_day);
		Assert.True(climate.sun_GO.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}
}
