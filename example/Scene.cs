// The start, part 1: builds the scene Unity would load before the first frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scene
{
	// (object path, what it holds). A path or a token may hold {a,b}, {0-9} or {Enum.Type}: the row (or the
	// token) is repeated per value, and the same braces stand for the same value. Tokens: a component type;
	// field[n] (an array of n, filled below); field=value (a literal, x,y,z for a Vector3, a sprite's name, or /path: an object;
	// braces left in a value make an array); clips=Name,Name* (Animation clips of 1 s; * loops); active=false (starts off);
	// localPosition=x,y,z.
	// Objects under /Prefabs are the assets the code instantiates (never active); /Templates' children start off.
	static readonly string[,] table = {
		{ "/Templates/{Transporter,ORB,Volcano,Feather,RocksHit,LeavesHit,GroundHit,Death_explosion,Boss_explosion}", "" },
		{ "/Templates/Radar", "RadarController" },
		{ "/Templates/{Mine,ANK_camp,Spaceship_fragment,Altar,ANK_runes}", "LocationController BoxCollider" },
		// the places whose entry tile the code leaves to the template: tile 36, free ground in every cell (World.txt)
		{ "/Templates/{Spaceship,Windmill1,Windmill2,Windmill3,ANK_village,ANK_camp_hunter,ANK_camp_miner,ANK_village_farmer,ANK_temple,ANK_temple2,ANK_temple3,ANK_fishers,ANK_fishers2,ANK_fishers3,ANK_fishers4}", "LocationController BoxCollider enter_block_id=36" },
		{ "/Templates/ANK_village", "KobaController" },
		{ "/Templates/EnemyStatus", "EnemyStatusController" },
		{ "/Templates/Enemy_drop", "PickableData BoxCollider isTrigger=true" },
		// the world's pickables (ScenarioManager spawns them; PickableData reads key, quantity and b_herb): the mushroom, herb and
		// flower of each prefab (mushroom_prefabs: green, blue, yellow, dark forest; plant_prefabs: blue forest and
		// desert, yellow, green, snow and dark forest); herbs need the sickle. Each is small: only a step onto its own tile touches it.
		{ "/Templates/Feather", "PickableData BoxCollider isTrigger=true size=0.5,0.5,0.5 key=FEATHER quantity=1" },
		{ "/Prefabs/frog", "PickableData BoxCollider isTrigger=true size=0.5,0.5,0.5 key=FROG quantity=1" },
		{ "/Prefabs/Mushroom_{RED,BLUE,YELLOW,BROWN}", "PickableData BoxCollider isTrigger=true size=0.5,0.5,0.5 key=MUSHROOM_{RED,BLUE,YELLOW,BROWN} quantity=1" },
		{ "/Prefabs/Herb_{THORNS,SALVIA,FERN,LINEN}", "PickableData BoxCollider isTrigger=true size=0.5,0.5,0.5 key={THORNS,SALVIA,FERN,LINEN} quantity=1 b_herb=true" },
		{ "/Prefabs/Flower_{LAVENDER,HIBISCUS,VIOLET,LILY,ROSE}", "PickableData BoxCollider isTrigger=true size=0.5,0.5,0.5 key={LAVENDER,HIBISCUS,VIOLET,LILY,ROSE} quantity=1" },
		{ "/Templates/{Courage,Shell,Speed_up,Cure,Immolate}", "ParticleSystem" },
		{ "/Templates/{Monster.type}", "MonsterController monster_type={Monster.type} monster_data_controller=/Templates/{Monster.type}/monster_data_controller" },
		{ "/Templates/{Monster.type}/anim", "Animation clips=Idle*,Walk*,Attack,Hability,Hit,Die" },
		{ "/Templates/{Monster.type}/collider", "BoxCollider" },
		{ "/Templates/{Monster.type}/monster_data_controller", "EnemyDataController" },
		// what each monster leaves (its prefab's list): a part of it, after its name; bosses give their own rewards
		{ "/Templates/{CATBAT,DEMON}", "key_drop_items=BLOOD" },
		{ "/Templates/{THE_EYE,AMPH_EYE}", "key_drop_items=EYE" },
		{ "/Templates/RATON", "key_drop_items={TAIL,CHEESE}" },
		{ "/Templates/{RED_MORLA,BLUE_MORLA,EARTH_MORLA}", "key_drop_items=WORM_EGG" },
		{ "/Templates/{CHAMAL,SNOW_CHAMAL,BUN}", "key_drop_items=HAIR" },
		{ "/Templates/{WOLFIE,SNOW_WOLFIE}", "key_drop_items=CLAWS" },
		{ "/Templates/{PIRANHA,BLUE_PIRANHA,RED_PIRANHA}", "key_drop_items=FISH_BONE" },
		{ "/Templates/{SCORP,BLUE_SCORP,WHITE_SCORP,GIANT_BEE}", "key_drop_items=STING" },
		{ "/Templates/{LIGHT_GUARDIAN,SHADOW_GUARDIAN,MUMMY,BIG_MUMMY}", "key_drop_items=FINGER" },
		{ "/Templates/{WOOD_SOUL,BONE_SOUL,BLACK_SOUL}", "key_drop_items=BONE" },
		{ "/Templates/{CARROT,PLANT,CARNIVOROUS}", "key_drop_items=PEEL" },
		{ "/Templates/{BUG,ANT,SPIDER}", "key_drop_items=INSECT_LEG" },
		{ "/Templates/GHOST", "key_drop_items=GHOST_PAW" },
		{ "/Templates/CRAB", "key_drop_items=CLAMP" },
		{ "/Templates/GOBL", "key_drop_items=TUSK" },

		{ "/Scenario", "ScenarioManager dest_point_signal=/Scenario/Dest_point cam=/CameraPivot/Camera animals_parent=/Animals enemies_parent=/Enemies block_prefab=/Prefabs/block_prefab block_water_prefab=/Prefabs/block_water_prefab empty_block_prefab=/Prefabs/empty_block_prefab output_GO=/Prefabs/output_GO animals_prefabs=/Prefabs/{Animal.Type} plant_prefabs=/Prefabs/Herb_{THORNS,SALVIA,FERN,LINEN} mushroom_prefabs=/Prefabs/Mushroom_{RED,BLUE,YELLOW,BROWN} flower_prefabs=/Prefabs/Flower_{LAVENDER,HIBISCUS,VIOLET,LILY,ROSE} vegetation_{forest1,forest2,forest3,forest4,desert,snow,dark}_prefabs[3] rocks_{forest,desert,snow,dark}_prefabs[3] decoration_{forest,desert,snow,dark}_prefabs[2]" },
		{ "/Prefabs/{block_prefab,block_water_prefab,empty_block_prefab}", "BlockController BoxCollider structures=/Prefabs/{Params.Structure} edit_mode_GO=/Prefabs/{block_prefab,block_water_prefab,empty_block_prefab}/EditTile" },
		{ "/Prefabs/{block_prefab,block_water_prefab,empty_block_prefab}/EditTile", "BoxCollider" },
		{ "/Prefabs/block_prefab", "type=ground harvests=/Prefabs/{Params.Harvest} edit_block{1-4}=/Prefabs/block_prefab/editBlock_GO/EditSide{1-4}" },
		{ "/Prefabs/block_prefab/editBlock_GO/EditSide{1-4}", "BoxCollider" },
		{ "/Prefabs/block_water_prefab", "type=water water_plants[1] fish_signal=/Prefabs/block_water_prefab/Fish_signal" },
		// off in the prefab (a water block turns it on 1 time in 20), floating above the water: a tap from the bank is 0.55 above it
		{ "/Prefabs/block_water_prefab/Fish_signal", "BoxCollider active=false localPosition=0,0.75,0" },
		{ "/Prefabs/empty_block_prefab", "type=empty" },
		{ "/Prefabs/{Params.Harvest}/stage{1-3}", "" },
		// the exit sits on its tile's outer edge: its box reaches into the tile, so the character standing there touches it
		{ "/Prefabs/output_GO", "ExitController BoxCollider isTrigger=true size=1.5,1.5,1.5" },
		{ "/Prefabs/CHEST", "ChestController PickableData BoxCollider isTrigger=true" },
		{ "/Prefabs/PORTAL", "PortalController" },
		// a trigger: the character running into the targeted animal is what offers the feeding
		{ "/Prefabs/{Animal.Type}", "AnimalController BoxCollider isTrigger=true" },
		{ "/Prefabs/{Animal.Type}/anim", "Animation clips=Idle*,Idle2*,Walk*" },
		{ "/Scenario/Dest_point", "" },

		{ "/Main", "BuildsManager CombatManager enemies_parent=/Enemies" },
		{ "/Climate", "DayNightCycleManager" },
		{ "/Climate/{sun_GO,moon_GO}", "AudioSource" },
		{ "/Tuto_arrow", "" },
		{ "/CameraPivot/Camera", "Camera" },
		{ "/Animals", "" },
		{ "/Enemies", "" },

		{ "/Canvas/{MainGUI,CraftGUI,ActionsGUI,FishingGUI,MapGUI,RunesGUI,MineGUI,MerchantGUI,LevelUpGUI,PantryGUI,DieGUI,SailGUI,InappGUI,QuestDetailGUI,DailyRewardGUI,RateGUI,StructuresGUI,PlantGUI,ShopGUI,InventoryGUI,DescriptionGUI,StatusGUI,QuestGUI,CombatGUI}", "{MainGUI,CraftGUI,ActionsGUI,FishingGUI,MapGUI,RunesGUI,MineGUI,MerchantGUI,LevelUpGUI,PantryGUI,DieGUI,SailGUI,InappGUI,QuestDetailGUI,DailyRewardGUI,RateGUI,StructuresGUI,PlantGUI,ShopGUI,InventoryGUI,DescriptionGUI,StatusGUI,QuestGUI,CombatGUI}" },
		{ "/Canvas/Screenshot_helpGUI", "ScreenshotHelpGUI" },
		{ "/Canvas/Notify", "NotifyController" },
		{ "/Canvas/Fade", "Image" },
		{ "/Canvas/ElementCounter", "CanvasGroup ElementCounterAnim" },

		{ "/Canvas/MainGUI", "box_dialog=/Canvas/MainGUI/Character_dialog MUN_sprites[11] ANK_sprites[20] completeANK_sprites[12] tool_icons={Params.Tool}-{1-3} hability_icons={Shovel_up,Shovel_down,Build,Destroy,Plant,Till} harvest_icons={Params.Harvest} structure_icons={WOOD_BRIDGE,WOOD_STAIRS,STONE_BRIDGE,STONE_STAIRS,CAMPFIRE,WELL,TABLE,FENCE,KITCHEN,FIELD} product_icons=" + products },
		{ "/Canvas/MainGUI/Character_dialog/{dialog_background,character_base/character_icon}", "Image" },
		{ "/Canvas/MainGUI/Character_dialog/Dialog_text", "Text" },
		{ "/Canvas/MainGUI/confirmation_panel/{confirmation_text,confirmation_yes,confirmation_no}", "Text" },
		// a button's name and icon inside the button, so that a hidden button hides them
		{ "/Canvas/MainGUI/hability{1,2}_GO/hability{1,2}_{name,icon}", "" },
		{ "/Canvas/MainGUI/Character_dialog/continue_icon", "" },
		{ "/Canvas/MainGUI/status_group/{level_count,health_bar,energy_bar,experience_wheel}", "" },
		{ "/Canvas/MainGUI/{shop_GO/shop_text,bag_GO/inventory_text,map_GO/map_text,quest_GO/quest_text}", "Text" },
		{ "/Canvas/MainGUI/alterateState_slot_ref", "StateSlot" },
		{ "/Canvas/MainGUI", "states_icons={POISON,ANGEL,LOVE,LUCK,BATTLE}" },
		{ "/Canvas/MainGUI/action_time_GO/action_time_count", "Text" },
		// the tool picker opens from the tool icon of the tool bar; its slots and the teleporter's button are inside it
		{ "/Canvas/MainGUI/tools_group/tool_icon", "Image ToolsGUI tool_slots[10] tool_icons[10] tool_names[10]" },
		{ "/Canvas/MainGUI/tools_group/tool_icon/tool_slots{0-9}/tool_names{0-9}", "Text" },
		{ "/Canvas/MainGUI/tools_group/tool_icon/tool_slots{0-9}/tool_icons{0-9}", "Image" },
		{ "/Canvas/MainGUI/tools_group/tool_icon/teleporter_btn/teleporter_text", "Text" },
		{ "/Canvas/MainGUI/ad_slot/{ad_text,ad_free}", "Text" },
		{ "/Canvas/MainGUI/ad_slot/ad_icon", "Image" },
		{ "/Canvas/MainGUI/spaceship_anim", "Animation clips=Fly" },
		// the recipe grid (craft_window, hidden at the windmill) and the detail panel hold their own parts
		{ "/Canvas/CraftGUI", "slots=/Canvas/CraftGUI/craft_window/slot{0-9} source_slots=/Canvas/CraftGUI/Craft_detail_panel/source{0-2}" },
		{ "/Canvas/CraftGUI/craft_window/category_text", "Text" },
		{ "/Canvas/CraftGUI/craft_window/slot{0-9}", "Button" },
		{ "/Canvas/CraftGUI/craft_window/slot{0-9}/marker", "" },
		{ "/Canvas/CraftGUI/craft_window/slot{0-9}/name", "Text" },
		{ "/Canvas/CraftGUI/craft_window/slot{0-9}/icon", "Image" },
		{ "/Canvas/CraftGUI/craft_window/slot{0-9}/max_level", "" },
		{ "/Canvas/CraftGUI/craft_window/slot{0-9}/lock/panel", "" },
		{ "/Canvas/CraftGUI/craft_window/slot{0-9}/lock/text", "Text" },
		{ "/Canvas/CraftGUI/Craft_detail_panel/{result_slot,source{0-2}}/name", "Text" },
		{ "/Canvas/CraftGUI/Craft_detail_panel/{result_slot,source{0-2}}/icon", "Image" },
		{ "/Canvas/CraftGUI/Craft_detail_panel/source{0-2}/count", "Text" },
		{ "/Canvas/CraftGUI/Craft_detail_panel/details/details_cnt", "Text" },
		{ "/Canvas/CraftGUI/Craft_detail_panel/{Mun1,more_detail_btn,minus_detail_btn}", "" },
		{ "/Canvas/CraftGUI/Craft_detail_panel/{create_btn/create_btn_text,close_btn/close_btn_text,Mun2/need_more_mat_text}", "Text" },
		{ "/Canvas/DescriptionGUI/eat_btn/eat_btn_text", "Text" },
		{ "/Canvas/DescriptionGUI/{health_value_title/health_count,food_value_title/food_count}", "Text" },
		{ "/Canvas/PantryGUI/tuto/tuto_text", "Text" },
		{ "/Canvas/RunesGUI/character_icon/complete", "" },
		{ "/Canvas/RunesGUI/claim_btn/claim_text", "Text" },
		// a slot's name and counts inside the slot, so that a hidden slot hides them (as the action buttons above)
		{ "/Canvas/StructuresGUI", "struct_buttons[8] structures_names[8] materials{1,2}=/Canvas/StructuresGUI/struct_buttons{0-7}/materials{1,2}_{0-7}/count" },
		{ "/Canvas/StructuresGUI/struct_buttons{0-7}/materials{1,2}_{0-7}", "Image" },
		{ "/Canvas/StructuresGUI/struct_buttons{0-7}/structures_names{0-7}", "" },
		{ "/Canvas/StatusGUI/{next_level/next_level_count,experience/exp_bar}", "" },
		{ "/Canvas/StatusGUI/tuto/tuto_text", "Text" },
		{ "/Canvas/ShopGUI/{mun_coins_box/mun_coins,mun_coins_b_box/mun_coins_b}", "" },   // boxes apart from the cart total (coins)
		{ "/Canvas/ShopGUI/transaction_btn/transaction_btn_text", "Text" },
		{ "/Canvas/ShopGUI/seller_slot_ref", "ShopSlotItem Button" },
		{ "/Canvas/ShopGUI/buyer_slot_ref", "ShopSlotItem Button b_buyer_panel=true" },
		{ "/Canvas/PantryGUI/inventory_slot_ref", "ShopSlotItem Button b_pantry=true" },
		{ "/Canvas/PantryGUI/pantry_slot_ref", "ShopSlotItem Button b_pantry=true b_buyer_panel=true" },
		{ "/Canvas/{ShopGUI/seller_slot_ref,ShopGUI/buyer_slot_ref,PantryGUI/inventory_slot_ref,PantryGUI/pantry_slot_ref}/count/item_count", "" },
		{ "/Canvas/MineGUI", "MineController ground_types[3]" },
		// the slot template sits in the grid, so it is on when cloned there (the screen's hide turns off only its direct children)
		{ "/Canvas/MineGUI/mineSlot_parent/MineSlot_ref", "MineSlot" },
		{ "/Canvas/MineGUI/mineSlot_parent/MineSlot_ref/icon/content_icon", "" },
		{ "/Canvas/MapGUI", "village_sprites[3]" },
		// the slot template sits in the grid of the map window, on, so that its clones are on
		{ "/Canvas/MapGUI/map_window/map_parent/map_slot_ref", "MapSlotController" },
		{ "/Canvas/MapGUI/map_window/map_parent/map_slot_ref/location_background", "Button" },
		{ "/Canvas/MapGUI/{teleport_msg/teleport_text,tuto/tuto_text,loading_msg/loading_text}", "Text" },
		{ "/Canvas/InventoryGUI", "filter_btns[4] filter_texts[4]" },
		{ "/Canvas/InventoryGUI/slot_item_ref", "SlotItem" },
		// the quest slot template stays off in the list it is cloned into
		{ "/Canvas/QuestGUI/quest_content/slot_quest_ref", "SlotQuest active=false" },
		{ "/Canvas/QuestGUI/tuto/tuto_text", "Text" },   // the tutorial text goes with its panel
		{ "/Canvas/QuestGUI/quest_content/slot_quest_ref/item/frame/item_icon", "" },
		{ "/Canvas/FishingGUI", "fishes_bait1={FISH1,FISH2} fishes_bait2={FISH3,FISH4}" },
		{ "/Canvas/FishingGUI/fish_scene/fish", "FishController" },
		{ "/Canvas/LevelUpGUI", "feature_sprites={STRENGTH,INTELLIGENCE,STAMINA,AGILITY}" },
		{ "/Canvas/PlantGUI", "plant_names[10] plant_cnt[10] plant_slots[10]" },
		{ "/Canvas/PlantGUI/plant_slots{0-9}/{plant_names,plant_cnt}{0-9}", "" },

		{ "/Character", "Character BoxCollider" },
		{ "/Character/anim", "Animation clips=Idle4*,Run*,PICKUP,CHOP,CUT,DIG,BUILD,CULTIVATE,PLANT,ATTACK" },
	};

	// the item keys (ItemsActivity) and the quest icons: MainGUI.getItemIcon finds a sprite by its name
	const string products = "{CARROT,RADISH,BROCOLLI,EGG,TOMATO,GREEN_PEPPER,GRAPE,PINEAPPLE,STRAWBERRY,WHEAT,RICE,APPLE,ACORN,STONE,WOOD,METAL,CRYSTAL,GOLD_STONE,SILVER_STONE,BLOOD,BONE,CLAMP,CLAWS,DIAMOND,EYE,FEATHER,FINGER,FISH_BONE,FROG,GEM,GHOST_PAW,HAIR,ICE,INSECT_LEG,JAW,LARVA,"
		+ "MUSHROOM_BLUE,MUSHROOM_RED,MUSHROOM_BROWN,MUSHROOM_YELLOW,PEEL,SAPPHIRE,SPHERE,STING,TAIL,TUSK,WORM_EGG,VOLCANIC_STONE,SOIL,LAVENDER,HIBISCUS,VIOLET,LILY,ROSE,LINEN,FERN,THORNS,SALVIA,MAGIC_SEED,BISCUIT,BREAD,CAKE,CANDY,CHEESE,CHOCOLATE,DONUT,EGGS,FISH1,FISH2,FISH3,FISH4,FLOUR,"
		+ "FRUIT_COMBO,HONEY,MEAT,MILK,PIE,PIZZA,ROASTED_VEGETABLES,SALAD,SHRIMP,SNACK,VEGETABLES_SOUP,WINE,MEAT_STEW,FISH_SOUP,JUICE,FLAN,ICECREAM,SUSHI,FISH_SKEWER,WATER_BOTTLE,ADVENTURE_POTION,ANGEL_POTION,ENERGY_POTION,HEALTH_POTION,LEAFS_POTION,LEVEL_POTION,LOVE_POTION,"
		+ "LUCK_POTION,ARROW,CAULDRON,COAT,BOTTLE,FABRIC,FISHINGROD,ROPE,THREAD,TENT,BANDAGE,STRAW,SILVER_KEY,GOLD_KEY,FRAGANCE,BATTLE_FEATHER,GOLDEN_FEATHER,GOLD,NECKLACE,RING,SILVER,TIARA,TIE,PAINT,PERIAPT,ICE_STAFF,FLAME,GREEN_LAYER,MAGIC_STAFF,RADAR1,RADAR2,RADAR3,BATTERY,"
		+ "TELEPORTER,LOVE_LETTER,PEACE_LETTER,COIN,PV,PE,LEVEL,STRENGTH,INTELLIGENCE,STAMINA,AGILITY,LANTERN,TEMPLE,SPACESHIP,ALTAR}";

	// fields left empty on purpose: the code checks them for null or sets them as it runs
	static readonly string[] keep_null = { "Character.dest_point", "BlockController.new_harvest", "BlockController.new_structure", "BlockController.edit_block1", "BlockController.edit_block2", "BlockController.edit_block3", "BlockController.edit_block4", "BlockController.fish_signal", "AnimalController.love_particles" };

	static readonly Assembly game = typeof(MainActivity).Assembly, engine = typeof(GameObject).Assembly;
	static List<GameObject> roots = new List<GameObject>();
	static List<Component> parts = new List<Component>();   // every component added here
	static List<MonoBehaviour> scripts = new List<MonoBehaviour>();   // the game's components among them

	public static void Build()
	{
		roots.Clear();
		parts.Clear();
		scripts.Clear();
		List<string[]> rows = new List<string[]>();
		for (int i = 0; i < table.GetLength(0); i++)
			rows.AddRange(Bind(new string[] { table[i, 0], table[i, 1] }));
		foreach (string[] row in rows)
		{
			GameObject go = Obj(row[0]);
			foreach (string token in Tokens(row[1]))
				if (!token.Contains("=") && !token.Contains("["))
					Add(go, Type(token));
		}
		foreach (string[] row in rows)
			foreach (string token in Tokens(row[1]))
				if (token.Contains("=") || token.Contains("["))
					foreach (string[] kv in Bind(token.Split(new char[] { '=' }, 2)))
						Set(Obj(row[0]), kv[0], kv.Length > 1 ? kv[1] : null);
		foreach (MonoBehaviour mb in scripts.ToArray())
			Fill(mb);
		foreach (GameObject root in roots)
			if (root.name != "Prefabs")
				root.SetActive(true);
	}

	// The component of that type on the first shown object (from the roots) that passes the test, or on its
	// nearest parent that has one; null when there is none.
	public static Component Find(Type t, Func<Transform, bool> test)
	{
		Queue<Transform> queue = new Queue<Transform>(roots.Select(r => r.transform));
		while (queue.Count > 0)
		{
			Transform tr = queue.Dequeue();
			if (!tr.gameObject.activeSelf || PlayerLoop.Destroying(tr.gameObject))
				continue;
			if (test(tr))
				for (Transform up = tr; up != null; up = up.parent)
					if (Get(up.gameObject, t) != null)
						return Get(up.gameObject, t);
			foreach (Transform child in tr)
				queue.Enqueue(child);
		}
		return null;
	}

	public static Type Type(string name)
	{
		return game.GetType(name.Replace('.', '+')) ?? engine.GetTypes().FirstOrDefault(t => t.Name == name);
	}

	static IEnumerable<string> Tokens(string what)
	{
		return what.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
	}

	// Repeats parts per value of the first braces in parts[0], replacing them everywhere, until none is left.
	static List<string[]> Bind(string[] parts)
	{
		Match m = Regex.Match(parts[0], @"\{[^{}]*\}");
		if (!m.Success)
			return new List<string[]> { parts };
		List<string[]> result = new List<string[]>();
		foreach (string v in Values(m.Value.Substring(1, m.Value.Length - 2)))
			result.AddRange(Bind(parts.Select(p => p.Replace(m.Value, v)).ToArray()));
		return result;
	}

	static IEnumerable<string> Values(string braces)
	{
		Match range = Regex.Match(braces, @"^(\d+)-(\d+)$");
		if (braces.Contains(","))
			return braces.Split(',');
		if (range.Success)
			return Enumerable.Range(int.Parse(range.Groups[1].Value), int.Parse(range.Groups[2].Value) - int.Parse(range.Groups[1].Value) + 1).Select(i => i.ToString());
		return Enum.GetNames(Type(braces));
	}

	// The object at that path, made (inactive at the root) when missing.
	static GameObject Obj(string path)
	{
		string[] names = path.TrimStart('/').Split('/');
		GameObject go = roots.FirstOrDefault(r => r.name == names[0]);
		if (go == null)
		{
			go = new GameObject(names[0]);
			go.SetActive(false);
			roots.Add(go);
			if (go.name == "Canvas")
				Add(go, typeof(RectTransform));
		}
		for (int i = 1; i < names.Length; i++)
		{
			Transform child = go.transform.Find(names[i]);
			go = child != null ? child.gameObject : Child(go, names[i]);
		}
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		Transform root = go.transform;
		while (root.parent != null)
			root = root.parent;
		if (root.name == "Canvas")
			Add(go, typeof(RectTransform));
		if (parent.name == "Templates" && parent.transform.parent == null)
			go.SetActive(false);
		return go;
	}

	static Component Get(GameObject go, Type t)
	{
		return (Component)typeof(GameObject).GetMethod("GetComponent", System.Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
	}

	// The object's component of that type, added when missing.
	static Component Add(GameObject go, Type t)
	{
		Component c = Get(go, t);
		if (c != null)
			return c;
		c = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(Concrete(t)).Invoke(go, null);
		parts.Add(c);
		if (c.GetType().Assembly == game)
			scripts.Add((MonoBehaviour)c);
		return c;
	}

	static Type Concrete(Type t)
	{
		return !t.IsAbstract ? t : t.Assembly.GetTypes().Where(s => t.IsAssignableFrom(s) && !s.IsAbstract).OrderBy(s => s.Name).First();
	}

	// A value of type t: an object or a component (/path), an asset by name, an enum or a literal.
	static object Value(Type t, string v)
	{
		if (v.StartsWith("/"))
			return Ref(t, Obj(v));
		if (typeof(Object).IsAssignableFrom(t))
			return Asset(t, v);
		if (t.IsEnum)
			return Enum.Parse(t, v);
		if (t == typeof(Vector3))
		{
			float[] xyz = v.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(xyz[0], xyz[1], xyz[2]);
		}
		return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
	}

	static object Ref(Type t, GameObject go)
	{
		if (t == typeof(GameObject))
			return go;
		if (t == typeof(Transform))
			return go.transform;
		return Add(go, t);
	}

	static Object Asset(Type t, string name)
	{
		Object o = (Object)Activator.CreateInstance(Concrete(t), true);
		o.name = name;
		return o;
	}

	// field=value on the object's component that has the field; field[n]: an array of n; clips=...: an Animation's clips;
	// active=false: the object starts off; localPosition=x,y,z.
	static void Set(GameObject go, string key, string value)
	{
		if (key == "active")
		{
			go.SetActive(bool.Parse(value));
			return;
		}
		if (key == "localPosition")
		{
			go.transform.localPosition = (Vector3)Value(typeof(Vector3), value);
			return;
		}
		if (key == "clips")
		{
			foreach (string clip in value.Split(','))
				((Animation)Add(go, typeof(Animation))).AddClip(clip.TrimEnd('*'), clip.EndsWith("*") ? float.PositiveInfinity : 1f);
			return;
		}
		Match sized = Regex.Match(key, @"^(\w+)\[(\d+)\]$");
		string name = sized.Success ? sized.Groups[1].Value : key;
		Component c = parts.FirstOrDefault(p => p.gameObject == go && p.GetType().GetField(name) != null);
		if (c == null)
			throw new MissingFieldException(go.name, name);
		FieldInfo f = c.GetType().GetField(name);
		if (sized.Success)
			f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), int.Parse(sized.Groups[2].Value)));
		else if (f.FieldType.IsArray)
		{
			List<string[]> values = Bind(new string[] { value });
			Array a = Array.CreateInstance(f.FieldType.GetElementType(), values.Count);
			for (int i = 0; i < values.Count; i++)
				a.SetValue(Value(f.FieldType.GetElementType(), values[i][0]), i);
			f.SetValue(c, a);
		}
		else
			f.SetValue(c, Value(f.FieldType, value));
	}

	// Unity's part for every serialized field still empty: an array (its empty slots filled), "", a list;
	// a game component: the scene's only one of that type; any other reference: a blank named after the field.
	static void Fill(MonoBehaviour mb)
	{
		for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null || !f.IsPublic || keep_null.Contains(t.Name + "." + f.Name))
					continue;
				object v = f.GetValue(mb);
				Type ft = f.FieldType;
				if (ft.IsArray)
				{
					Array a = (Array)v ?? Array.CreateInstance(ft.GetElementType(), 0);
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) == null && Blankable(ft.GetElementType()))
							a.SetValue(Blank(mb, ft.GetElementType(), f.Name + i), i);
					f.SetValue(mb, a);
				}
				else if (v != null)
					continue;
				else if (ft == typeof(string))
					f.SetValue(mb, "");
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(mb, Activator.CreateInstance(ft));
				else if (ft.Assembly == game && typeof(MonoBehaviour).IsAssignableFrom(ft))
					f.SetValue(mb, scripts.Count(s => ft.IsInstanceOfType(s)) == 1 ? scripts.First(s => ft.IsInstanceOfType(s)) : null);
				else if (Blankable(ft))
					f.SetValue(mb, Blank(mb, ft, f.Name));
			}
	}

	static bool Blankable(Type t)
	{
		return typeof(Object).IsAssignableFrom(t) && t.Assembly == engine;
	}

	// A blank named after the field: an asset, or an object below the holder (for /Scenario: under /Prefabs,
	// since /Scenario keeps only Dest_point), found by that name first.
	static object Blank(MonoBehaviour holder, Type t, string name)
	{
		if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
			return Asset(t, name);
		GameObject home = holder is ScenarioManager ? Obj("/Prefabs") : holder.gameObject;
		return Ref(t, Below(home, name) ?? Child(home, name));
	}

	// The first object of that name under home, not looking inside another game component's object.
	static GameObject Below(GameObject home, string name)
	{
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue(home.transform);
		while (queue.Count > 0)
			foreach (Transform child in queue.Dequeue())
			{
				if (child.name == name)
					return child.gameObject;
				if (!scripts.Any(s => s.gameObject == child.gameObject))
					queue.Enqueue(child);
			}
		return null;
	}
}
