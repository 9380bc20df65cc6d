/*
 * Holds named string constants for items, grouped by a numeric prefix that also starts each value,
 * so code can name an item through a compile-time symbol instead of a literal. Each value is the
 * constant name with TOOL_ removed and lowercased; for example, TOOL_05_ROPE_HOOK gives
 * 05_rope_hook. Because these are const, the strings are copied into calling code at compile time,
 * so changing a value means rebuilding its callers. The same property lets them serve as switch
 * case labels. The class is static and has no state or methods.
 */
using UnityEngine;

//Список всех item grahpics
//01
//--------
public static class ToolsList 
{
	/// <summary>
	/// Group 01 has six entries; the leading zero keeps prefixes 01 to 09 two characters wide
	/// before the underscore.
	/// </summary>
	public const string TOOL_01_PIECE_OF_BOTTLE="01_piece_of_bottle";
	public const string TOOL_01_SPOON="01_spoon";
	public const string TOOL_01_STONE="01_stone";
	public const string TOOL_01_CLEAN_ROPE="01_clean_rope";
	public const string TOOL_01_STUD="01_stud";
	public const string TOOL_01_SLEEPING_PILL="01_sleeping_pill";

    /// <summary>
    /// Only two entries; 02_dirty_rope, 01_clean_rope and 16_rope are three separate strings, so a
    /// substring test for rope matches all of them.
    /// </summary>
    public const string TOOL_02_DIRTY_ROPE="02_dirty_rope";
    public const string TOOL_02_CORKSCREW = "02_corkscrew";

	/// <summary>
	/// Six entries; 03_ring differs from 04_ring only by its prefix, so comparisons must use the
	/// whole string.
	/// </summary>
	public const string TOOL_03_WRENCH="03_wrench";
	public const string TOOL_03_WHEEL="03_wheel";
	public const string TOOL_03_RING="03_ring";
	public const string TOOL_03_SCOOP="03_scoop";
	public const string TOOL_03_CORK="03_cork";
	public const string TOOL_03_PICK="03_pick";

	/// <summary>
	/// 04_gem is the first of many gem values that differ only by prefix, running up to 109_gem.
	/// </summary>
	public const string TOOL_04_CANDLE="04_candle";
	public const string TOOL_04_SPATULA="04_spatula";
	public const string TOOL_04_GEM="04_gem";
	public const string TOOL_04_HAND="04_hand";
	public const string TOOL_04_HALBERD="04_halberd";
	public const string TOOL_04_RING="04_ring";

	/// <summary>
	/// 05_plate_with_liquid_tallow and 06_plate_with_tallow are unrelated strings; nothing in this
	/// class links them.
	/// </summary>
	public const string TOOL_05_PLATE_WITH_LIQUID_TALLOW="05_plate_with_liquid_tallow";
	public const string TOOL_05_ROPE_HOOK="05_rope_hook";
    public const string TOOL_05_FISH="05_fish";
	public const string TOOL_05_BULL_HEAD="05_bull_head";

	/// <summary>
	/// 06_pipette and 06_pipette_with_acid are distinct values, so a check for one does not match
	/// the other.
	/// </summary>
	public const string TOOL_06_KNIFE="06_knife";
	public const string TOOL_06_PIPETTE="06_pipette";
    public const string TOOL_06_PIPETTE_WITH_ACID = "06_pipette_with_acid";
	public const string TOOL_06_PLATE_WITH_TALLOW="06_plate_with_tallow";
	public const string TOOL_06_LAMB="06_lamb";
	public const string TOOL_06_HANDLE="06_handle";

	/// <summary>
	/// Four entries; group 07 has no gem constant.
	/// </summary>
	public const string TOOL_07_SYMBOL="07_symbol";
	public const string TOOL_07_MAGNET="07_magnet";
	public const string TOOL_07_TWEEZERS="07_tweezers";
	public const string TOOL_07_PLATE="07_plate";

	/// <summary>
	/// Five entries, the last being 08_gem.
	/// </summary>
	public const string TOOL_08_PAPER="08_paper";
	public const string TOOL_08_FANG="08_fang";
	public const string TOOL_08_KEY_SH="08_key_sh";
	public const string TOOL_08_MOLOTOV="08_molotov";
	public const string TOOL_08_GEM="08_gem";


	/// <summary>
	/// Group 09 has seven entries and no gem.
	/// </summary>
	public const string TOOL_09_DECIPHER="09_decipher";
	public const string TOOL_09_SCREWDRIVER="09_screwdriver";
	public const string TOOL_09_MOUNT="09_mount";
	public const string TOOL_09_RAG="09_rag";
	public const string TOOL_09_SNAKES_TEETH="09_snakes_teeth";
	public const string TOOL_09_CROWN_ELEMENT="09_crown_element";
	public const string TOOL_09_DAGGER="09_dagger";

