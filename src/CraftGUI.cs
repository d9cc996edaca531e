/*
 * Builds a table of crafting and cooking recipes and runs a paged window where the player picks an
 * item, sees whether the inventory holds enough materials, and creates it. Awake fills the recipes
 * list. show, or one of its wrappers, picks crafting or cooking mode through b_cook and loads page
 * 1. loadPage fills the slot buttons from the current page's key array, using saved levels and
 * known-recipe checks. SelectRecipe records object_key and object_level, which
 * CheckDetailMaterials and CreateItem then read, so a recipe must be selected before either runs.
 * Crafting page 1 is special: its tools are upgraded one level at a time, while every other page
 * makes a chosen count of plain items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// Unity calls Awake before Start, so the recipe table exists before Start hides the window and
/// before any show or loadPage call reads it.
/// </summary>
public class CraftGUI : Gui
{

    /// <summary>
    /// One-based page index. loadPage recognises only 1 to 3, and nextPage and prevPage do no
    /// bounds check, so only the visibility of the navigation buttons keeps it in range.
    /// </summary>
    int current_page = 1;
    /// <summary>
    /// Read by show and nextPage: num_pages when crafting, num_cooking_pages when cooking. A count
    /// of 1 hides the next button when the window opens.
    /// </summary>
    int num_pages = 3;
    int num_cooking_pages = 3;

    public GameObject next_btn;
    public GameObject prev_btn;
    /// <summary>
    /// loadPage switches on as many slots as the page has keys and switches off the rest, so pages
    /// of up to ten keys need at least ten entries. Each slot's children are used by index: 0 is
    /// shown for upgradable tools, 1 is the name text, 2 is the icon image, 3 is shown at a tool's
    /// top level, and 4 is a cover whose child 1 holds a text.
    /// </summary>
    public GameObject[] slots; //  0 to 9

    public Text title_text;
    public Text category_text;
    public Text need_more_mat_text;
    public Text close_btn_text;
    public Text create_btn_text;
    public Text details_cnt;
    public Text shop_text;

    public GameObject Craft_detail_panel;

    /// <summary>
    /// Filled once in Awake and searched by getRecipeByName. Each Recipe is built from an array of
    /// material lists that the code indexes by level. Leveled tools have three lists, for levels 0
    /// to 2; everything else has one list at index 0.
    /// </summary>
    public List<Recipe> recipes = new List<Recipe>();

    /// <summary>
    /// Keys for crafting page 1. loadPage reads each key's KEY_LV value and shows the next level.
    /// CreateItem parses these keys into Params.Tool, so each must also be a name in that enum.
    /// </summary>
    private string[] page1_keys = new string[9] { "SHOVEL", "HAMMER", "PICKAXE", "SAW", "HOE",
                                                    "BOW", "SPEAR", "SICKLE", "MAGIC_STAFF"};

    /// <summary>
    /// Keys for crafting page 2. This page and every page except crafting page 1 is crafted in
    /// batches and shown without a level.
    /// </summary>
    private string[] page2_keys = new string[9] { "THREAD", "ROPE", "FABRIC", "COAT", "FISHINGROD",
                                                    "CAULDRON", "ARROW", "TENT", "STRAW" };

    /// <summary>
    /// Ten keys, the most any page has, which sets the minimum length of slots.
    /// </summary>
    private string[] page3_keys = new string[10] { "BATTLE_FEATHER", "FRAGANCE", "GOLD", "GOLDEN_FEATHER", "NECKLACE",
                                                    "RING", "SILVER", "TIARA", "TIE", "PAINT" };

    /// <summary>
    /// Cooking page 1. The cooking pages use the same slot handling as crafting pages 2 and 3, and
    /// CreateItem plays the cooking sound for items from cooking pages 1 and 2.
    /// </summary>
    private string[] cook_page1_keys = new string[10] { "BREAD", "CHEESE", "PIZZA", "ROASTED_VEGETABLES", "SALAD",
                                                    "VEGETABLES_SOUP", "MEAT_STEW", "FISH_SOUP", "SUSHI", "FISH_SKEWER"};

    private string[] cook_page2_keys = new string[10] { "PIE", "BISCUIT", "FRUIT_COMBO", "CAKE", "CANDY",
                                                    "DONUT", "WINE", "JUICE", "FLAN", "ICECREAM" };

    /// <summary>
    /// Items from this page get the potion sound and the create_potion analytics event in
    /// CreateItem.
    /// </summary>
    private string[] cook_page3_keys = new string[8] { "ADVENTURE_POTION", "ANGEL_POTION", "ENERGY_POTION", "HEALTH_POTION", "LEAFS_POTION",
                                                    "LEVEL_POTION", "LOVE_POTION", "LUCK_POTION" };


    /// <summary>
    /// Batch size for the selected non-tool item. onMore and onMinus keep it between 1 and 99. It
    /// multiplies each material's required number and the number of items given. Tool upgrades
    /// always use 1.
    /// </summary>
    int num_object_result = 1;

    public CraftGUI()
    {

    }

    /// <summary>
    /// Three slots are enough because every recipe lists one to three materials.
    /// CheckDetailMaterials hides slots 1 and 2, then shows one slot per material.
    /// </summary>
    public GameObject[] source_slots;
    public GameObject result_slot;

    /// <summary>
    /// CheckDetailMaterials shows these alternately: Mun1 when all materials are present, Mun2 with
    /// the not-enough-materials text otherwise.
    /// </summary>
    public GameObject Mun1;
    public GameObject Mun2;
    public GameObject create_btn;
    public GameObject close_btn;
    public GameObject more_detail_btn;
    public GameObject minus_detail_btn;

    public GameObject deco_craft;
    public GameObject deco_kitchen;

    public DescriptionGUI Description_GUI;
    /// <summary>
    /// False for the crafting pages, true for cooking. showCraft sets it before show, and
    /// showWindMillCraft forces it true after show.
    /// </summary>
    bool b_cook = false;
    /// <summary>
    /// Icon given to slots whose recipe the player does not know yet.
    /// </summary>
    public Sprite incognit_sprite;

    /// <summary>
    /// Key and saved level of the recipe open in the detail panel, set by SelectRecipe.
    /// object_level indexes the recipe's material lists.
    /// </summary>
    string object_key;
    int object_level;
    /// <summary>
    /// When this is inactive, as after showWindMillCraft, CloseCraftDetail hides the whole GUI
    /// instead of only the detail panel.
    /// </summary>
    public GameObject craft_window;

    /// <summary>
    /// Resets to page 1 and sets decor, titles and page keys from b_cook, so b_cook must already
    /// hold the wanted mode when this runs.
    /// </summary>
    public void show()
    {
        base.show();
        current_page = 1;
        // Both branches give 3 pages.
        if (!b_cook)
        {
            num_pages = 3;
        }
        else
        {
            num_pages = 3;
        }
        shop_text.text = Language.Get("shop", "General").ToUpper();
        if (b_cook)
        {
            deco_craft.SetActive(false);
            deco_kitchen.SetActive(true);
            title_text.text = Language.Get("cook", "General").ToUpper();
            create_btn_text.text = Language.Get("cook", "General").ToUpper();

        }
        else
        {
            deco_craft.SetActive(true);
            deco_kitchen.SetActive(false);
            title_text.text = Language.Get("craft", "General").ToUpper();
            create_btn_text.text = Language.Get("craft", "General").ToUpper();
        }

        close_btn_text.text = Language.Get("close", "General").ToUpper();

        // Page 1 never has a previous page. The next button is hidden only when the mode has a
        // single page; otherwise its state is left as it is.
        prev_btn.SetActive(false);
        if ((!b_cook && num_pages == 1) || (b_cook && num_cooking_pages == 1))
        {
            next_btn.SetActive(false);
        }

        // Any detail panel left open from an earlier visit is closed before the page is filled.
        Craft_detail_panel.SetActive(false);

        loadPage(current_page);
    }

    /// <summary>
    /// Sets the mode before calling show, because show reads b_cook for decor, titles and page
    /// keys.
    /// </summary>
    public void showCraft(bool _b_cook = false){
        b_cook = _b_cook;
        show();
    }

    /// <summary>
    /// Opens only the detail panel for FLOUR. show runs with whatever mode b_cook already held.
    /// Setting b_cook true afterwards makes SelectRecipe and CreateItem take the batch path. Hiding
    /// craft_window makes CloseCraftDetail close the whole GUI. FLOUR is in no page key array, so
    /// within this class it is reached only through the id 100 that SelectRecipe checks.
    /// </summary>
    public void showWindMillCraft(){
        show();
		b_cook = true;
        craft_window.SetActive(false);
        deco_craft.SetActive(false);
        deco_kitchen.SetActive(false);

		create_btn_text.text = Language.Get ("craft", "General").ToUpper ();

        SelectRecipe(100);
    }

    public void hide()
    {
        base.hide();
    }


    /// <summary>
    /// Advances without checking the upper bound; hiding the next button on the last page stops
    /// further calls. Example: in crafting with 3 pages, going from page 2 to 3 hides next and
    /// shows previous.
    /// </summary>
    public void nextPage()
    {
        current_page++;
        if ((!b_cook && current_page == num_pages) || (b_cook && current_page == num_cooking_pages))
        {
            next_btn.SetActive(false);
        }
        prev_btn.SetActive(true);
        loadPage(current_page);
    }

    /// <summary>
    /// Mirrors nextPage: reaching page 1 hides the previous button, and the next button is always
    /// shown again.
    /// </summary>
    public void prevPage()
    {
        current_page--;
        if (current_page == 1)
        {
            prev_btn.SetActive(false);
        }
        next_btn.SetActive(true);

        loadPage(current_page);
    }

    /// <summary>
    /// Builds the recipe table, with a new mats array before each recipe. Several materials are
    /// themselves recipe outputs, such as THREAD, FABRIC, ROPE, SILVER, GOLD, BREAD, CHEESE,
    /// FRAGANCE, CANDY, ROASTED_VEGETABLES and VEGETABLES_SOUP. Those items are therefore made in
    /// chains, for example LINEN to THREAD to FABRIC to TENT.
    /// </summary>
    void Awake()
    {
        List<Mat>[] mats;

        // The index is the tool's level before crafting. At SHOVEL_LV 0 the player pays 1 METAL
        // and 2 WOOD for level 1; at level 2 the cost is 2 DIAMOND and 3 WOOD for level 3.
        mats = new List<Mat>[3];
        mats[0] = new List<Mat>()
        {
             new Mat("METAL", 1),
             new Mat("WOOD", 2)
			};

        mats[1] = new List<Mat>()
        {
                new Mat("SILVER", 2),
                new Mat("WOOD", 3)
        };

        mats[2] = new List<Mat>()
        {
                new Mat("DIAMOND", 2),
                new Mat("WOOD", 3)
        };

        recipes.Add(new Recipe("SHOVEL", mats));

        mats = new List<Mat>[3];
        mats[0] = new List<Mat>()
        {
                new Mat("STONE", 2),
                new Mat("WOOD", 2)
        };

        mats[1] = new List<Mat>()
        {
                new Mat("METAL", 2),
                new Mat("WOOD", 3)
        };

        mats[2] = new List<Mat>()
        {
                new Mat("SILVER", 3),
                new Mat("WOOD", 3)
        };
        recipes.Add(new Recipe("HAMMER", mats));


        mats = new List<Mat>[3];
        mats[0] = new List<Mat>()
        {
                new Mat("METAL", 3),
                new Mat("WOOD", 2)
        };

        mats[1] = new List<Mat>()
        {
                new Mat("SILVER", 3),
                new Mat("WOOD", 3)
        };

        mats[2] = new List<Mat>()
        {
                new Mat("SILVER", 2),
                new Mat("DIAMOND", 1),
                new Mat("WOOD", 3)
        };
        recipes.Add(new Recipe("PICKAXE", mats));



        mats = new List<Mat>[3];
        mats[0] = new List<Mat>()
        {
                new Mat("METAL", 3),
                new Mat("WOOD", 2)
        };

        mats[1] = new List<Mat>()
        {
                new Mat("METAL", 2),
                new Mat("SILVER", 1),
                new Mat("WOOD", 3)
        };

        mats[2] = new List<Mat>()
        {
                  new Mat("SILVER", 1),
                  new Mat("DIAMOND", 2),
                  new Mat("WOOD", 3)
        };

        recipes.Add(new Recipe("SAW", mats));


        mats = new List<Mat>[3];
        mats[0] = new List<Mat>()
        {
                new Mat("METAL", 2),
                new Mat("WOOD", 2)
        };

        mats[1] = new List<Mat>()
        {
                new Mat("SILVER", 2),
                new Mat("METAL", 2),
                new Mat("WOOD", 3)
        };

        mats[2] = new List<Mat>()
        {
                new Mat("SILVER", 3),
                new Mat("DIAMOND", 1),
                new Mat("WOOD", 3)
        };

        recipes.Add(new Recipe("HOE", mats));



        mats = new List<Mat>[3];
        mats[0] = new List<Mat>()
        {
                new Mat("THREAD", 1),
                new Mat("WOOD", 2)
        };

        mats[1] = new List<Mat>()
        {
                new Mat("THREAD", 2),
                new Mat("METAL", 1),
                new Mat("WOOD", 3)
        };

        mats[2] = new List<Mat>()
        {
                new Mat("THREAD", 1),
                new Mat("SILVER", 2),
                new Mat("WOOD", 2)
        };


        recipes.Add(new Recipe("BOW", mats));




        mats = new List<Mat>[3];
        mats[0] = new List<Mat>()
        {
                new Mat("STONE", 1),
                new Mat("WOOD", 3)
        };

        mats[1] = new List<Mat>()
        {
                new Mat("SILVER", 3),
                new Mat("WOOD", 3),
                new Mat("METAL", 2)
        };

        mats[2] = new List<Mat>()
        {
                new Mat("DIAMOND", 2),
                new Mat("METAL", 3),
                new Mat("WOOD", 3)
        };

        recipes.Add(new Recipe("SPEAR", mats));


        // SICKLE and MAGIC_STAFF have a single list, so they are crafted only from level 0, and
        // loadPage treats level 1 as their top level.
        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("METAL", 3),
                new Mat("WOOD", 2)
        };

        recipes.Add(new Recipe("SICKLE", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FLAME", 1),
                new Mat("GREEN_LAYER", 1),
                new Mat("ICE_STAFF", 1)
        };


        recipes.Add(new Recipe("MAGIC_STAFF", mats));



        // From here on, each recipe has one list at index 0 and is crafted in batches.
        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("LINEN", 1)
                };
        recipes.Add(new Recipe("THREAD", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("LINEN", 2)
        };
        recipes.Add(new Recipe("ROPE", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("THREAD", 3)
        };
        recipes.Add(new Recipe("FABRIC", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("PEEL", 2),
                new Mat("THREAD", 2)
        };
        recipes.Add(new Recipe("COAT", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("THREAD", 1),
                new Mat("WOOD", 2)
        };
        recipes.Add(new Recipe("FISHINGROD", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("METAL", 3),
                new Mat("WOOD", 1)
        };
        recipes.Add(new Recipe("CAULDRON", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("THORNS", 3),
                new Mat("WOOD", 1),
                new Mat("FEATHER", 1)
        };
        // CreateItem gives 10 ARROW for each unit of the batch, not 1.
        recipes.Add(new Recipe("ARROW", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FABRIC", 1),
                new Mat("ROPE", 1),
                new Mat("WOOD", 1)
        };
        recipes.Add(new Recipe("TENT", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("WHEAT", 2)
        };
        recipes.Add(new Recipe("STRAW", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BLOOD", 1),
                new Mat("FEATHER", 1)
        };
        recipes.Add(new Recipe("BATTLE_FEATHER", mats));




        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BOTTLE", 1),
                new Mat("LAVENDER", 2),
                new Mat("VIOLET", 3)
        };
        recipes.Add(new Recipe("FRAGANCE", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("GOLD_STONE", 5)
        };
        recipes.Add(new Recipe("GOLD", mats));




        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("GOLD", 1),
                new Mat("FEATHER", 1)
        };
        recipes.Add(new Recipe("GOLDEN_FEATHER", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("JAW", 2),
                new Mat("THREAD", 1)
        };
        recipes.Add(new Recipe("NECKLACE", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("GOLD", 1),
                new Mat("SAPPHIRE", 1)
        };
        recipes.Add(new Recipe("RING", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("SILVER_STONE", 5)
        };
        recipes.Add(new Recipe("SILVER", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("GOLD", 1),
                new Mat("GEM", 1)
        };
        recipes.Add(new Recipe("TIARA", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FABRIC", 1),
                new Mat("FRAGANCE", 1)
        };
        recipes.Add(new Recipe("TIE", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("MUSHROOM_BLUE", 3),
                new Mat("GHOST_PAW", 1),
                new Mat("GRAPE", 1)
        };
        recipes.Add(new Recipe("PAINT", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FLOUR", 1),
				
        };
        recipes.Add(new Recipe("BREAD", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("MILK", 2),
				
        };
        recipes.Add(new Recipe("CHEESE", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BREAD", 1),
                new Mat("TOMATO", 3),
                new Mat("CHEESE", 1)
        };
        recipes.Add(new Recipe("PIZZA", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("EGG", 2),
                new Mat("GREEN_PEPPER", 1),
                new Mat("MUSHROOM_YELLOW", 1)
        };
        recipes.Add(new Recipe("ROASTED_VEGETABLES", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("CARROT", 3),
                new Mat("TOMATO", 2),
                new Mat("RADISH", 2)
        };
        recipes.Add(new Recipe("SALAD", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BROCOLLI", 1),
                new Mat("CARROT", 2),
                new Mat("MUSHROOM_BROWN", 2)
        };
        recipes.Add(new Recipe("VEGETABLES_SOUP", mats));




        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
				new Mat("MEAT", 1),
                new Mat("ROASTED_VEGETABLES", 2)
        };
        recipes.Add(new Recipe("MEAT_STEW", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("VEGETABLES_SOUP", 1),
                new Mat("FISH3", 2),
                new Mat("RICE", 1)
        };
        recipes.Add(new Recipe("FISH_SOUP", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FISH1", 1),
                new Mat("FISH2", 1),
                new Mat("CLAMP", 1)
        };
        recipes.Add(new Recipe("FISH_SKEWER", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("RICE", 1),
				new Mat("FISH4", 1)
        };
        recipes.Add(new Recipe("SUSHI", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FLOUR", 1),
                new Mat("MILK", 1),
                new Mat("PINEAPPLE", 1)
        };
        recipes.Add(new Recipe("PIE", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FLOUR", 1),
                new Mat("CHOCOLATE", 1),
                new Mat("EGGS", 1)
        };
        recipes.Add(new Recipe("BISCUIT", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("GRAPE", 1),
                new Mat("PINEAPPLE", 1),
                new Mat("STRAWBERRY", 1)
        };
        recipes.Add(new Recipe("FRUIT_COMBO", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FLOUR", 1),
                new Mat("EGGS", 5),
                new Mat("STRAWBERRY", 5)
        };
        recipes.Add(new Recipe("CAKE", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("HONEY", 1),
                new Mat("STRAWBERRY", 5)
        };
        recipes.Add(new Recipe("CANDY", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FLOUR", 1),
                new Mat("HONEY", 1),
                new Mat("CHOCOLATE", 1)
        };
        recipes.Add(new Recipe("DONUT", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("GRAPE", 5),
                new Mat("TUSK", 1),
                new Mat("GOLD_STONE", 2)
        };
        recipes.Add(new Recipe("WINE", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("GRAPE", 2),
                new Mat("PINEAPPLE", 1)
        };
        recipes.Add(new Recipe("JUICE", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("MILK", 1),
                new Mat("EGGS", 1)
        };
        recipes.Add(new Recipe("FLAN", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("MILK", 1),
                new Mat("ICE", 1),
                new Mat("STRAWBERRY", 3)
        };
        recipes.Add(new Recipe("ICECREAM", mats));






        // FLOUR is on no page; showWindMillCraft reaches it through SelectRecipe(100).
        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
				new Mat ("WHEAT",3)
        };
		recipes.Add(new Recipe("FLOUR", mats));

        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BOTTLE", 1),
                new Mat("MUSHROOM_BLUE", 2),
                new Mat("FROG", 1)
        };
        recipes.Add(new Recipe("ADVENTURE_POTION", mats));




        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BOTTLE", 1),
                new Mat("ICE", 3),
                new Mat("TAIL", 2)
        };
        recipes.Add(new Recipe("ANGEL_POTION", mats));






        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BOTTLE", 1),
                new Mat("GRAPE", 3),
                new Mat("FISH2", 1)
        };
        recipes.Add(new Recipe("ENERGY_POTION", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BOTTLE", 1),
                new Mat("MUSHROOM_RED", 2),
                new Mat("BLOOD", 2)
        };
        recipes.Add(new Recipe("HEALTH_POTION", mats));



        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BOTTLE", 1),
                new Mat("FERN", 1),
                new Mat("SALVIA", 1)
        };
        recipes.Add(new Recipe("LEAFS_POTION", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BOTTLE", 1),
                new Mat("MUSHROOM_YELLOW", 4),
                new Mat("FISH3", 2)
        };
        recipes.Add(new Recipe("LEVEL_POTION", mats));




        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("FRAGANCE", 1),
                new Mat("HIBISCUS", 1),
                new Mat("CANDY", 1)
        };
        recipes.Add(new Recipe("LOVE_POTION", mats));


        mats = new List<Mat>[1];
        mats[0] = new List<Mat>()
        {
                new Mat("BOTTLE", 1),
                new Mat("FINGER", 2),
                new Mat("EYE", 2)
        };
        recipes.Add(new Recipe("LUCK_POTION", mats));

    }

    /// <summary>
    /// The window starts hidden and appears only through show or its wrappers.
    /// </summary>
    void Start()
    {
        hide();
    }

    /// <summary>
    /// Fills the slot buttons for id_page in the current mode. A value outside 1 to 3 leaves keys
    /// empty, so every slot is switched off.
    /// </summary>
    public void loadPage(int id_page)
    {
        string[] keys = new string[0];

        if (id_page == 1)
        {
            if (!b_cook)
            {
                keys = page1_keys;
                category_text.text = Language.Get("tools", "Items").ToUpper();
            }
            else
            {
                keys = cook_page1_keys;
                category_text.text = Language.Get("basic_cook", "Items").ToUpper();
            }
        }
        else if (id_page == 2)
        {
            if (!b_cook)
            {
                keys = page2_keys;
                category_text.text = Language.Get("derivated", "Items").ToUpper();
            }
            else
            {
                keys = cook_page2_keys;
                category_text.text = Language.Get("desserts", "Items").ToUpper();
            }
        }
        else if (id_page == 3)
        {
            if (!b_cook)
            {
                keys = page3_keys;
                category_text.text = Language.Get("valuable", "Items").ToUpper();
            }
            else
            {
                keys = cook_page3_keys;
                category_text.text = Language.Get("potions", "Items").ToUpper();
            }
        }


        // Each slot's level comes from the saved KEY_LV value; int.Parse throws if that string is
        // not an integer.
        for (int i = 0; i < keys.Length; i++)
        {
            slots[i].SetActive(true);

            int level = int.Parse(AppPlayerPrefs.getValue(keys[i] + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));

            // Child 0 starts hidden and is shown again only for an unlocked tool below level 3.
            slots[i].transform.GetChild(0).gameObject.SetActive(false);

            if (id_page == 1 && !b_cook)
            {
                // Below the top level, the name shows the level that would be crafted next; for
                // SICKLE and MAGIC_STAFF only level 0 counts. Example: SHOVEL at 1 shows "… 2" and
                // stays selectable. SHOVEL at 3, or SICKLE at 1, shows its own level, turns on
                // child 3 and disables the button.
                if ((level < 3 &&
                    keys[i] != "SICKLE" && keys[i] != "MAGIC_STAFF") || level == 0)
                {
                    slots[i].transform.GetChild(1).GetComponent<Text>().text = Language.Get(keys[i].ToLower(), "Items") + " " + (level + 1).ToString();
                    slots[i].transform.GetChild(3).gameObject.SetActive(false);

                    Debug.Log("No max " + keys[i] + " " + level.ToString());
                }
                else
                {
                    slots[i].transform.GetChild(1).GetComponent<Text>().text = Language.Get(keys[i].ToLower(), "Items") + " " + level.ToString();
                    slots[i].transform.GetChild(3).gameObject.SetActive(true);
                    slots[i].GetComponent<Button>().interactable = false;
                    Debug.Log("Max " + keys[i] + " " + level.ToString());
                }

                // nlv re-reads the same saved level, so it equals level + 1. The next level is
                // unlocked when KEY + nlv + "_enabled" holds "1"; level 3, and SICKLE or
                // MAGIC_STAFF at level 0, count as unlocked too. Example: HAMMER at level 1 looks
                // up HAMMER2_enabled.
                int nlv = int.Parse(AppPlayerPrefs.getValue(keys[i] + "_LV", AppPlayerPrefs.PARAM_TYPE.INT)) + 1;
                if (
                        (AppPlayerPrefs.getValue(keys[i] + nlv.ToString() + "_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
                        || level == 3 || (level == 0 && keys[i] == "SICKLE")
                    || (level == 0 && keys[i] == "MAGIC_STAFF")
                    )
                {
                    // Unlocked: the cover is hidden, and the button is re-enabled only for a tool
                    // that can still be upgraded. A top-level tool therefore stays disabled from
                    // the check above.
                    slots[i].transform.GetChild(4).gameObject.SetActive(false);

                    if (level < 3 &&
                        keys[i] != "SICKLE" && keys[i] != "MAGIC_STAFF"
                        )
                    {
                        slots[i].GetComponent<Button>().interactable = true;

                    }
                    if (level == 0)
                    {
                        if (keys[i] == "SICKLE" || keys[i] == "MAGIC_STAFF")
                        {
                            slots[i].GetComponent<Button>().interactable = true;
                        }
                    }

                    if (level != 3)
                    {
                        slots[i].transform.GetChild(0).gameObject.SetActive(true);
                    }

                    Debug.Log("no_lock " + keys[i] + " " + level.ToString());
                }
                else
                {
                    // Locked: ordinary tools get the cover with empty text and a disabled button.
                    // SICKLE and MAGIC_STAFF reach this branch only when their level is not 0, and
                    // they keep the cover hidden.
                    if (
                        keys[i] != "SICKLE" && keys[i] != "MAGIC_STAFF")
                    {
                        slots[i].transform.GetChild(4).gameObject.SetActive(true);
                        slots[i].GetComponent<Button>().interactable = false;
                        slots[i].transform.GetChild(4).GetChild(1).GetComponent<Text>().text = string.Empty;
                        Debug.Log("lock_level " + keys[i] + " " + level.ToString());
                    }
                    else
                    {
                        slots[i].transform.GetChild(4).GetChild(1).GetComponent<Text>().text = string.Empty;
                        slots[i].transform.GetChild(4).gameObject.SetActive(false);
                    }
                }

            }
            else
            {

                // The other pages have no levels. They show the name only, with the cover and
                // top-level marker off and the button on.
                slots[i].transform.GetChild(1).GetComponent<Text>().text = Language.Get(keys[i].ToLower(), "Items");
                slots[i].transform.GetChild(4).gameObject.SetActive(false);
                slots[i].GetComponent<Button>().interactable = true;
                slots[i].transform.GetChild(3).gameObject.SetActive(false);
            }

            // An unknown recipe overrides everything set above. For tools, only level 0 is
            // checked, against KEY1, so a tool above level 0 is never shown as unknown. Other
            // items are checked under their plain key.
            if ((id_page == 1 && !b_cook && level == 0 && !MainActivity.getInstance().checkCraftRecipe(keys[i] + (level + 1).ToString()))
                || ((id_page != 1 || b_cook) && !MainActivity.getInstance().checkCraftRecipe(keys[i])))
            {

                slots[i].transform.GetChild(2).GetComponent<Image>().sprite = incognit_sprite;
                slots[i].transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                slots[i].GetComponent<Button>().interactable = false;
                slots[i].transform.GetChild(3).gameObject.SetActive(false);
                slots[i].transform.GetChild(4).gameObject.SetActive(true);
                slots[i].transform.GetChild(4).GetChild(1).GetComponent<Text>().text = Language.Get("unknow", "Items");
                slots[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            else if (id_page == 1 && !b_cook)
            {

                // Icon sprites are named KEY-LEVEL. A tool at its top level shows its current
                // level's icon; others show the next level's. Example: PICKAXE at 2 and at 3 both
                // get PICKAXE-3, and SICKLE at 1 gets SICKLE-1. && binds tighter than ||, so each
                // SICKLE and MAGIC_STAFF test requires level 1.
                if (level == 3
                        ||
                    (level == 1 &&
                    keys[i] == "SICKLE" || level == 1 && keys[i] == "MAGIC_STAFF"))
                {

                    slots[i].transform.GetChild(2).GetComponent<Image>().sprite =
                        MainActivity.getInstance().Main_GUI.getItemIcon(keys[i] + "-" + int.Parse(AppPlayerPrefs.getValue(keys[i] + "_LV", AppPlayerPrefs.PARAM_TYPE.INT)).ToString());
                }
                else
                {
                    slots[i].transform.GetChild(2).GetComponent<Image>().sprite =
                    MainActivity.getInstance().Main_GUI.getItemIcon(keys[i] + "-" + (1 + int.Parse(AppPlayerPrefs.getValue(keys[i] + "_LV", AppPlayerPrefs.PARAM_TYPE.INT))).ToString());
                }
            }
            else
            {
                // SelectRecipe later recovers the key from this sprite's name, so the icon for a
                // key must be named after that key.
                slots[i].transform.GetChild(2).GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(keys[i]);
            }
        }

        // Slots beyond the page's keys are switched off; with an unknown page this covers every
        // slot.
        for (int i = keys.Length; i < slots.Length; i++)
        {
            slots[i].SetActive(false);
        }

    }


    /// <summary>
    /// Opens the detail panel for a slot index, or for FLOUR when id is 100. It sets object_key and
    /// object_level, which CheckDetailMaterials and CreateItem need, and resets the batch count to
    /// 1.
    /// </summary>
    public void SelectRecipe(int id)
    {
        Craft_detail_panel.SetActive(true);
        if (id == 100)
        {
            object_key = "FLOUR";
        }
        else
        {
            // The key is the slot icon's sprite name up to the first '-': "SHOVEL-2" gives SHOVEL.
            // Unknown slots carry incognit_sprite instead, but loadPage disables their buttons.
            object_key = slots[id].transform.GetChild(2).GetComponent<Image>().sprite.name.Split('-')[0];
        }

        // This indexes the recipe's material lists, so for single-list recipes the saved level
        // must be 0.
        object_level = int.Parse(AppPlayerPrefs.getValue(object_key + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));

        // A tool shows its next level as the result. The count controls are hidden because a tool
        // is upgraded one level per creation.
        if (current_page == 1 && !b_cook)
        {
            result_slot.transform.GetChild(0).GetComponent<Text>().text = Language.Get(object_key.ToLower(), "Items") + " " + (object_level + 1).ToString();
            result_slot.transform.GetChild(1).GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(object_key + "-" + (object_level + 1).ToString());
            more_detail_btn.SetActive(false);
            minus_detail_btn.SetActive(false);
            details_cnt.text = "1";
			num_object_result = 1;
			details_cnt.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Other items start at a count of 1, with only the plus button shown.
            result_slot.transform.GetChild(0).GetComponent<Text>().text = Language.Get(object_key.ToLower(), "Items");
            result_slot.transform.GetChild(1).GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(object_key);
            details_cnt.text = "1";
            num_object_result = 1;
            more_detail_btn.SetActive(true);
            minus_detail_btn.SetActive(false);

			details_cnt.transform.parent.gameObject.SetActive(true);
        }

        // Fills the material slots and shows or hides the create button for the new selection.
        CheckDetailMaterials();
    }

    /// <summary>
    /// In windmill mode craft_window is hidden, so closing the detail also closes the GUI.
    /// </summary>
    public void CloseCraftDetail()
    {
        if (craft_window.activeSelf)
        {
            Craft_detail_panel.SetActive(false);
        }
        else
        {
            hide();
        }
    }



    /// <summary>
    /// Creates the selected item. The inventory is not checked again here; CheckDetailMaterials
    /// hides create_btn whenever a material is short.
    /// </summary>
    public void CreateItem()
    {
        if (current_page == 1 && !b_cook)
        {
            // A tool upgrade spends the list for its current level once, regardless of
            // num_object_result.
            for (int i = 0; i < getRecipeByName(object_key).materials[object_level].Count; i++)
            {
                ItemsActivity.getInstance().removeInventoryNumObject(getRecipeByName(object_key).materials[object_level][i].key, getRecipeByName(object_key).materials[object_level][i].number, true);
            }

            // Enum.Parse throws ArgumentException if object_key is not a Params.Tool name, so
            // every key on crafting page 1 must be one.
            MainActivity.getInstance().updateTool((Params.Tool)System.Enum.Parse(typeof(Params.Tool), object_key));
			// The description shows the newly made level; its eat button and food and health
			// titles are then turned off.
			Description_GUI.ShowDescription(object_key + "-" + (object_level + 1).ToString());
            Description_GUI.eat_btn.SetActive(false);
            Description_GUI.food_value_title.gameObject.SetActive(false);
            Description_GUI.health_value_title.gameObject.SetActive(false);
            QuestActivity.getInstance().CheckCondition((Params.Tool)System.Enum.Parse(typeof(Params.Tool), object_key));


            SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.create_material, 0, false, 0.6f);

            Analytics.GetInstance().SendEvent("create_tool", object_key);

        }
        else
        {

            // In a batch, each material is removed as number × count. Example: PIZZA with count 2
            // removes 2 BREAD, 6 TOMATO and 2 CHEESE.
            for (int i = 0; i < getRecipeByName(object_key).materials[object_level].Count; i++)
            {
                ItemsActivity.getInstance().removeInventoryNumObject(getRecipeByName(object_key).materials[object_level][i].key,
                                                                         getRecipeByName(object_key).materials[object_level][i].number * num_object_result, true);
            }
			// ARROW yields 10 per unit, so a count of 3 adds 30.
			if (object_key == "ARROW") {
                ItemsActivity.getInstance().addInventoryNumObject(object_key, 10 * num_object_result, true);
			} else {
                ItemsActivity.getInstance().addInventoryNumObject(object_key, num_object_result, true);
			}

            Description_GUI.ShowDescription(object_key);

            if (b_cook)
            {

                // The sound and event follow the page: cooking pages 1 and 2 use cook, page 3 uses
                // create_potion. Flour from the windmill path runs with current_page 1, so it
                // counts as cooking.
                if (current_page == 1 || current_page == 2)
                {
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.cook, 0, false, 0.6f);
                    Analytics.GetInstance().SendEvent("cook", object_key);
                }
                else if (current_page == 3)
                {
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.create_potion, 0, false, 0.6f);
                    Analytics.GetInstance().SendEvent("create_potion", object_key);
                }

                // Running totals are kept in AppPlayerPrefs. n_cooks counts cooking creations and
                // n_objects counts crafting pages 2 and 3; tool upgrades touch neither.
                int cooks =  int.Parse(AppPlayerPrefs.getValue("n_cooks",AppPlayerPrefs.PARAM_TYPE.INT));
                AppPlayerPrefs.recordValue("n_cooks",(cooks + 1).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);

            }
            else
            {
                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.create_tool, 0, false, 0.6f);


                Analytics.GetInstance().SendEvent("create_object", object_key);
                int objects = int.Parse(AppPlayerPrefs.getValue("n_objects",AppPlayerPrefs.PARAM_TYPE.INT));
                AppPlayerPrefs.recordValue("n_objects",(objects + 1).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
            }
        }


        // Experience is 5 × the LEVEL status value, given once per call whatever the batch size.
        // Example: LEVEL 4 gives 20.
        Params.increaseExp(5 * ItemsActivity.getInstance().getStatusParam("LEVEL"));

        // The detail is closed and the page reloaded, so slot levels, locks and icons reflect the
        // change. In windmill mode this hides the GUI.
        CloseCraftDetail();
        loadPage(current_page);
    }




    /// <summary>
    /// Shows the materials for object_key at object_level, scaled by num_object_result, and returns
    /// whether the inventory covers all of them. The create button starts visible and any short
    /// material hides it.
    /// </summary>
    bool CheckDetailMaterials()
    {
        // Slot 0 is not reset here because every recipe has at least one material, so the loop
        // always shows it again.
        source_slots[1].SetActive(false);
        source_slots[2].SetActive(false);

        bool b_conform = true;
        create_btn.SetActive(true);

        for (int i = 0; i < getRecipeByName(object_key).materials[object_level].Count; i++)
        {
            source_slots[i].SetActive(true);
            source_slots[i].transform.GetChild(0).GetComponent<Text>().text = Language.Get(getRecipeByName(object_key).materials[object_level][i].key.ToLower(), "Items");

            source_slots[i].transform.GetChild(1).GetComponent<Image>().sprite
                = MainActivity.getInstance().Main_GUI.getItemIcon(getRecipeByName(object_key).materials[object_level][i].key);

            source_slots[i].transform.GetChild(2).GetComponent<Text>().text = getRecipeByName(object_key).materials[object_level][i].number.ToString();

            // When a material is short, its text becomes have/need in the disabled colour.
            // Example: PIZZA with count 2 and one BREAD shows "1/2" for BREAD.
            if (ItemsActivity.getInstance().getInventoryNumObject(getRecipeByName(object_key).materials[object_level][i].key) < (getRecipeByName(object_key).materials[object_level][i].number * num_object_result))
            {
                source_slots[i].transform.GetChild(2).GetComponent<Text>().text =
                    ItemsActivity.getInstance().getInventoryNumObject(getRecipeByName(object_key).materials[object_level][i].key).ToString()
                    + "/" + (getRecipeByName(object_key).materials[object_level][i].number * num_object_result).ToString();

                source_slots[i].transform.GetChild(2).GetComponent<Text>().color = Params.color_disable;
                source_slots[i].transform.GetChild(1).GetComponent<Image>().color = Params.color_disable;
                b_conform = false;

                create_btn.SetActive(false);

            }
            else
            {
                // When there is enough, the text shows only the needed total, and the icon tint
                // returns to white. This undoes a disabled tint left by an earlier check.
                source_slots[i].transform.GetChild(2).GetComponent<Text>().text = (getRecipeByName(object_key).materials[object_level][i].number * num_object_result).ToString();
                source_slots[i].transform.GetChild(2).GetComponent<Text>().color = Params.color_enable;
                source_slots[i].transform.GetChild(1).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }

        // Without the create button the close button and Mun's request for more stand in its place.
        close_btn.SetActive(!b_conform);
        Mun1.SetActive(b_conform);
        Mun2.SetActive(!b_conform);
        // The text is set only when something is short; otherwise Mun2, which shows it, is hidden.
        if (!b_conform)
            need_more_mat_text.text = Language.Get("no_enought_mat", "Mun_dialog");

        return b_conform;
    }

    /// <summary>
    /// Searches by exact name and returns null for an unknown key. Callers index its materials
    /// directly, so a key with no recipe raises NullReferenceException.
    /// </summary>
    private Recipe getRecipeByName(string key)
    {
        for (int i = 0; i < recipes.Count; i++)
        {
            if (recipes[i].name == key)
            {
                return recipes[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Raises the batch by one; at 99 the plus button is hidden, and minus becomes available. The
    /// material check reruns so the create button follows the new totals.
    /// </summary>
    public void onMore()
    {
        num_object_result++;
        if (num_object_result == 99)
        {
            more_detail_btn.SetActive(false);
        }

        minus_detail_btn.SetActive(true);

        details_cnt.text = num_object_result + "";

        CheckDetailMaterials();
    }

    /// <summary>
    /// Lowers the batch by one; at 1 the minus button is hidden, and plus becomes available again.
    /// </summary>
    public void onMinus()
    {
        num_object_result--;
        if (num_object_result == 1)
        {
            minus_detail_btn.SetActive(false);
        }

        more_detail_btn.SetActive(true);

        details_cnt.text = num_object_result + "";

        CheckDetailMaterials();

    }
}
