/*
 * Central singleton component that wires the scene's GUI panels and managers, seeds the save data
 * on first launch, and runs the long-lived coroutines for the lantern battery, background music,
 * reward-ad offers, the intro, the ending and the first tutorial. Persistent state lives in
 * AppPlayerPrefs as strings keyed by name, and flags are compared as the text "0" or "1".
 * Inventory and character stats are held by ItemsActivity. Awake resolves scene objects by
 * absolute path and Start depends on those references, so Unity's Awake-then-Start order matters.
 * The story and tutorial coroutines poll prefs flags and GUI fields every frame, so other code
 * moves them forward just by writing those values.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainActivity : Activity {
	/// <summary>
	/// Created lazily by getInstance the first time it is requested.
	/// </summary>
	protected static MainActivity _instance;
  
    //-- Activities --//
    public int last_ini_seconds;
    public Character character;
    public MainGUI Main_GUI;
    public CraftGUI Craft_GUI;
    public ActionsGUI Actions_GUI;
    public FishingGUI Fishing_GUI;
    public MapGUI Map_GUI;
    public RunesGUI Runes_GUI;
    public MineGUI Mine_GUI;
    public MerchantGUI Merchant_GUI;
    public LevelUpGUI LevelUp_GUI;
    public PantryGUI Pantry_GUI;
    public DieGUI Die_GUI;
    public SailGUI Sail_GUI;
    public InappGUI Inapp_GUI;
    public ScreenshotHelpGUI ScreenshotHelp_GUI;
    public QuestDetailGUI QuestDetail_GUI;
    public DailyRewardGUI DailyReward_GUI;
    public RateGUI Rate_GUI;

    public BuildsManager builds_manager;
    public ScenarioManager scenario_manager;

    public DayNightCycleManager climate;
    public NotifyController notify_controller;
	public GameObject tuto_arrow;

    //-- Control --//
    public bool b_night_afraid;
    /// <summary>
    /// Set by setBigBag; ResetGame reads this in-memory flag because the matching pref is erased
    /// before the purchases are restored.
    /// </summary>
    public bool b_big_bag;
    /// <summary>
    /// Loaded from the intro_end pref in Start and set in EndIntroCoroutine. It decides whether
    /// Start runs the intro or the tutorial, and whether MusicCoroutine may start day music.
    /// </summary>
    public bool b_intro_end;
    /// <summary>
    /// IntroScene keeps waiting while this is true; nothing in this class sets it.
    /// </summary>
    public bool b_ini_menu;

    public int temperature;
    /// <summary>
    /// In-memory copy of the battery_level pref, kept between 0 and 100 by loadBattery and
    /// lanternCoroutine.
    /// </summary>
    public int bat_value;
    /// <summary>
    /// Tutorial1 progress: 1 to 7, with 7 meaning the first tutorial is done.
    /// </summary>
    public int tuto_step;

    /// <summary>
    /// Pending reward chosen by ShowRewardAdvice and granted in HandleShowResult. A newer offer
    /// overwrites it before the earlier ad is watched.
    /// </summary>
    string ad_key=string.Empty;
    int ad_number;

    public LocationController runes_location_controller;

    /// <summary>
    /// Re-entry guard for ResetGame, cleared by waitForQuit just before quitting.
    /// </summary>
    public bool b_reseting;

    // singleton pattern
    public static MainActivity getInstance() {
        // The first call builds a new GameObject with this component and registers it with
        // ActivityManager, including its exception list. Later calls return the same instance.
        if(_instance == null) {
            _instance = new GameObject ("MainActivity").AddComponent<MainActivity> ();
            ActivityManager.getInstance ().register (_instance);
            Activity.moveToActivitiesGroup (_instance);
            ActivityManager.getInstance ().addActivityToExceptionList(_instance);
        }
        return _instance;
    }

    public override bool init() {
        // Idempotent: an open or opening activity is left unchanged. Both branches report success.
        if (_state == State.OPENED || _state == State.OPENING) {
            return true;
        } else {
            setState = State.OPENED;
            return true;
        }
    }

    public override bool finish() {
        // Mirror of init: it only changes state when the activity is not already closed or
        // closing.
        if (_state == State.CLOSED || _state == State.CLOSING) {
            return true;
        } else {
            setState = State.CLOSED;
            return true;
        }
    }

    // Use this for initialization
    void Awake () 
    {
        // All lookups depend on a root object named Character. Without it every reference stays
        // null, and Start and most methods here dereference them.
        if (GameObject.Find ("/Character")) 
        {
            character = GameObject.Find("/Character").GetComponent<Character>();

            Main_GUI = GameObject.Find("/Canvas/MainGUI").GetComponent<MainGUI>();
            Craft_GUI = GameObject.Find("/Canvas/CraftGUI").GetComponent<CraftGUI>();
            Actions_GUI = GameObject.Find("/Canvas/ActionsGUI").GetComponent<ActionsGUI>();
            Fishing_GUI = GameObject.Find("/Canvas/FishingGUI").GetComponent<FishingGUI>();
            Map_GUI = GameObject.Find("/Canvas/MapGUI").GetComponent<MapGUI>();
            Runes_GUI = GameObject.Find("/Canvas/RunesGUI").GetComponent<RunesGUI>();
            Mine_GUI = GameObject.Find("/Canvas/MineGUI").GetComponent<MineGUI>(); 
            Merchant_GUI = GameObject.Find("/Canvas/MerchantGUI").GetComponent<MerchantGUI>();
            LevelUp_GUI = GameObject.Find("/Canvas/LevelUpGUI").GetComponent<LevelUpGUI>();

            Pantry_GUI = GameObject.Find("/Canvas/PantryGUI").GetComponent<PantryGUI>();

            Die_GUI = GameObject.Find("/Canvas/DieGUI").GetComponent<DieGUI>();

            Sail_GUI = GameObject.Find("/Canvas/SailGUI").GetComponent<SailGUI>();

            Inapp_GUI = GameObject.Find("/Canvas/InappGUI").GetComponent<InappGUI>();

            QuestDetail_GUI = GameObject.Find("/Canvas/QuestDetailGUI").GetComponent<QuestDetailGUI>();

            DailyReward_GUI = GameObject.Find("/Canvas/DailyRewardGUI").GetComponent<DailyRewardGUI>();

            ScreenshotHelp_GUI = GameObject.Find("/Canvas/Screenshot_helpGUI").GetComponent<ScreenshotHelpGUI>();

            Rate_GUI = GameObject.Find("/Canvas/RateGUI").GetComponent<RateGUI>();

            notify_controller = GameObject.Find("/Canvas/Notify").GetComponent<NotifyController>();
            builds_manager = GameObject.Find("/Main").GetComponent<BuildsManager>();
            scenario_manager = GameObject.Find("/Scenario").GetComponent<ScenarioManager>();
            climate = GameObject.Find("/Climate").GetComponent<DayNightCycleManager>();

            // GameObject.Find skips inactive objects, so the arrow must be found while still
            // active and hidden only afterwards.
            tuto_arrow = GameObject.Find("/Tuto_arrow");
            tuto_arrow.SetActive(false);
        }
    }

    // Use this for initialization
	void Start () 
    {
        // A first_init of "0" is treated as a fresh save. The flag is written to "1" first so the
        // seeding below runs once.
        if(AppPlayerPrefs.getValue("first_init",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {
            AppPlayerPrefs.recordValue("first_init","1",AppPlayerPrefs.PARAM_TYPE.INT);

            // Whole seconds since 1970-01-01 UTC, truncated to int.
            int new_time=(int)System.DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

            AppPlayerPrefs.recordValue("last_ini_time",new_time.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);

            ItemsActivity.getInstance().addStatusParam("STRENGTH",1);
            ItemsActivity.getInstance().addStatusParam("INTELLIGENCE",1);
            ItemsActivity.getInstance().addStatusParam("STAMINA",1);
            ItemsActivity.getInstance().addStatusParam("AGILITY",1);

            // The four needs start at 100, and the Character fields are set to match so the live
            // values agree with the stored ones.
            ItemsActivity.getInstance().setStatusParam("HUNGRY",100);
            ItemsActivity.getInstance().setStatusParam("THIRST",100);
            ItemsActivity.getInstance().setStatusParam("COLD",100);
            ItemsActivity.getInstance().setStatusParam("TIREDNESS",100);

            character.current_HUNGRY=100;
            character.current_COLD=100;
            character.current_THIRST=100;
            character.current_TIREDNESS=100;

            // Starting supplies: 5 snacks and 2 water bottles in the pantry, 3 tents in the
            // inventory, and a full battery.
            ItemsActivity.getInstance().addPantryNumObject("SNACK",5);
            ItemsActivity.getInstance().addPantryNumObject("WATER_BOTTLE",2);
            ItemsActivity.getInstance().addInventoryNumObject("TENT",3,false);
            loadBattery();
        }

        // Runs on every start: if any STAFF is held, one is exchanged for an ICE_STAFF. With two
        // staffs, a second start swaps the second one.
        if(ItemsActivity.getInstance().getInventoryNumObject("STAFF")>0)
        {
            ItemsActivity.getInstance().removeInventoryNumObject("STAFF",1,false);
            ItemsActivity.getInstance().addInventoryNumObject("ICE_STAFF",1,false);
        }

        if(AppPlayerPrefs.getValue("intro_end",AppPlayerPrefs.PARAM_TYPE.INT)=="1")
        {   
            b_intro_end=true;
        }

        // Launch counter for the rate dialog. From 5 upward the dialog shows on every start. The
        // value -1 stops both counting and showing, because it is below 5 and skipped by the
        // increment. Example: a stored 4 becomes 5 now, and the dialog appears on the next launch.
        int inits_num=int.Parse(AppPlayerPrefs.getValue("Num_inits",AppPlayerPrefs.PARAM_TYPE.INT));
        if(inits_num>=5)
        {
           Rate_GUI.show();
        }
        else if(inits_num!=-1)
        {
           inits_num++;
           AppPlayerPrefs.recordValue("Num_inits",inits_num.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
        }
        
        Main_GUI.show();
        DailyReward_GUI.show();

        // A finished intro goes straight to Tutorial1, which passes quickly through any stages
        // whose flags are already set.
        if(!b_intro_end)
        {
             StartCoroutine(IntroScene());
        }
        else
        {
             StartCoroutine(Tutorial1());
        }

        // This must stay after the first-run status values and the staff swap.
        Params.updateExtra(false); //Must be called after full initialization of the values in ItemsActivity
        
        // The bag capacity is held only in memory, so a bought bag has to be applied again on
        // every start.
        if(AppPlayerPrefs.getValue("explorer_bag_purchased",AppPlayerPrefs.PARAM_TYPE.INT)=="1")
        {
            setBigBag();
        }

        // These three loops never end on their own and run as long as this component does.
        StartCoroutine(lanternCoroutine());
        StartCoroutine(MusicCoroutine());
        StartCoroutine(RewardAdviceCoroutine());

        Advertisement.Initialize("YOUR_GAME_ID");
	}
	
	// Update is called once per frame
	void Update () 
    {
    }

    /// <summary>
    /// Raises the global inventory cap and updates the bag display. The purchase itself is
    /// persisted separately through the explorer_bag_purchased pref.
    /// </summary>
    public void setBigBag()
    {
        b_big_bag=true;
        Params.MAX_INVENTORY_ITEMS=Params.BIG_BAG_ITEMS;
        Main_GUI.setBigBag();
    }

    public void TypeTextMessage(string message,int emotion=0,int character=0)
    {
        Main_GUI.TypeTextMessage(message,emotion,character);
    }

    /// <summary>
    /// Stores the exit time in last_ini_time, in the same epoch-seconds form that Start writes on
    /// first launch.
    /// </summary>
    void OnApplicationQuit()
    {
        int new_time=(int)System.DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

        AppPlayerPrefs.recordValue("last_ini_time",new_time.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
    }

    /// <summary>
    /// On mobile an app can be closed while paused without OnApplicationQuit being called, so the
    /// timestamp is also saved on every pause.
    /// </summary>
    void OnApplicationPause (bool b_pause) 
    {
        if(b_pause)
        {
            int new_time=(int)System.DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            AppPlayerPrefs.recordValue("last_ini_time",new_time.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
        }
    }

    //--- Tools ----//
    public void enableCraftRecipe(string key,bool b_notify=true)
    {
        // Tool keys (names in Params.Tool) unlock a per-level recipe. The target level is the
        // stored _LV plus one, or one more if that level is already on. Example: HAMMER_LV "1"
        // checks HAMMER2_enabled; if it is "1", HAMMER3_enabled is written instead. Only one level
        // is skipped and there is no upper bound.
        if(Enum.IsDefined(typeof(Params.Tool), key))
        {
            int tool_lv=(int.Parse(AppPlayerPrefs.getValue(key+"_LV",AppPlayerPrefs.PARAM_TYPE.INT)))+1;

            if(AppPlayerPrefs.getValue(key+tool_lv.ToString()+"_enabled",AppPlayerPrefs.PARAM_TYPE.INT)=="1")
            {
                tool_lv++;
            }
            AppPlayerPrefs.recordValue(key+tool_lv.ToString()+"_enabled","1",AppPlayerPrefs.PARAM_TYPE.INT);

            if(b_notify)
            {
                notify_controller.showNotify(key);
            }
        }
        else if(AppPlayerPrefs.getValue(key+"_enabled",AppPlayerPrefs.PARAM_TYPE.INT)!="1")
        {
            AppPlayerPrefs.recordValue(key+"_enabled","1",AppPlayerPrefs.PARAM_TYPE.INT);

            if(b_notify)
            {
                notify_controller.showNotify(key);
            }
        }
        // Experience is raised on every call, including repeats that unlock nothing new.
        Params.increaseExpPercent(0.03f);
    }

    public bool checkCraftRecipe(string key)
    {
        // True only when the stored value parses to 1. Tool recipes are stored with their level in
        // the key, so callers pass for example "HAMMER2".
        if(int.Parse(AppPlayerPrefs.getValue(key+"_enabled",AppPlayerPrefs.PARAM_TYPE.INT))==1)
        {
            return true;
        }
        return false;
    }

    public void showLevelUp()
    {
        // The maxima are recomputed before cureCharacter and updateEnergy, so restoring by 10000
        // is measured against the new maximum values.
        LevelUp_GUI.show();

        scenario_manager.character.calculateMaxPV();
        scenario_manager.character.calculateMaxPE();
        scenario_manager.character.cureCharacter (10000);
        scenario_manager.character.updateEnergy (10000);
    }

    public void updateExp()
    {
        Main_GUI.updateExp();
    }

    //--- Utils ----//
    public void getTemperature()
    {
        // Cells are numbered row by row, so the integer division gives the world row, and row 0 is
        // the coldest. Rows outside 0 to 11 match no branch and keep the previous call's
        // temperature as the base.
        int row=getInstance().scenario_manager.current_cell/Params.WORLD_SIZE;
        if(row==0)
        {
            temperature=-10;
        }
        else if(row==1)
        {
            temperature=0;
        }
        else if(row==2)
        {
            temperature=5;
        }
        else if(row==3)
        {
            temperature=10;
        }
        else if(row==4)
        {
            temperature=12;
        }
        else if((row==5)||(row==6))
        {
            temperature=15;
        }
        else if((row==7)||(row==8))
        {
            temperature=20;
        }
        else if((row==9))
        {
            temperature=25;
        }
        else if((row==10))
        {
            temperature=35;
        }
        else if((row==11))
        {
            temperature=40;
        }

        // Example: row 2 at night in rain gives 5 - 10 - 5 = -10 before the random offset.
        if(climate.b_day==false)
        {
            temperature=temperature-10;
        }

        if(climate.b_rain==true)
        {
            temperature=temperature-5;
        }

        // The integer overload of Random.Range excludes its upper bound, so the offset is -3 to 2
        // and the example above ends between -13 and -8.
        temperature=temperature+UnityEngine.Random.Range (-3,3);
    }

    public void updateTool(Params.Tool tool)
    {
        // Raises the stored level by one, capped at 3. A call at level 3 rewrites 3 and repeats
        // the level 3 unlocks, which for non-tool keys only add experience.
        int tool_lv=(int.Parse(AppPlayerPrefs.getValue(tool.ToString()+"_LV",AppPlayerPrefs.PARAM_TYPE.INT)))+1;

        if(tool_lv>3)
        {
            tool_lv=3;
        }
        AppPlayerPrefs.recordValue(tool.ToString()+"_LV",tool_lv.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);

        // Only the hammer unlocks recipes here. Each hammer level enables its own set of buildable
        // items.
        if(tool==Params.Tool.HAMMER)
        {
            if(tool_lv==1)
            {
                enableCraftRecipe("WOOD_STAIRS");
            }
            else if(tool_lv==2)
            {
                enableCraftRecipe("WOOD_BRIDGE");
                enableCraftRecipe("WELL");
                enableCraftRecipe("ROPE");
                enableCraftRecipe("TENT");
            }
            else if(tool_lv==3)
            {
                enableCraftRecipe("STONE_BRIDGE");
                enableCraftRecipe("STONE_STAIRS");
                enableCraftRecipe("SILVER");
            }
        }
    }

    public void loadBattery()
    {
        // Refills both the stored battery level and the in-memory copy to 100.
        AppPlayerPrefs.recordValue("battery_level","100",AppPlayerPrefs.PARAM_TYPE.INT);
        bat_value=100;
    }

    public void StartFishing(int id_bait)
    {
        // The coroutine runs up to its first yield before the next line, but Fishing_GUI is shown
        // only after 0.5 s, so id_bait is set before the GUI appears.
        StartCoroutine (WaitForFish());
        Fishing_GUI.id_bait=id_bait;
    }

    IEnumerator WaitForFish()
    {
        // Each fade is followed by a 0.5 s wait, so the camera and GUI swaps happen while the
        // screen is faded.
        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);
        Main_GUI.hide();
        Visor3DActivity.getInstance().cam.SetActive(false);
        character.fishing_cam.SetActive(true);
        Fishing_GUI.show();
        // Checks once per frame until FishingGUI sets end_fishing.
        while(Fishing_GUI.end_fishing==false)
        {
            yield return new WaitForEndOfFrame();   
        }

        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);
        EndFishing();
    }

    public void EndFishing()
    {
        // Status warnings are hidden only when the need is above its threshold (10, or 5 for
        // thirst). Warnings at or below it stay visible after fishing.
        Main_GUI.show();

        if(character.current_HUNGRY>10)
        {
            character.hungry_st.SetActive(false);
        }
        if(character.current_THIRST>5)
        {
            character.thirsty_st.SetActive(false);
        }
        if(character.current_COLD>10)
        {
                character.cold_st.SetActive(false);
        }
        if(character.current_TIREDNESS>10)
        {
                character.tiredness_st.SetActive(false);
        }
        Visor3DActivity.getInstance().cam.SetActive(true);
        character.fishing_cam.SetActive(false);
        Fishing_GUI.hide();
    }

    public void UpdateNightAfraid()
    {
        // Checks run in priority order. An inhabited cell is never frightening. The four listed
        // cells are frightening by day as well, unless their structure grid holds code 17 or 20.
        // Otherwise daytime is safe. At night the same codes help only when heavy rain is
        // inactive.
        int cell=scenario_manager.current_cell;
        if(Map_GUI.isHabited(cell))
        {
            b_night_afraid=false;
        }
        else if((cell==52)||(cell==53)||(cell==54)||(cell==41))
        {
            b_night_afraid=true;
            // Scans all CELL_SIZE × CELL_SIZE structure entries and stops at the first match.
            for(int i=0;i<Params.CELL_SIZE*Params.CELL_SIZE;i++)
            {
                if((scenario_manager.cell.structure[i]==17)||(scenario_manager.cell.structure[i]==20))
                {
                     b_night_afraid=false;
                    break;
                }
            }
        }
        else if(climate.b_day)
        {
            b_night_afraid=false;
        }
        else
        {
            b_night_afraid=true;
            for(int i=0;i<Params.CELL_SIZE*Params.CELL_SIZE;i++)
            {
                if((scenario_manager.cell.structure[i]==17)||(scenario_manager.cell.structure[i]==20))
                {
                    if(climate.rain_heavy.activeSelf==false)
                    {
                        b_night_afraid=false;
                    }
                    break;
                }
            }
        }
    }

    IEnumerator lanternCoroutine()
    {
        // The battery level is read from prefs once at start, then re-read on every tick while the
        // lantern is on, so external writes to battery_level are picked up.
        bat_value=int.Parse(AppPlayerPrefs.getValue("battery_level",AppPlayerPrefs.PARAM_TYPE.INT));
        while(true)
        {
            // One tick every 7 s.
            yield return new WaitForSeconds(7f);
            // Holding a BATTERY refills to 100 and ends this coroutine for the session, so the
            // lantern stops draining until the next launch.
            if(ItemsActivity.getInstance().getInventoryNumObject("BATTERY")>0)
            {
                loadBattery();
                break;
            }
            if(Main_GUI.b_lantern)
            {
                bat_value=int.Parse(AppPlayerPrefs.getValue("battery_level",AppPlayerPrefs.PARAM_TYPE.INT));
                // Drains 1 per tick while the lantern is on: a full battery lasts 100 ticks, about
                // 700 s.
                bat_value--;
                if(bat_value<0)
                {
                    bat_value=0;
                }
                AppPlayerPrefs.recordValue("battery_level",bat_value.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
                // At zero the lantern is switched off through the GUI toggle and a message is
                // shown. Later ticks stay at 0 without repeating this while the lantern stays off.
                if(bat_value==0)
                {
                    Main_GUI.toogleLantern();
                    TypeTextMessage(Language.Get("battery_off","Mun_dialog"),emotion:6);
                }
            }
        }
    }

    IEnumerator MusicCoroutine()
    {
        // After a 1 s start delay, the day/night state is checked once per second.
        yield return new WaitForSeconds(1f);
        while(true)
        {
            yield return new WaitForSeconds(1f);
            if(climate.b_day)
            {
                // At each switch only the opposite theme is stopped. A new track starts only when
                // both music channels are idle, so any other music playing is left to finish.
                if(SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Ankora_night_theme))
                {
                    SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Ankora_night_theme,true);
                }
                if(!SoundManagerActivity.getInstance().channelMusic1.isPlaying&&!SoundManagerActivity.getInstance().channelMusic2.isPlaying)
                {
                    // Before the intro has ended a daytime tick with idle channels plays nothing;
                    // the next tick checks again. Night ticks never reach this check.
                    if(!b_intro_end)
                    {
                        continue;
                    }
                    if(climate.b_rain)
                    {
                        SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Rainy_day_theme,0f,false,0.5f);
                    }
                    else
                    {
                        SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Ankora_day_theme,0f,false,0.5f);
                    }
                }
            }
            else
            {
                if(SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Ankora_day_theme))
                {
                    SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Ankora_day_theme,true);
                }
                // Night music starts regardless of b_intro_end, unlike the day branch.
                if(!SoundManagerActivity.getInstance().channelMusic1.isPlaying&&!SoundManagerActivity.getInstance().channelMusic2.isPlaying)
                {
                    SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Ankora_night_theme,0f,false,0.5f);
                }
            }
        }
    }

    /*Advice rewaded*/

    public void ClaimRunes()
    {
        StartCoroutine(WaitForClaim());
    }

    /*Corroutines*/

    IEnumerator RewardAdviceCoroutine()
    {
        while(true)
        {
            // An offer appears after a random delay, then stays for REWARD_TIME, and the slot is
            // hidden whether or not the ad was watched.
            yield return new WaitForSeconds(UnityEngine.Random.Range(Params.REWARD_TIME_MIN, Params.REWARD_TIME_MAX));
            ShowRewardAdvice();
            yield return new WaitForSeconds(Params.REWARD_TIME);
            Main_GUI.ad_slot.SetActive(false);
        }
    }

    IEnumerator IntroScene()
    {
        // The sun and moon audio sources are disabled during the intro and not re-enabled in this
        // coroutine.
        climate.sun_GO.GetComponent<AudioSource>().enabled=false;
        climate.moon_GO.GetComponent<AudioSource>().enabled=false;

        yield return new WaitForSeconds(1f);
        
        // After 1 s, waits until the initial menu clears, then 3 s more before ending quest 0
        // stage 0.
        while(b_ini_menu==true)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(3f);
        QuestActivity.getInstance().ForceEndQuest(0,0);
    }

    public void EndScene()
    {
        StartCoroutine(WaitForEndScene());
    }

    IEnumerator WaitForEndScene()
    {
        // Ending sequence: fade, main theme, end-scene panel, force-ending quest 56 stage 2,
        // waiting for the GUI message queue to empty, then fade out and quit. At least 10.5 s pass
        // before Quit.
        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);
        
        // b_intro_end is cleared here, which also keeps MusicCoroutine from starting day music
        // on a daytime tick with idle channels.
        b_intro_end=false;
        Main_GUI.show();
        SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Main_theme,loop:true,delay:0.5f);
        Main_GUI.end_scene_GO.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        
        QuestActivity.getInstance().ForceEndQuest(56,2);
        yield return new WaitForSeconds(1.5f);

        while(Main_GUI.queue_cnt>0)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(5f);

        Visor3DActivity.getInstance().FadeOut();
        yield return new WaitForSeconds(2f);
        Quit();
    }

    public void EndIntro()
    {
        StartCoroutine(EndIntroCoroutine());
    }

    IEnumerator EndIntroCoroutine()
    {
        // Player actions stay locked for 3.5 + 0.5 + 2 = 6 s while the spaceship animation and
        // explosion play.
        character.b_action_locked=true;
        Main_GUI.spaceship_anim.Play();
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.spaceship,volume:0.3f);
        yield return new WaitForSeconds(3.5f);

        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);
        
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.big_explosion,0f,false,1f);
        // Saving intro_end means the next launch skips the intro and goes straight to Tutorial1.
        AppPlayerPrefs.recordValue("intro_end","1",AppPlayerPrefs.PARAM_TYPE.INT);

        SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Mun_theme,0f,false,0.5f);

        b_intro_end=true;

        Main_GUI.show();
        yield return new WaitForSeconds(2f);
        character.b_action_locked=false;
        StartCoroutine(Tutorial1());
    }

    IEnumerator Tutorial1()
    {
        // Each stage below waits on a prefs flag that other code sets to "1". Stages already
        // completed on an earlier run fall through immediately, which lets the tutorial resume
        // where it stopped.
        if(AppPlayerPrefs.getValue("pantry_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")//First time
        {  
            QuestActivity.getInstance().ForceEndQuest(0,1);
        }

        // The arrow is shown only after the current dialog finishes typing.
        while(Main_GUI.b_typing_text==true)
        {
            yield return new WaitForEndOfFrame();
        }

        tuto_step=1;
        ShowTutoArrow(new Vector3(-3.28f,6.21f,-2.67f));

        while(AppPlayerPrefs.getValue("pantry_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            yield return new WaitForEndOfFrame();
        }

        tuto_step=2;
        HideTutoArrow();

        if(AppPlayerPrefs.getValue("map_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            TypeTextMessage(Language.Get("start_exploration","Mun_dialog"),emotion:5);
            Main_GUI.bag_GO.SetActive(true);
            Main_GUI.map_GO.SetActive(true);
            Main_GUI.showTutoArrow(Main_GUI.map_GO.transform.position+new Vector3(20,0,0));
        }

        while(AppPlayerPrefs.getValue("map_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            yield return new WaitForEndOfFrame();
        }

        Main_GUI.hideTutoArrow();
        tuto_step=3;

        if(AppPlayerPrefs.getValue("direction_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            
            ShowTutoArrow(new Vector3(6.24f,3.6f,-4f));
             TypeTextMessage(Language.Get("go_to_east","Mun_dialog"),emotion:5);
        }

        while(AppPlayerPrefs.getValue("direction_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            yield return new WaitForEndOfFrame();
        }

        tuto_step=4;
        HideTutoArrow();

        // The chest stage has no hint of its own; it only waits for chest_tuto.
        while(AppPlayerPrefs.getValue("chest_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            yield return new WaitForEndOfFrame();
        }

        tuto_step=5;

        if(AppPlayerPrefs.getValue("stairs_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            MainActivity.getInstance().ShowTutoArrow(new Vector3(2f,3.35f,0f));

            // Until the stairs step is done, waits for the player to reach scenario node 44 before
            // pointing at the tool icon.
            while(scenario_manager.current_node!=44)
            {  
                yield return new WaitForEndOfFrame();
            }
        }
        
        tuto_step=6;
        if(AppPlayerPrefs.getValue("stairs_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            Main_GUI.showTutoArrow(Main_GUI.tool_icon.transform.position-new Vector3(20,0,0),true);
        }

        while(AppPlayerPrefs.getValue("stairs_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="0")
        {  
            yield return new WaitForEndOfFrame();
        }
        HideTutoArrow();

        tuto_step=7;
        //End of Tutorial 1
    }

    public void ShowRewardedAd()
    {
        // Nothing happens if no rewarded video is ready. Otherwise the reward is granted through
        // HandleShowResult.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public void ShowSleepAd()
    {
        StartCoroutine(waitForSleepVideoAd());
    }

    /// <summary>
    /// Shows the same rewarded placement after 0.5 s, but with no result callback, so no item is
    /// granted.
    /// </summary>
    IEnumerator waitForSleepVideoAd()
    {
        yield return new WaitForSeconds(0.5f);
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo");
        }

    }

    /*Arrow Tuto*/
    public void ShowTutoArrow(Vector3 pos)
    {
        // Does nothing if Awake did not find the arrow.
        if(tuto_arrow!=null)
        {
            tuto_arrow.SetActive(true);
            tuto_arrow.transform.position=pos;
        }
    }

    public void HideTutoArrow()
    {
        tuto_arrow.SetActive(false);
    }

    public void ShowRewardAdvice()
    {
        // A new offer is built only when none is visible and a video is ready. Both size and type
        // are uniform over 0 to 9, so each type value carries 10 percent.
        if((Main_GUI.ad_slot.activeSelf==false)&&(Advertisement.IsReady("rewardedVideo")))
        {
            int size=UnityEngine.Random.Range(0, 10);
            int type=UnityEngine.Random.Range(0, 10);
            ad_number=0;
            ad_key=string.Empty;

            // Below level 8 the common table is always used. From 8 to 17 it is used half the
            // time. Example: level 10, size 7, type 5 gives the second table, where 5 falls in the
            // 4 to 6 band: METAL ×2.
            if(ItemsActivity.getInstance().getStatusParam("LEVEL")<18)
            {
                if((size<5)||(ItemsActivity.getInstance().getStatusParam("LEVEL")<8))
                {
                    if(type<3)
                    {
                        ad_key="WOOD";
                        ad_number=15;
                    }
                    else if(type<5)
                    {
                        ad_key="ROPE";
                        ad_number=3;
                    }
                    else if(type<7)
                    {
                        ad_key="BREAD";
                        ad_number=3;
                    }
                    else if(type<8)
                    {
                        ad_key="SOIL";
                        ad_number=5;
                    }
                    else if(type<9)
                    {
                        ad_key="TENT";
                        ad_number=1;
                    }
                    else if(type<10)
                    {
                        ad_key="WATER_BOTTLE";
                        ad_number=2;
                    }
                }
                else
                {
                     if(type<4)
                    {
                        ad_key="SNACK";
                        ad_number=3;
                    }
                    else if(type<7)
                    {
                        ad_key="METAL";
                        ad_number=2;
                    }
                    else if(type<10)
                    {
                       ad_key="COIN";
                        ad_number=100;
                    }
                }
            }
            else
            {
                // From level 18 the common table changes and the other half of draws use a
                // ten-entry rare table, one item per type value.
                if(size<5)
                {
                    if(type<3)
                    {
                        ad_key="WOOD";
                        ad_number=15;
                    }
                    else if(type<5)
                    {
                        ad_key="ROPE";
                        ad_number=3;
                    }
                    else if(type<7)
                    {
                        ad_key="WHEAT";
                        ad_number=2;
                    }
                    else if(type<8)
                    {
                        ad_key="STRAWBERRY";
                        ad_number=1;
                    }
                    else if(type<9)
                    {
                        ad_key="TENT";
                        ad_number=1;
                    }
                    else if(type<10)
                    {
                        ad_key="WATER_BOTTLE";
                        ad_number=2;
                    }
                }
                else
                {
                    if(type<1)
                    {
                        ad_key="PINEAPPLE";
                        ad_number=1;
                    }
                    else if(type<2)
                    {
                        ad_key="ICECREAM";
                        ad_number=1;
                    }
                    else if(type<3)
                    {
                        ad_key="SILVER_KEY";
                        ad_number=1;
                    }
                    else if(type<4)
                    {
                        ad_key="HEALTH_POTION";
                        ad_number=2;
                    }
                    else if(type<5)
                    {
                        ad_key="ENERGY_POTION";
                        ad_number=2;
                    }
                    else if(type<6)
                    {
                        ad_key="ADVENTURE_POTION";
                        ad_number=1;
                    }
                    else if(type<7)
                    {
                        ad_key="SILVER";
                        ad_number=1;
                    }
                    else if(type<8)
                    {
                        ad_key="GEM";
                        ad_number=1;
                    }
                    else if(type<9)
                    {
                        ad_key="CHOCOLATE";
                        ad_number=1;
                    }
                    else if(type<10)
                    {
                       ad_key="COIN";
                        ad_number=150;
                    }
                }
            }

            // Fills the offer slot with the item icon, "+amount" and the localized word for free
            // in capitals.
            Main_GUI.ad_icon.sprite=Main_GUI.getItemIcon(ad_key);
            Main_GUI.ad_text.text="+"+ad_number.ToString();
            Main_GUI.ad_free.text=Language.Get ("free","General").ToUpper();
            Main_GUI.ad_slot.SetActive(true);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a fully watched ad grants the reward, using whatever ad_key and ad_number hold when
        // the callback arrives. Skipped or failed ads leave the slot visible.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                ItemsActivity.getInstance().addInventoryNumObject(ad_key,ad_number,true);
                Main_GUI.ad_slot.SetActive(false);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                
                break;
        }
    }

    IEnumerator WaitForClaim()
    {
        // The fade and rune update wait until the dialog line has finished typing.
        TypeTextMessage(Language.Get("ank_runes_return","Mun_dialog"),emotion:1);
        while(Main_GUI.b_typing_text)
        {
            yield return new WaitForEndOfFrame();
        }
        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);
        runes_location_controller.UpdateRunes();
    }

    public string getANKName(int id_ANK)
    {
        // Indexes 0 and 15 to 18 are localized; the rest are fixed names. Any id outside 0 to 18
        // throws IndexOutOfRangeException, and the array is rebuilt on every call.
        string[] ank_names=new string[19];
        ank_names[0]= Language.Get ("merchant","General").ToUpper();
        ank_names[1]="SAKARI";
        ank_names[2]="HUTE";
        ank_names[3]="UMI";
        ank_names[4]="NODIN";
        ank_names[5]="YANA";
        ank_names[6]="KEME";
        ank_names[7]="KODA";
        ank_names[8]="LOOTAH";
        ank_names[9]="HARVIR";
        ank_names[10]="TADI";
        ank_names[11]="HUSLU";
        ank_names[12]="NIDAWI";
        ank_names[13]="WAHKAN";
        ank_names[14]="ADAHY";
        ank_names[15]= Language.Get ("harvor_n","General").ToUpper();
        ank_names[16]= Language.Get ("harvor_e","General").ToUpper();
        ank_names[17]= Language.Get ("harvor_s","General").ToUpper();
        ank_names[18]= Language.Get ("harvor_w","General").ToUpper();
        return ank_names[id_ANK];
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void ResetGame()
    {
        // Repeated calls are ignored until waitForQuit clears the flag about 3 s later.
        if(b_reseting==false)
        {
            b_reseting=true;
            //Save some purchases before delete playerprefs
            bool periapt_b=false;
            bool battery_b=false;
            bool bow_b=false;
            bool teletransporter_b=false;

            // Purchases are captured before prefs and save files are erased, then granted again on
            // the empty save.
            if(ItemsActivity.getInstance().getInventoryNumObject("PERIAPT")>0)
            {   
                periapt_b=true;
            }
            if(ItemsActivity.getInstance().getInventoryNumObject("BATTERY")>0)
            {   
                battery_b=true;
            }
            if(ItemsActivity.getInstance().getInventoryNumObject("TELEPORTER")>0)
            {   
                teletransporter_b=true;
            }
            if(AppPlayerPrefs.getValue("hunter_bow_purchased",AppPlayerPrefs.PARAM_TYPE.INT)=="1")
            {   
                bow_b=true;
            }

            // Deletes every PlayerPrefs key, not only the AppPlayerPrefs values used here.
            PlayerPrefs.DeleteAll();
            DataActivity.getInstance().deleteFiles();

            if(periapt_b)
            {   
                ItemsActivity.getInstance().addInventoryNumObject("PERIAPT",1,false);
                AppPlayerPrefs.recordValue("periapt_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
            }
            if(battery_b)
            {   
                ItemsActivity.getInstance().addInventoryNumObject("BATTERY",1,false);
                AppPlayerPrefs.recordValue("battery_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
            }
            // The bag pref has already been erased, so the in-memory flag is the record of the
            // purchase.
            if(b_big_bag)
            {   
                AppPlayerPrefs.recordValue("explorer_bag_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
            }
            if(teletransporter_b)
            {   
                ItemsActivity.getInstance().addInventoryNumObject("TELEPORTER",1,false);
                AppPlayerPrefs.recordValue("teleporter_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
            }
            if(bow_b)
            {   
                // Assuming the erased level reads as 0, this sequence enables BOW1, raises BOW_LV
                // to 1, then enables BOW2, and the last call skips the already enabled level 2 to
                // enable BOW3.
                MainActivity.getInstance().enableCraftRecipe("BOW",false);
                MainActivity.getInstance().updateTool(Params.Tool.BOW);
                MainActivity.getInstance().enableCraftRecipe("BOW",false);
                MainActivity.getInstance().enableCraftRecipe("BOW",false);
                MainActivity.getInstance().enableCraftRecipe("ARROW",false);
                AppPlayerPrefs.recordValue("hunter_bow_purchased","1",AppPlayerPrefs.PARAM_TYPE.INT);
            }
            StartCoroutine(waitForQuit());

        }
    }

    IEnumerator waitForQuit ()
    {
        // Three seconds pass before the app quits after a reset.
        yield return new WaitForSeconds(3);
        b_reseting=false;
        Quit();
    }
}