	/// <summary>
	/// 10_sponge and 10_buttery_sponge are separate values within the same group.
	/// </summary>
	public const string TOOL_10_SPONGE="10_sponge";
	public const string TOOL_10_BUTTERY_SPONGE="10_buttery_sponge";
	public const string TOOL_10_MINI_CROWBAR="10_mini_crowbar";
	public const string TOOL_10_CHAINLET="10_chainlet";
	public const string TOOL_10_SCISSOR="10_scissor";
	public const string TOOL_10_GLOVE="10_glove";
	public const string TOOL_10_GEM="10_gem";

	/// <summary>
	/// Eight entries; 11_gem and 11_morgana_gem both end in gem, so a suffix test on _gem matches
	/// both.
	/// </summary>
	public const string TOOL_11_ROSES="11_roses";
	public const string TOOL_11_ALCHEMIST_SIGN="11_alchemist_sign";
	public const string TOOL_11_POKER="11_poker";
	public const string TOOL_11_COGWHEEL_1="11_cogwheel_1";
	public const string TOOL_11_STONE="11_stone";
	public const string TOOL_11_MINIGAME_4_ELEMENT_1="11_minigame_4_element_1";
	public const string TOOL_11_GEM="11_gem";
	public const string TOOL_11_MORGANA_GEM="11_morgana_gem";

	/// <summary>
	/// Group 12 is the largest, with twenty entries; 12_green_retort and 12_green_retort_hot, like
	/// the mineral and mineral dust entries, are each distinct strings.
	/// </summary>
	public const string TOOL_12_COGWHEEL_2="12_cogwheel_2";
	public const string TOOL_12_POUCH_GRASS="12_pouch_grass";
	public const string TOOL_12_MILLED_METAL="12_milled_metal";
	public const string TOOL_12_MEDICINE="12_medicine";
	public const string TOOL_12_COAL="12_coal";
	public const string TOOL_12_ORANGE_RETORT="12_orange_retort";
	public const string TOOL_12_GREEN_RETORT="12_green_retort";
	public const string TOOL_12_GREEN_RETORT_HOT="12_green_retort_hot";
	public const string TOOL_12_MINERAL_SECOND="12_mineral_second";
	public const string TOOL_12_MINERAL_FIRSR="12_mineral_firsr";
	public const string TOOL_12_GLOVES="12_gloves";
	public const string TOOL_12_MINERAL_DUST_SECOND="12_mineral_dust_second";
	public const string TOOL_12_BUCKET_WATER="12_bucket_water";
	public const string TOOL_12_RAG="12_rag";
	public const string TOOL_12_MINERAL_DUST_FIRST="12_mineral_dust_first";
	public const string TOOL_12_TEST_TUBE="12_test_tube";
	public const string TOOL_12_HALLUCINATIONS_PUDER="12_hallucinations_puder";
	public const string TOOL_12_RESIPT_GLU="12_resipt_glu";
	public const string TOOL_12_ASH="12_ash";
	public const string TOOL_12_GLU_GLOVE="12_glu_glove";

	/// <summary>
	/// Six entries for group 13, with no gem.
	/// </summary>
	public const string TOOL_13_HACKSAW="13_hacksaw";
	public const string TOOL_13_EMPTY_BUCKET="13_empty_bucket";
	public const string TOOL_13_TABLES="13_tables";
	public const string TOOL_13_SLEEPY_SHELL="13_sleepy_shell";
	public const string TOOL_13_WOODEN_DICE="13_wooden_dice";
	public const string TOOL_13_CLOAK="13_cloak";

	/// <summary>
	/// Eight entries; 14_minigame_4_element_2 matches 11_minigame_4_element_1 by name only, and no
	/// code here relates the two.
	/// </summary>
	public const string TOOL_14_CAP="14_cap";
	public const string TOOL_14_GEM="14_gem";
	public const string TOOL_14_OIL="14_oil";
	public const string TOOL_14_METALL_BAR="14_metall_bar";
	public const string TOOL_14_RECIPE="14_recipe";
	public const string TOOL_14_MINIGAME_4_ELEMENT_2="14_minigame_4_element_2";
	public const string TOOL_14_PLANS_CULTISTS="14_plans_cultists";
	public const string TOOL_14_OILER="14_oiler";

	public const string TOOL_15_ELEMENT="15_element";
	public const string TOOL_15_WHIP="15_whip";
	public const string TOOL_15_STONE="15_stone";
	public const string TOOL_15_MONEY="15_money";

