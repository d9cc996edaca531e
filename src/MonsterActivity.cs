/*
 * Holds a fixed catalogue of Monster templates and a fixed list of cell ids, reachable through one
 * lazily created Unity component. getInstance creates the component on a new GameObject, and
 * Unity's Awake then fills the catalogue through DefineMonsters. After that, lookups go through
 * getMonster and checkSafeCell. isFlying answers from its own hard-coded type list, apart from the
 * catalogue. init and finish only switch the inherited activity state and never touch the monster
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Derives from Activity, so ActivityManager can register it and the inherited _state drives init
/// and finish.
/// </summary>
public class MonsterActivity : Activity {

    /// <summary>
    /// Backing field for the singleton; it stays null until the first getInstance call, even if
    /// another MonsterActivity component exists in the scene.
    /// </summary>
    protected static MonsterActivity _instance = null;

    /// <summary>
    /// Filled once in Awake in declaration order, with 41 entries; getMonster scans it from the
    /// front, so a duplicate type added later would never be returned.
    /// </summary>
    public List<Monster> monsters;
    /// <summary>
    /// Cell ids read by checkSafeCell; the ascending order is not relied on, because List.Contains
    /// scans every element.
    /// </summary>
    public List<int> save_cells;

    /// <summary>
    /// Unity runs this constructor when AddComponent creates the component, so both lists exist
    /// before Awake adds monsters to monsters.
    /// </summary>
    public MonsterActivity () {
        monsters = new List<Monster>();
        save_cells = new List<int>();
        // The 25 ids below are the whole set; a cell counts only if its id appears here exactly.
        save_cells.Add(1);
        save_cells.Add(5);
        save_cells.Add(15);
        save_cells.Add(19);
        save_cells.Add(22);
        save_cells.Add(27);
        save_cells.Add(32);
        save_cells.Add(36);
        save_cells.Add(42);
        save_cells.Add(56);
        save_cells.Add(58);
        save_cells.Add(61);
        save_cells.Add(64);
        save_cells.Add(71);
        save_cells.Add(82);
        save_cells.Add(84);
        save_cells.Add(87);
        save_cells.Add(95);
        save_cells.Add(105);
        save_cells.Add(114);
        save_cells.Add(119);
        save_cells.Add(121);
        save_cells.Add(123);
        save_cells.Add(134);
        save_cells.Add(139);
    }
    
    /// <summary>
    /// Lazily builds the single instance; later calls return the cached one without registering it
    /// again.
    /// </summary>
    public static MonsterActivity getInstance () {
        if (_instance == null) {
            // A new GameObject is active, so Unity calls Awake inside AddComponent and the monster
            // list is already filled when this assignment completes.
            _instance = new GameObject ("MonsterActivity").AddComponent<MonsterActivity> ();
            // Registration happens after construction, so ActivityManager only ever sees an
            // instance whose catalogue is already defined.
            ActivityManager.getInstance ().register (_instance);
            MonsterActivity.moveToActivitiesGroup (_instance);
            // The instance is also put on the manager's exception list, after it has been
            // registered and grouped.
            ActivityManager.getInstance ().addActivityToExceptionList (_instance);
        }

        return _instance;
    }

    /// <summary>
    /// Opening is idempotent: an OPENED or MUSTOPEN state is left as it is, so a pending MUSTOPEN
    /// is not overwritten. Any other state becomes OPENED, and the method returns true in every
    /// case.
    /// </summary>
    public override bool init() {
        if (_state == State.OPENED || _state == State.MUSTOPEN)
            return true;
        setState = State.OPENED;
        return true;
    }

    /// <summary>
    /// Mirror of init. CLOSED or CLOSING is left unchanged, and an activity already closing is not
    /// forced straight to CLOSED. Every other state becomes CLOSED, and the result is always true.
    /// </summary>
    public override bool finish() {
        if (_state == State.CLOSED || _state == State.CLOSING)
            return true;
        setState = State.CLOSED;
        return true;
    }

    /// <summary>
    /// Each entry is appended and then configured through monsters[monsters.Count - 1], so every
    /// setSkills call must come directly after its own Add. Moving or removing an Add would give
    /// the skill array to the wrong monster. Calling the method a second time would append a second
    /// copy of every type.
    /// </summary>
    void DefineMonsters () {
        // The argument order must match the Monster constructor exactly, because all values are
        // positional ints. Any reordering here silently moves stats between parameters.
        monsters.Add (new Monster (Monster.type.CATBAT, 1, 30, 3, 10, 1, 15, 3, 2, 1, 2, 1, 2, 1, 10, 1, Params.element.AIR, false));
        // Most ordinary monsters get a two-element skill array; the boss entries further down get
        // four, five or fifteen.
        monsters [monsters.Count - 1].setSkills (new int[] {
            10, 12
        });

        monsters.Add (new Monster (Monster.type.THE_EYE, 1, 50, 3, 10, 1, 15, 2, 1, 1, 1, 1, 10, 1, 10, 2, Params.element.AIR, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            0, 9
        });

        monsters.Add (new Monster (Monster.type.RATON, 1, 60, 4, 10, 1, 15, 2, 10, 2, 5, 2, 2, 1, 15, 1, Params.element.EARTH, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            1, 10
        });

        monsters.Add (new Monster (Monster.type.RED_MORLA, 1, 100, 10, 10, 1, 10, 2, 10, 2, 10, 2, 10, 2, 10, 1, Params.element.FIRE, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            3, 9
        });

        monsters.Add (new Monster (Monster.type.BLUE_MORLA, 1, 100, 10, 10, 1, 10, 2, 10, 2, 10, 2, 10, 2, 10, 1, Params.element.WATER, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            4, 9
        });

        monsters.Add (new Monster (Monster.type.EARTH_MORLA, 1, 100, 10, 10, 1, 10, 2, 10, 2, 10, 2, 10, 2, 10, 1, Params.element.EARTH, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            8, 9
        });

        monsters.Add (new Monster (Monster.type.CHAMAL, 1, 50, 3, 10, 1, 15, 3, 5, 1, 5, 1, 5, 2, 10, 3, Params.element.BIO, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            10, 11
        });

        monsters.Add (new Monster (Monster.type.SNOW_CHAMAL, 1, 50, 4, 10, 1, 15, 3, 5, 1, 5, 1, 5, 2, 10, 3, Params.element.ICE, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            4, 11
        });

        monsters.Add (new Monster (Monster.type.WOLFIE, 1, 110, 7, 10, 1, 12, 2, 7, 2, 5, 2, 10, 1, 12, 2, Params.element.EARTH, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            1, 8
        });

        monsters.Add (new Monster (Monster.type.SNOW_WOLFIE, 1, 110, 8, 10, 1, 12, 2, 7, 2, 5, 2, 10, 1, 12, 2, Params.element.ICE, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            6, 13
        });

        monsters.Add (new Monster (Monster.type.PIRANHA, 1, 70, 4, 10, 1, 10, 1, 12, 2, 6, 1, 10, 2, 8, 1, Params.element.WATER, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 6
        });

        monsters.Add (new Monster (Monster.type.BLUE_PIRANHA, 1, 70, 4, 10, 1, 10, 1, 12, 2, 6, 1, 10, 2, 8, 1, Params.element.WATER, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 14
        });

        monsters.Add (new Monster (Monster.type.RED_PIRANHA, 1, 70, 4, 10, 1, 10, 1, 12, 2, 6, 1, 10, 2, 8, 1, Params.element.WATER, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 3
        });

        monsters.Add (new Monster (Monster.type.SCORP, 1, 60, 5, 10, 1, 15, 1, 10, 3, 3, 2, 10, 2, 12, 2, Params.element.FIRE, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            9, 12
        });

        monsters.Add (new Monster (Monster.type.BLUE_SCORP, 1, 60, 5, 10, 1, 15, 1, 10, 3, 3, 2, 10, 2, 12, 2, Params.element.ICE, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            10, 11
        });

        monsters.Add (new Monster (Monster.type.WHITE_SCORP, 1, 60, 5, 10, 1, 15, 1, 10, 3, 3, 2, 10, 2, 12, 2, Params.element.ICE, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 11
        });

        monsters.Add (new Monster (Monster.type.LIGHT_GUARDIAN, 1, 200, 10, 10, 1, 10, 2, 12, 4, 15, 3, 10, 2, 15, 3, Params.element.LIGHT, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 13
        });

        monsters.Add (new Monster (Monster.type.SHADOW_GUARDIAN, 1, 200, 10, 10, 1, 10, 2, 12, 4, 15, 3, 10, 2, 15, 3, Params.element.SHADOW, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            0, 12
        });

        monsters.Add (new Monster (Monster.type.WOOD_SOUL, 1, 90, 5, 10, 1, 12, 2, 10, 3, 10, 2, 15, 3, 12, 2, Params.element.BIO, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 7
        });

        monsters.Add (new Monster (Monster.type.BONE_SOUL, 1, 90, 5, 10, 1, 12, 2, 10, 3, 10, 2, 15, 3, 12, 2, Params.element.LIGHT, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            5, 9
        });

        monsters.Add (new Monster (Monster.type.BLACK_SOUL, 1, 90, 5, 10, 1, 12, 2, 10, 3, 10, 2, 15, 3, 12, 2, Params.element.SHADOW, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            11, 5
        });

        monsters.Add (new Monster (Monster.type.MUMMY, 1, 120, 8, 10, 1, 10, 2, 15, 2, 10, 2, 10, 3, 10, 3, Params.element.EARTH, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 6
        });

        monsters.Add (new Monster (Monster.type.BIG_MUMMY, 1, 180, 10, 10, 1, 15, 3, 20, 3, 12, 3, 12, 4, 15, 3, Params.element.FIRE, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            3, 6
        });

        monsters.Add (new Monster (Monster.type.AMPH_EYE, 1, 80, 5, 10, 1, 13, 2, 10, 2, 5, 2, 15, 3, 10, 5, Params.element.WATER, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            10, 14
        });

        monsters.Add (new Monster (Monster.type.GIANT_BEE, 1, 70, 5, 10, 1, 10, 2, 10, 1, 5, 1, 10, 2, 10, 2, Params.element.AIR, false));
        // GIANT_BEE is the only non-boss entry with three skills.
        monsters [monsters.Count - 1].setSkills (new int[] {
            0, 7, 15
        });

        monsters.Add (new Monster (Monster.type.BUN, 1, 20, 4, 10, 1, 10, 2, 5, 2, 1, 2, 5, 1, 10, 3, Params.element.EARTH, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            1, 2
        });

        monsters.Add (new Monster (Monster.type.CARROT, 1, 100, 5, 10, 1, 15, 1, 10, 3, 5, 2, 5, 2, 10, 2, Params.element.ICE, true));
        monsters [monsters.Count - 1].setSkills (new int[] {
            4, 15
        });
        monsters.Add (new Monster (Monster.type.BUG, 1, 20, 4, 10, 1, 5, 2, 4, 1, 3, 2, 5, 1, 10, 1, Params.element.BIO, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 10
        });

        monsters.Add (new Monster (Monster.type.PLANT, 1, 50, 5, 10, 1, 10, 2, 10, 2, 5, 2, 5, 2, 10, 1, Params.element.BIO, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            7, 11
        });

        monsters.Add (new Monster (Monster.type.GHOST, 1, 100, 5, 10, 1, 10, 3, 8, 3, 10, 2, 5, 2, 10, 3, Params.element.SHADOW, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            0, 12
        });

        monsters.Add (new Monster (Monster.type.ANT, 1, 50, 5, 10, 1, 10, 2, 8, 3, 10, 1, 5, 1, 5, 2, Params.element.EARTH, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            1, 8
        });

        monsters.Add (new Monster (Monster.type.CRAB, 1, 80, 5, 10, 1, 8, 1, 10, 2, 10, 3, 10, 2, 8, 1, Params.element.WATER, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            1, 9
        });

        monsters.Add (new Monster (Monster.type.GOBL, 1, 70, 5, 10, 1, 10, 3, 10, 2, 5, 2, 5, 1, 15, 2, Params.element.EARTH, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            8, 9
        });

        monsters.Add (new Monster (Monster.type.DEMON, 1, 100, 10, 10, 1, 10, 3, 10, 2, 15, 2, 10, 2, 12, 2, Params.element.SHADOW, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            11, 15
        });

        monsters.Add (new Monster (Monster.type.CARNIVOROUS, 1, 30, 5, 10, 1, 10, 2, 10, 2, 5, 2, 5, 2, 10, 1, Params.element.BIO, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            7, 11
        });

        monsters.Add (new Monster (Monster.type.SPIDER, 1, 120, 8, 10, 1, 10, 3, 15, 2, 10, 2, 10, 3, 10, 3, Params.element.SHADOW, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            6, 7
        });

        // The boss entries differ from the others in their second argument, 5 instead of 1, and in
        // their larger values. BOSS4 and KANGE also differ in the sixth argument, at 2 and 4
        // instead of 1.
        monsters.Add (new Monster (Monster.type.BOSS1, 5, 250, 10, 40, 1, 10, 3, 8, 3, 10, 2, 5, 2, 10, 3, Params.element.SHADOW, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            0, 6, 8, 9
        });

        monsters.Add (new Monster (Monster.type.BOSS2, 5, 300, 10, 40, 1, 10, 3, 8, 3, 10, 2, 5, 2, 10, 3, Params.element.SHADOW, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            0, 7, 12, 13
        });

        monsters.Add (new Monster (Monster.type.BOSS3, 5, 400, 10, 40, 1, 10, 3, 8, 3, 10, 2, 5, 2, 10, 3, Params.element.SHADOW, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            2, 4, 9, 11, 15
        });

        monsters.Add (new Monster (Monster.type.BOSS4, 5, 450, 10, 100, 2, 10, 3, 8, 3, 10, 2, 5, 2, 10, 3, Params.element.SHADOW, false));
        // BOSS4 and KANGE receive identical 15-element skill arrays, each built separately as its
        // own array instance.
        monsters [monsters.Count - 1].setSkills (new int[] {
            0, 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15
        });

        monsters.Add (new Monster (Monster.type.KANGE, 5, 600, 11, 100, 4, 10, 3, 10, 5, 10, 3, 5, 2, 10, 3, Params.element.SHADOW, false));
        monsters [monsters.Count - 1].setSkills (new int[] {
            0, 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15
        });

    }

    /// <summary>
    /// Linear search by type that returns the shared catalogue object, not a copy, so changes made
    /// by a caller affect every later lookup. It returns null for a type that was never added, or
    /// when it is called before Awake has run.
    /// </summary>
    public Monster getMonster (Monster.type key) {
        for (int i = 0; i < monsters.Count; i++) {
            // The first match wins; for example, getMonster(Monster.type.CRAB) returns the 32nd
            // entry after comparing 32 types.
            if (monsters [i].monster_type == key)
                return monsters [i];
        }
        // Callers must handle null here; nothing is thrown for an unknown type.
        return null;
    }
    /// <summary>
    /// Decided only by the type list in the condition below, not by any field of the Monster
    /// objects. It therefore gives the same answer before or after Awake.
    /// </summary>
    public bool isFlying (Monster.type key) {
        // Exactly 14 types return true, including BOSS1 to BOSS3. BOSS4, KANGE and every type not
        // listed fall through to false.
        if (key == Monster.type.CATBAT || key == Monster.type.THE_EYE || key == Monster.type.PIRANHA || key == Monster.type.BLUE_PIRANHA || key == Monster.type.RED_PIRANHA || key == Monster.type.WOOD_SOUL || key == Monster.type.BONE_SOUL || key == Monster.type.BLACK_SOUL || key == Monster.type.GIANT_BEE || key == Monster.type.GHOST || key == Monster.type.DEMON || key == Monster.type.BOSS1 || key == Monster.type.BOSS2 || key == Monster.type.BOSS3)
            return true;

        // A new Monster.type value counts as non-flying until it is added to the condition above.
        return false;
    }

    /// <summary>
    /// Unity calls this once per component instance, which keeps the catalogue from being defined
    /// twice for the singleton.
    /// </summary>
    void Awake () {
        DefineMonsters ();
    }

    /// <summary>
    /// Exact membership test: checkSafeCell(22) returns true, while checkSafeCell(23) and any
    /// negative id return false.
    /// </summary>
    public bool checkSafeCell (int id_cell) {
        return save_cells.Contains (id_cell);
    }


}