	/// <summary>
	/// 16_wrench repeats the word from 03_wrench, and 16_rope repeats rope; only the prefixes keep
	/// the values apart.
	/// </summary>
	public const string TOOL_16_PIECE_ARROW="16_piece_arrow";
	public const string TOOL_16_WRENCH="16_wrench";
	public const string TOOL_16_ROPE="16_rope";
	public const string TOOL_16_RINGS="16_rings";
	public const string TOOL_16_BACKSWORD="16_backsword";

	public const string TOOL_17_STONE="17_stone";
	public const string TOOL_17_HOOK="17_hook";
	public const string TOOL_17_SCALLOP="17_scallop";
	public const string TOOL_17_SIGN_FOR_BOX="17_sign_for_box";

	/// <summary>
	/// Group 18 runs straight into 19_gem with no blank line between them; spacing has no effect on
	/// the constants.
	/// </summary>
	public const string TOOL_18_ANGER_MASK="18_anger_mask";
	public const string TOOL_18_DUMB_MASK="18_dumb_mask";
	public const string TOOL_18_FEAR_MASK="18_fear_mask";
	public const string TOOL_18_TUNING_WRENCH="18_tuning_wrench";
	public const string TOOL_18_INSTRUCTION_MASK="18_instruction_mask";
	public const string TOOL_18_LEVER="18_lever";
	public const string TOOL_18_NIPPERS="18_nippers";
	/// <summary>
	/// 19_gem is the only entry with prefix 19.
	/// </summary>
	public const string TOOL_19_GEM="19_gem";
	/// <summary>
	/// Six entries; 20_fish repeats the word fish from 05_fish under a different prefix.
	/// </summary>
	public const string TOOL_20_HOE="20_hoe";
	public const string TOOL_20_POWDER="20_powder";
	public const string TOOL_20_MUG="20_mug";
	public const string TOOL_20_FISHSAW="20_fishsaw";
	public const string TOOL_20_FISH="20_fish";
	public const string TOOL_20_PAB_TOKEN="20_pab_token";
	/// <summary>
	/// Seven entries; 21_projektile_1 and 21_projektile_2 are separate values.
	/// </summary>
	public const string TOOL_21_POTION="21_potion";
	public const string TOOL_21_PIPE="21_pipe";
	public const string TOOL_21_SHARD="21_shard";
	public const string TOOL_21_GLUE="21_glue";
	public const string TOOL_21_PROJEKTILE_1="21_projektile_1";
	public const string TOOL_21_PROJEKTILE_2="21_projektile_2";
	public const string TOOL_21_GEM="21_gem";

	/// <summary>
	/// 22_mount shares its word with 09_mount, and 22_handle_saw is unrelated to 06_handle by
	/// value.
	/// </summary>
	public const string TOOL_22_LEAF="22_leaf";
	public const string TOOL_22_SUNRAY="22_sunray";
	public const string TOOL_22_HANDLE_SAW="22_handle_saw";
	public const string TOOL_22_ASTRO_VALVE="22_astro_valve";
	public const string TOOL_22_MOUNT="22_mount";	


	/// <summary>
	/// Three entries for group 23.
	/// </summary>
	public const string TOOL_23_HAMMERRING="23_hammerring";//Кольцо для вола 2
	public const string TOOL_23_ASTROPART="23_astropart";
	public const string TOOL_23_GEM="23_gem";

	/// <summary>
	/// Only two entries, neither a gem.
	/// </summary>
	public const string TOOL_24_KETTLE="24_kettle";
	public const string TOOL_24_STOPER="24_stoper";

	/// <summary>
	/// Eight entries for group 25, ending in 25_gem.
	/// </summary>
	public const string TOOL_25_UNIVER="25_univer";	
	public const string TOOL_25_QUILL="25_quill";
	public const string TOOL_25_MAP="25_map";
	public const string TOOL_25_CASTL="25_castl";
	public const string TOOL_25_OARLOCK="25_oarlock";
	public const string TOOL_25_LENS="25_lens";
	public const string TOOL_25_OCULAR="25_ocular";
	public const string TOOL_25_GEM="25_gem";

	/// <summary>
	/// Seven entries; 26_climbing_glove comes after 26_gem, so a gem is not always last in its
	/// group.
	/// </summary>
	public const string TOOL_26_LIBRARIUM="26_librarium";
	public const string TOOL_26_MAINLAND="26_mainland";
	public const string TOOL_26_ALCHEMIK="26_alchemik";
	public const string TOOL_26_KING="26_king";
	public const string TOOL_26_SPADE="26_spade";
	public const string TOOL_26_GEM="26_gem";
	public const string TOOL_26_CLIMBING_GLOVE="26_climbing_glove";

	/// <summary>
	/// Four entries with no gem.
	/// </summary>
	public const string TOOL_27_REED="27_reed";
	public const string TOOL_27_GEARS="27_gears";
	public const string TOOL_27_MG_SET="27_mg_set";
	public const string TOOL_27_GROW_UP="27_grow_up";

	public const string TOOL_28_BARK="28_bark";
	public const string TOOL_28_MOSS="28_moss";
	public const string TOOL_28_SOM_SKULL="28_som_skull";
	public const string TOOL_28_DUST_REED="28_dust_reed";

	public const string TOOL_29_SPEAR="29_spear";
	public const string TOOL_29_BULL_SKULL="29_bull_skull";
	public const string TOOL_29_BEAR_SKULL="29_bear_skull";
	public const string TOOL_29_GEM="29_gem";

	/// <summary>
	/// 30_crusher here and 32_crusher_handle below are separate strings.
	/// </summary>
	public const string TOOL_30_CRUSHER="30_crusher";
	public const string TOOL_30_BERRIES="30_berries";
	public const string TOOL_30_GEM="30_gem";

	public const string TOOL_31_CYLINDER="31_cylinder";
	public const string TOOL_31_MINERAL="31_mineral";
	public const string TOOL_31_SPIRAL="31_spiral";
	public const string TOOL_31_GEM="31_gem";

	/// <summary>
	/// Three entries; after this group the numbering jumps from 32 to 101, so no prefix from 33 to
	/// 100 exists in this class.
	/// </summary>
	public const string TOOL_32_CRUSHER_HANDLE="32_crusher_handle";
	public const string TOOL_32_SNAILS="32_snails";
	public const string TOOL_32_GEM="32_gem";

	/// <summary>
	/// From here on the prefixes have three digits; under ordinal comparison 101_potion sorts
	/// before 10_sponge, because the character 1 comes before the underscore.
	/// </summary>
	public const string TOOL_101_POTION="101_potion";

	public const string TOOL_102_DENTURE="102_denture";
	public const string TOOL_102_LAMP="102_lamp";
	public const string TOOL_102_GEM="102_gem";

	/// <summary>
	/// Six entries for group 103.
	/// </summary>
	public const string TOOL_103_NAIL="103_nail";
	public const string TOOL_103_HAMMER="103_hammer";
	public const string TOOL_103_SHAFT="103_shaft";
	public const string TOOL_103_EMPTY_SPHERE_BOTTLE="103_empty_sphere_bottle";
	public const string TOOL_103_HO_LIST="103_ho_list";
	public const string TOOL_103_GEM="103_gem";

	public const string TOOL_104_STEEL_SPHERE="104_steel_sphere";
	public const string TOOL_104_CHISEL="104_chisel";
	public const string TOOL_104_GEM="104_gem";

	/// <summary>
	/// Seven entries; 105_lever, 18_lever and 107_lever use the same word under different prefixes.
	/// </summary>
	public const string TOOL_105_SHEETS="105_sheets";
	public const string TOOL_105_BARRETTE="105_barrette";
	public const string TOOL_105_LEVER="105_lever";
	public const string TOOL_105_TOKEN="105_token";
	public const string TOOL_105_STYLET="105_stylet";
	public const string TOOL_105_QUEEN_SEAL="105_queen_seal";
	public const string TOOL_105_GEM="105_gem";

	public const string TOOL_106_FLOWER="106_flower";
	public const string TOOL_106_FUZE="106_fuze";
	public const string TOOL_106_GEM="106_gem";

	/// <summary>
	/// 107_king_seal and 105_queen_seal are unrelated values.
	/// </summary>
	public const string TOOL_107_LEVER="107_lever";
	public const string TOOL_107_KING_SEAL="107_king_seal";
	public const string TOOL_107_GEM="107_gem";

	/// <summary>
	/// Group 108 has four entries and, unlike 107 and 109, no gem.
	/// </summary>
	public const string TOOL_108_WHIZZBANG="108_whizzbang";
	public const string TOOL_108_AXE="108_axe";
	public const string TOOL_108_GUARD_PASS="108_guard_pass";
	public const string TOOL_108_BOTTLE_WITH_WATER="108_bottle_with_water";

    /// <summary>
    /// Group 109 closes the class; 109_hook shares its word with 17_hook.
    /// </summary>
    public const string TOOL_109_GAFF = "109_gaff";
    public const string TOOL_109_HOOK = "109_hook";
    public const string TOOL_109_GEM = "109_gem";
}
