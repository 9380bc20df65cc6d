/*
 * Maps short scene keys to Unity project-relative scene paths and builds that table lazily, on
 * first request. List() is the only public entry point. On the first call it sees the static field
 * is null and calls Create(), which fills a fresh dictionary and stores it in that field. Every
 * later call returns the same stored instance without rebuilding it. The dictionary is the only
 * state, shared by every caller, so any change a caller makes to it is seen by all later callers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A static class with no instance state. All access goes through List(), which returns the one
/// dictionary held in s_levelsList.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Holds the finished key-to-path table, or null until the first List() call builds it. Null is
	/// the signal that Create() still has to run. Create() only assigns this field after every
	/// entry has been added, so it never holds a half-filled table. If an Add throws, the field
	/// stays null and the next List() call runs Create() again.
	/// </summary>
	static Dictionary<string,string> s_levelsList = null;
	
	/// <summary>
	/// Builds the whole table in one pass of Dictionary.Add calls, then stores it in s_levelsList.
	/// Add throws ArgumentException on a key that is already present, so every key in this method
	/// must be unique. A repeated key would make each List() call fail rather than return a table.
	/// The order of the Add calls only groups entries for reading. Dictionary enumeration order is
	/// not guaranteed, so no caller should expect to iterate scenes in this order.
	/// </summary>
	static void Create()
	{
		// The table is filled in a local variable, not in s_levelsList. If Create() fails partway,
		// no partial table is ever visible through List().
		Dictionary<string,string> levels = new Dictionary<string,string>();
		
		// Keys are compared with the default string comparer, which is exact and case-sensitive.
		// List()["00_intro"] returns the path below, while "00_Intro" would not match. The indexer
		// throws KeyNotFoundException for an unknown key; TryGetValue returns false instead.
		levels.Add("00_intro", "Assets/scenes/00_intro/00_intro.unity");
		
		// Each numbered group lists a main scene first, then the other scenes stored in the same
		// folder. For example, List()["01_zoom_lock"] yields
		// "Assets/scenes/01_prison/01_zoom_lock.unity". The folder comes from the group's main
		// scene, not from the key.
		levels.Add("01_prison", "Assets/scenes/01_prison/01_prison.unity");
		levels.Add("01_zoom_graffiti", "Assets/scenes/01_prison/01_zoom_graffiti.unity");
		levels.Add("01_zoom_lock", "Assets/scenes/01_prison/01_zoom_lock.unity");
		levels.Add("01_zoom_mattress", "Assets/scenes/01_prison/01_zoom_mattress.unity");
		levels.Add("01_zoom_note", "Assets/scenes/01_prison/01_zoom_note.unity");
		levels.Add("01_zoom_straw", "Assets/scenes/01_prison/01_zoom_straw.unity");
		levels.Add("01_zoom_stairs", "Assets/scenes/01_prison/01_zoom_stairs.unity");
		levels.Add("01_zoom_water", "Assets/scenes/01_prison/01_zoom_water.unity");
		
		levels.Add("02_prison_corridor", "Assets/scenes/02_prison_corridor/02_prison_corridor.unity");
		levels.Add("02_zoom_costume", "Assets/scenes/02_prison_corridor/02_zoom_costume.unity");
		levels.Add("02_zoom_guard", "Assets/scenes/02_prison_corridor/02_zoom_guard.unity");
		levels.Add("02_zoom_waterpipe", "Assets/scenes/02_prison_corridor/02_zoom_waterpipe.unity");
		
		levels.Add("03_dedlock", "Assets/scenes/03_dedlock/03_dedlock.unity");
		levels.Add("03_zoom_barrel_big", "Assets/scenes/03_dedlock/03_zoom_barrel_big.unity");
		levels.Add("03_zoom_grate", "Assets/scenes/03_dedlock/03_zoom_grate.unity");
		levels.Add("03_zoom_lion", "Assets/scenes/03_dedlock/03_zoom_lion.unity");
		levels.Add("03_zoom_singboard", "Assets/scenes/03_dedlock/03_zoom_singboard.unity");
		
		// Keys containing "_mg_" usually have a folder of their own, named after the key. They are
		// not placed inside the folder of the group that shares their number.
		levels.Add("03_mg_channels", "Assets/scenes/03_mg_channels/03_mg_channels.unity");
		
		levels.Add("04_catacombs", "Assets/scenes/04_catacombs/04_catacombs.unity");
		levels.Add("04_zoom_boat", "Assets/scenes/04_catacombs/04_zoom_boat.unity");
		levels.Add("04_zoom_candle", "Assets/scenes/04_catacombs/04_zoom_candle.unity");
		levels.Add("04_zoom_chest", "Assets/scenes/04_catacombs/04_zoom_chest.unity");
		levels.Add("04_zoom_nishe", "Assets/scenes/04_catacombs/04_zoom_nishe.unity");
		levels.Add("04_zoom_ring", "Assets/scenes/04_catacombs/04_zoom_ring.unity");
		levels.Add("04_zoom_water", "Assets/scenes/04_catacombs/04_zoom_water.unity");
		levels.Add("04_zoom_flootgate", "Assets/scenes/04_catacombs/04_zoom_flootgate.unity");
		
		levels.Add("04_mg_lockcrack", "Assets/scenes/04_mg_lockcrack/04_mg_lockcrack.unity");
		
		levels.Add("05_under_house", "Assets/scenes/05_under_house/05_under_house.unity");
		// A key with the "_ho" suffix lives in the same folder as the main scene of its group,
		// next to the zoom scenes.
		levels.Add("05_under_house_ho", "Assets/scenes/05_under_house/05_under_house_ho.unity");
		levels.Add("05_zoom_boxes", "Assets/scenes/05_under_house/05_zoom_boxes.unity");
		levels.Add("05_zoom_lamp", "Assets/scenes/05_under_house/05_zoom_lamp.unity");
		levels.Add("05_zoom_ledder", "Assets/scenes/05_under_house/05_zoom_ledder.unity");
		levels.Add("05_zoom_boat", "Assets/scenes/05_under_house/05_zoom_boat.unity");
		
		levels.Add("06_cellar", "Assets/scenes/06_cellar/06_cellar.unity");
		levels.Add("06_zoom_acid", "Assets/scenes/06_cellar/06_zoom_acid.unity");
		levels.Add("06_zoom_box", "Assets/scenes/06_cellar/06_zoom_box.unity");
		levels.Add("06_zoom_cabinet", "Assets/scenes/06_cellar/06_zoom_cabinet.unity");
		levels.Add("06_zoom_floor", "Assets/scenes/06_cellar/06_zoom_floor.unity");
		levels.Add("06_zoom_ventilation", "Assets/scenes/06_cellar/06_zoom_ventilation.unity");
		
		levels.Add("06_mg_labirint", "Assets/scenes/06_mg_labirint/06_mg_labirint.unity");
		// This key and the one above have different spellings and different folders. The two
		// strings are unrelated as far as lookup is concerned, so each must be used exactly as
		// written here.
		levels.Add("06_mg_labirinth_lockcrack", "Assets/scenes/06_mg_labirinth_lockcrack/06_mg_labirinth_lockcrack.unity");
		
		levels.Add("07_corridor", "Assets/scenes/07_corridor/07_corridor.unity");
		levels.Add("07_zoom_bandit", "Assets/scenes/07_corridor/07_zoom_bandit.unity");
		levels.Add("07_zoom_bear", "Assets/scenes/07_corridor/07_zoom_bear.unity");
		levels.Add("07_zoom_door", "Assets/scenes/07_corridor/07_zoom_door.unity");
		levels.Add("07_zoom_vase", "Assets/scenes/07_corridor/07_zoom_vase.unity");
		levels.Add("07_zoom_window", "Assets/scenes/07_corridor/07_zoom_window.unity");

		levels.Add("08_cabinet", "Assets/scenes/08_cabinet/08_cabinet.unity");
		levels.Add("08_cabinet_ho", "Assets/scenes/08_cabinet/08_cabinet_ho.unity");
		levels.Add("08_zoom_book", "Assets/scenes/08_cabinet/08_zoom_book.unity");
		levels.Add("08_zoom_door", "Assets/scenes/08_cabinet/08_zoom_door.unity");
		levels.Add("08_zoom_pig", "Assets/scenes/08_cabinet/08_zoom_pig.unity");
		levels.Add("08_zoom_secret", "Assets/scenes/08_cabinet/08_zoom_secret.unity");
		levels.Add("08_zoom_weapon", "Assets/scenes/08_cabinet/08_zoom_weapon.unity");
		levels.Add("08_zoom_window", "Assets/scenes/08_cabinet/08_zoom_window.unity");
		levels.Add("08_mg_kult_logo", "Assets/scenes/08_mg_kult_logo/08_mg_kult_logo.unity");

		levels.Add("09_secret_room", "Assets/scenes/09_secret_room/09_secret_room.unity");
		levels.Add("09_zoom_bag", "Assets/scenes/09_secret_room/09_zoom_bag.unity");
		levels.Add("09_zoom_books", "Assets/scenes/09_secret_room/09_zoom_books.unity");
		levels.Add("09_zoom_dummy", "Assets/scenes/09_secret_room/09_zoom_dummy.unity");
		levels.Add("09_zoom_portret", "Assets/scenes/09_secret_room/09_zoom_portret.unity");
		// The key does not match its folder here: "09_mg_single_way" resolves to a file inside
		// "09_mg_decipher". Code that needs the path must look it up through this table, not build
		// it from the key.
		levels.Add("09_mg_single_way", "Assets/scenes/09_mg_decipher/09_mg_single_way.unity");
		
		levels.Add("10_order_den", "Assets/scenes/10_order_den/10_order_den.unity");
		levels.Add("10_order_den_ho", "Assets/scenes/10_order_den/10_order_den_ho.unity");
		levels.Add("10_zoom_sword", "Assets/scenes/10_order_den/10_zoom_sword.unity");
		levels.Add("10_zoom_table", "Assets/scenes/10_order_den/10_zoom_table.unity");
		levels.Add("10_zoom_waterfall", "Assets/scenes/10_order_den/10_zoom_waterfall.unity");
		levels.Add("10_zoom_weapon_oil", "Assets/scenes/10_order_den/10_zoom_weapon_oil.unity");
		levels.Add("10_zoom_window", "Assets/scenes/10_order_den/10_zoom_window.unity");
		levels.Add("10_mg_spider", "Assets/scenes/10_mg_spider/10_mg_spider.unity");
		
		levels.Add("11_street_day", "Assets/scenes/11_street_day/11_street_day.unity");
		levels.Add("11_zoom_alchemist_door", "Assets/scenes/11_street_day/11_zoom_alchemist_door.unity");
		levels.Add("11_zoom_alchemist_view_hole", "Assets/scenes/11_street_day/11_zoom_alchemist_view_hole.unity");
		levels.Add("11_zoom_avalanche", "Assets/scenes/11_street_day/11_zoom_avalanche.unity");
		levels.Add("11_zoom_hole", "Assets/scenes/11_street_day/11_zoom_hole.unity");
		levels.Add("11_zoom_library_door", "Assets/scenes/11_street_day/11_zoom_library_door.unity");
		levels.Add("11_zoom_library_door_destroy", "Assets/scenes/11_street_day/11_zoom_library_door_destroy.unity");
		levels.Add("11_zoom_nameplate", "Assets/scenes/11_street_day/11_zoom_nameplate.unity");
		levels.Add("11_zoom_street", "Assets/scenes/11_street_day/11_zoom_street.unity");
		levels.Add("11_zoom_water_wheel", "Assets/scenes/11_street_day/11_zoom_water_wheel.unity");
		
		// Scenes with a shared number can live in separate folders. The "11_street_night" group
		// has its own folder, apart from "11_street_day", and the same holds for the two
		// "12_alchemy_lab" groups.
		levels.Add("11_street_night", "Assets/scenes/11_street_night/11_street_night.unity");
		levels.Add("11_zoom_morgana_home", "Assets/scenes/11_street_night/11_zoom_morgana_home.unity");
		levels.Add("11_zoom_alchemist", "Assets/scenes/11_street_night/11_zoom_alchemist.unity");
		levels.Add("11_mg_the_wall", "Assets/scenes/11_mg_the_wall/11_mg_the_wall.unity");
		
		levels.Add("12_alchemy_lab_day", "Assets/scenes/12_alchemy_lab_day/12_alchemy_lab_day.unity");
		levels.Add("12_zoom_alchemist", "Assets/scenes/12_alchemy_lab_day/12_zoom_alchemist.unity");
		levels.Add("12_zoom_chute", "Assets/scenes/12_alchemy_lab_day/12_zoom_chute.unity");
		levels.Add("12_zoom_crusher", "Assets/scenes/12_alchemy_lab_day/12_zoom_crusher.unity");
		levels.Add("12_zoom_owen", "Assets/scenes/12_alchemy_lab_day/12_zoom_owen.unity");
		levels.Add("12_zoom_retort", "Assets/scenes/12_alchemy_lab_day/12_zoom_retort.unity");
		levels.Add("12_zoom_secret", "Assets/scenes/12_alchemy_lab_day/12_zoom_secret.unity");
		levels.Add("12_zoom_alchemy_table_day", "Assets/scenes/12_alchemy_lab_day/12_zoom_alchemy_table_day.unity");
		
		levels.Add("12_alchemy_lab_night", "Assets/scenes/12_alchemy_lab_night/12_alchemy_lab_night.unity");
		levels.Add("12_zoom_destroy_room", "Assets/scenes/12_alchemy_lab_night/12_zoom_destroy_room.unity");
		levels.Add("12_zoom_table", "Assets/scenes/12_alchemy_lab_night/12_zoom_table.unity");
		levels.Add("12_zoom_alchemy_table_night", "Assets/scenes/12_alchemy_lab_night/12_zoom_alchemy_table_night.unity");
		levels.Add("12_mg_secret", "Assets/scenes/12_mg_secret/12_mg_secret.unity");
		
		levels.Add("13_library_ruins", "Assets/scenes/13_library_ruins/13_library_ruins.unity");
		levels.Add("13_zoom_book", "Assets/scenes/13_library_ruins/13_zoom_book.unity");
		levels.Add("13_zoom_cabinet", "Assets/scenes/13_library_ruins/13_zoom_cabinet.unity");
		levels.Add("13_zoom_librarian", "Assets/scenes/13_library_ruins/13_zoom_librarian.unity");
		levels.Add("13_zoom_padlock", "Assets/scenes/13_library_ruins/13_zoom_padlock.unity");
		
		levels.Add("14_archive_cellar", "Assets/scenes/14_archive_cellar/14_archive_cellar.unity");
		levels.Add("14_zoom_arch", "Assets/scenes/14_archive_cellar/14_zoom_arch.unity");
		levels.Add("14_zoom_chest", "Assets/scenes/14_archive_cellar/14_zoom_chest.unity");
		levels.Add("14_zoom_desk", "Assets/scenes/14_archive_cellar/14_zoom_desk.unity");
		levels.Add("14_zoom_hole", "Assets/scenes/14_archive_cellar/14_zoom_hole.unity");
		levels.Add("14_zoom_ladder", "Assets/scenes/14_archive_cellar/14_zoom_ladder.unity");
		
		levels.Add("14_mg_books_shelf", "Assets/scenes/14_mg_books_shelf/14_mg_books_shelf.unity");
		levels.Add("14_mg_prog", "Assets/scenes/14_mg_prog/14_mg_prog.unity");
		levels.Add("14_mg_coach", "Assets/scenes/14_mg_coach/14_mg_coach.unity");
		levels.Add("14_mg_lockcrack", "Assets/scenes/14_mg_lockcrack/14_mg_lockcrack.unity");
		
		levels.Add("15_courtyard_stables", "Assets/scenes/15_courtyard_stables/15_courtyard_stables.unity");
		levels.Add("15_zoom_door", "Assets/scenes/15_courtyard_stables/15_zoom_door.unity");
		levels.Add("15_zoom_nameplate", "Assets/scenes/15_courtyard_stables/15_zoom_nameplate.unity");
		levels.Add("15_zoom_tethering_post", "Assets/scenes/15_courtyard_stables/15_zoom_tethering_post.unity");
		levels.Add("15_courtyard_stables_ho", "Assets/scenes/15_courtyard_stables/15_courtyard_stables_ho.unity");
		
		levels.Add("16_park", "Assets/scenes/16_park/16_park.unity");
		levels.Add("16_zoom_bench", "Assets/scenes/16_park/16_zoom_bench.unity");
		levels.Add("16_zoom_horses", "Assets/scenes/16_park/16_zoom_horses.unity");
		levels.Add("16_zoom_makeware", "Assets/scenes/16_park/16_zoom_makeware.unity");
		levels.Add("16_zoom_plinth", "Assets/scenes/16_park/16_zoom_plinth.unity");
		levels.Add("16_zoom_statue", "Assets/scenes/16_park/16_zoom_statue.unity");
		levels.Add("16_zoom_wood_sledge", "Assets/scenes/16_park/16_zoom_wood_sledge.unity");
		
		levels.Add("17_stable", "Assets/scenes/17_stable/17_stable.unity");
		levels.Add("17_zoom_backet", "Assets/scenes/17_stable/17_zoom_backet.unity");
		levels.Add("17_zoom_bag", "Assets/scenes/17_stable/17_zoom_bag.unity");
		levels.Add("17_zoom_box", "Assets/scenes/17_stable/17_zoom_box.unity");
		levels.Add("17_zoom_door", "Assets/scenes/17_stable/17_zoom_door.unity");
		levels.Add("17_zoom_mane", "Assets/scenes/17_stable/17_zoom_mane.unity");
		
		levels.Add("17_mg_lock", "Assets/scenes/17_mg_lock/17_mg_lock.unity");
		
		levels.Add("18_bastard_room", "Assets/scenes/18_bastard_room/18_bastard_room.unity");
		levels.Add("18_zoom_bed", "Assets/scenes/18_bastard_room/18_zoom_bed.unity");
		levels.Add("18_zoom_cult_sing", "Assets/scenes/18_bastard_room/18_zoom_cult_sing.unity");
		levels.Add("18_zoom_hole", "Assets/scenes/18_bastard_room/18_zoom_hole.unity");
		levels.Add("18_zoom_lever", "Assets/scenes/18_bastard_room/18_zoom_lever.unity");
		levels.Add("18_zoom_pigeonholes", "Assets/scenes/18_bastard_room/18_zoom_pigeonholes.unity");
		levels.Add("18_zoom_shackles", "Assets/scenes/18_bastard_room/18_zoom_shackles.unity");
		levels.Add("18_zoom_window", "Assets/scenes/18_bastard_room/18_zoom_window.unity");
		
		levels.Add("19_town_gate", "Assets/scenes/19_town_gate/19_town_gate.unity");
		levels.Add("19_town_gate_ho", "Assets/scenes/19_town_gate/19_town_gate_ho.unity");
		levels.Add("19_zoom_flag", "Assets/scenes/19_town_gate/19_zoom_flag.unity");
		levels.Add("19_zoom_gerbert", "Assets/scenes/19_town_gate/19_zoom_gerbert.unity");
		levels.Add("19_zoom_loophole", "Assets/scenes/19_town_gate/19_zoom_loophole.unity");
		
		levels.Add("20_gate_square", "Assets/scenes/20_gate_square/20_gate_square.unity");
		levels.Add("20_zoom_gate", "Assets/scenes/20_gate_square/20_zoom_gate.unity");
		levels.Add("20_zoom_market", "Assets/scenes/20_gate_square/20_zoom_market.unity");
		levels.Add("20_zoom_statue", "Assets/scenes/20_gate_square/20_zoom_statue.unity");
		
		levels.Add("21_lane", "Assets/scenes/21_lane/21_lane.unity");
		levels.Add("21_zoom_closed_door", "Assets/scenes/21_lane/21_zoom_closed_door.unity");
		levels.Add("21_zoom_pab", "Assets/scenes/21_lane/21_zoom_pab.unity");
		levels.Add("21_zoom_window_pab", "Assets/scenes/21_lane/21_zoom_window_pab.unity");
		
		levels.Add("21_mg_lockcrack", "Assets/scenes/21_mg_lockcrack/21_mg_lockcrack.unity");
		
		levels.Add("22_university_park", "Assets/scenes/22_university_park/22_university_park.unity");
		levels.Add("22_zoom_enter", "Assets/scenes/22_university_park/22_zoom_enter.unity");
		levels.Add("22_zoom_flowerbed", "Assets/scenes/22_university_park/22_zoom_flowerbed.unity");
		levels.Add("22_zoom_statue", "Assets/scenes/22_university_park/22_zoom_statue.unity");
		levels.Add("22_zoom_window", "Assets/scenes/22_university_park/22_zoom_window.unity");
		
		levels.Add("22_mg_sun", "Assets/scenes/22_mg_sun/22_mg_sun.unity");
		
		levels.Add("23_astrolog_tower", "Assets/scenes/23_astrolog_tower/23_astrolog_tower.unity");
		levels.Add("23_zoom_desk", "Assets/scenes/23_astrolog_tower/23_zoom_desk.unity");
		levels.Add("23_zoom_gear", "Assets/scenes/23_astrolog_tower/23_zoom_gear.unity");
		levels.Add("23_zoom_lift", "Assets/scenes/23_astrolog_tower/23_zoom_lift.unity");
		levels.Add("23_zoom_plafon", "Assets/scenes/23_astrolog_tower/23_zoom_plafon.unity");
		levels.Add("23_astrolog_tower_ho", "Assets/scenes/23_astrolog_tower/23_astrolog_tower_ho.unity");
		
		levels.Add("24_observatory", "Assets/scenes/24_observatory/24_observatory.unity");
		levels.Add("24_zoom_astrolog", "Assets/scenes/24_observatory/24_zoom_astrolog.unity");
		// The key and the file name differ: "24_zoom_book_desk" resolves to
		// ".../24_zoom_desk.unity". The key is what callers pass, and the path is what the table
		// returns.
		levels.Add("24_zoom_book_desk", "Assets/scenes/24_observatory/24_zoom_desk.unity");
		levels.Add("24_zoom_manhole", "Assets/scenes/24_observatory/24_zoom_manhole.unity");
		levels.Add("24_zoom_telescope", "Assets/scenes/24_observatory/24_zoom_telescope.unity");
		levels.Add("24_zoom_valve", "Assets/scenes/24_observatory/24_zoom_valve.unity");
		levels.Add("24_zoom_stars", "Assets/scenes/24_observatory/24_zoom_stars.unity");
		levels.Add("24_zoom_schema", "Assets/scenes/24_observatory/24_zoom_schema.unity");
		
		levels.Add("24_mg_planets", "Assets/scenes/24_mg_planets/24_mg_planets.unity");
		
		levels.Add("25_burnig_building", "Assets/scenes/25_burnig_building/25_burnig_building.unity");
		levels.Add("25_zoom_storeroom", "Assets/scenes/25_burnig_building/25_zoom_storeroom.unity");
		levels.Add("25_zoom_stairs", "Assets/scenes/25_burnig_building/25_zoom_stairs.unity");
		levels.Add("25_zoom_rack", "Assets/scenes/25_burnig_building/25_zoom_rack.unity");
		levels.Add("25_zoom_maket", "Assets/scenes/25_burnig_building/25_zoom_maket.unity");
		levels.Add("25_zoom_goose", "Assets/scenes/25_burnig_building/25_zoom_goose.unity");
		
		levels.Add("26_tunel", "Assets/scenes/26_tunel/26_tunel.unity");
		levels.Add("26_zoom_nishe", "Assets/scenes/26_tunel/26_zoom_nishe.unity");
		levels.Add("26_zoom_barrel", "Assets/scenes/26_tunel/26_zoom_barrel.unity");
		levels.Add("26_zoom_campfire", "Assets/scenes/26_tunel/26_zoom_campfire.unity");
		levels.Add("26_zoom_oaklock", "Assets/scenes/26_tunel/26_zoom_oaklock.unity");
		
		// Another mismatch between key and folder: "26_mg_calculations" resolves to a file under
		// "26_mg_fuse".
		levels.Add("26_mg_calculations", "Assets/scenes/26_mg_fuse/26_mg_calculations.unity");
		
		levels.Add("26_mg_lockcrack", "Assets/scenes/26_mg_lockcrack/26_mg_lockcrack.unity");
		
		levels.Add("27_forest", "Assets/scenes/27_forest/27_forest.unity");
		levels.Add("27_zoom_bag", "Assets/scenes/27_forest/27_zoom_bag.unity");
		levels.Add("27_zoom_cart", "Assets/scenes/27_forest/27_zoom_cart.unity");
		
		levels.Add("28_bastartd_home", "Assets/scenes/28_bastartd_home/28_bastartd_home.unity");
		levels.Add("28_zoom_catfish", "Assets/scenes/28_bastartd_home/28_zoom_catfish.unity");
		levels.Add("28_bastartd_home_ho", "Assets/scenes/28_bastartd_home/28_bastartd_home_ho.unity");
		levels.Add("28_zoom_door", "Assets/scenes/28_bastartd_home/28_zoom_door.unity");
		levels.Add("28_zoom_ladder", "Assets/scenes/28_bastartd_home/28_zoom_ladder.unity");
		levels.Add("28_zoom_snag", "Assets/scenes/28_bastartd_home/28_zoom_snag.unity");
		levels.Add("28_zoom_target", "Assets/scenes/28_bastartd_home/28_zoom_target.unity");
		
		levels.Add("29_loft", "Assets/scenes/29_loft/29_loft.unity");
		levels.Add("29_zoom_mica", "Assets/scenes/29_loft/29_zoom_mica.unity");
		levels.Add("29_zoom_casket", "Assets/scenes/29_loft/29_zoom_casket.unity");
		levels.Add("29_zoom_hollow", "Assets/scenes/29_loft/29_zoom_hollow.unity");
		levels.Add("29_zoom_stick", "Assets/scenes/29_loft/29_zoom_stick.unity");
		levels.Add("29_zoom_stonetree", "Assets/scenes/29_loft/29_zoom_stonetree.unity");
		
		levels.Add("29_mg_casket", "Assets/scenes/29_mg_casket/29_mg_casket.unity");
		
		levels.Add("30_old_alley", "Assets/scenes/30_old_alley/30_old_alley.unity");
		levels.Add("30_zoom_quiver", "Assets/scenes/30_old_alley/30_zoom_quiver.unity");
		levels.Add("30_zoom_roots", "Assets/scenes/30_old_alley/30_zoom_roots.unity");
		
		levels.Add("30_mg_lock", "Assets/scenes/30_mg_lock/30_mg_lock.unity");
		
		levels.Add("31_stonetree", "Assets/scenes/31_stonetree/31_stonetree.unity");
		levels.Add("31_zoom_tree", "Assets/scenes/31_stonetree/31_zoom_tree.unity");
		levels.Add("31_zoom_footpath", "Assets/scenes/31_stonetree/31_zoom_footpath.unity");
		levels.Add("31_stonetree_ho", "Assets/scenes/31_stonetree/31_stonetree_ho.unity");
		
		levels.Add("32_kinder_jail", "Assets/scenes/32_kinder_jail/32_kinder_jail.unity");
		levels.Add("32_zoom_tree_ladder", "Assets/scenes/32_kinder_jail/32_zoom_tree_ladder.unity");
		levels.Add("32_zoom_stone", "Assets/scenes/32_kinder_jail/32_zoom_stone.unity");
		levels.Add("32_zoom_ray_cage", "Assets/scenes/32_kinder_jail/32_zoom_ray_cage.unity");
		levels.Add("32_zoom_cage_2", "Assets/scenes/32_kinder_jail/32_zoom_cage_2.unity");
		levels.Add("32_zoom_cage_1", "Assets/scenes/32_kinder_jail/32_zoom_cage_1.unity");
		levels.Add("32_zoom_bonfire", "Assets/scenes/32_kinder_jail/32_zoom_bonfire.unity");
		
		levels.Add("32_mg_gears", "Assets/scenes/32_mg_gears/32_mg_gears.unity");
		
		//CE
		levels.Add("101_order_den", "Assets/scenes/CE/101_order_den/101_order_den.unity");
		// Entries marked "//CE" use numbers from 101 upward and sit one folder deeper, under
		// "Assets/scenes/CE/". For example, this key maps to
		// "Assets/scenes/CE/101_order_den/101_zoom_basket.unity".
		levels.Add("101_zoom_basket", "Assets/scenes/CE/101_order_den/101_zoom_basket.unity");
		
		levels.Add("101_mg_water_labirint", "Assets/scenes/CE/101_mg_water_labirint/101_mg_water_labirint.unity");
		
		//CE
		levels.Add("102_backstreet", "Assets/scenes/CE/102_backstreet/102_backstreet.unity");
		levels.Add("102_backstreet_ho", "Assets/scenes/CE/102_backstreet/102_backstreet_ho.unity");
		levels.Add("102_zoom_lamp", "Assets/scenes/CE/102_backstreet/102_zoom_lamp.unity");

		//CE
		levels.Add("102_zoom_door", "Assets/scenes/CE/102_backstreet/102_zoom_door.unity");
		//CE
		levels.Add("102_zoom_tower_window", "Assets/scenes/CE/102_backstreet/102_zoom_tower_window.unity");

		//CE
		levels.Add("103_castle_courtyard", "Assets/scenes/CE/103_castle_courtyard/103_castle_courtyard.unity");
		levels.Add("103_zoom_window", "Assets/scenes/CE/103_castle_courtyard/103_zoom_window.unity");
		levels.Add("103_zoom_wheel", "Assets/scenes/CE/103_castle_courtyard/103_zoom_wheel.unity");
		levels.Add("103_zoom_hammers", "Assets/scenes/CE/103_castle_courtyard/103_zoom_hammers.unity");
		levels.Add("103_zoom_guard", "Assets/scenes/CE/103_castle_courtyard/103_zoom_guard.unity");
		levels.Add("103_zoom_gate", "Assets/scenes/CE/103_castle_courtyard/103_zoom_gate.unity");
		levels.Add("103_zoom_barrel", "Assets/scenes/CE/103_castle_courtyard/103_zoom_barrel.unity");
		levels.Add("103_zoom_prison", "Assets/scenes/CE/103_castle_courtyard/103_zoom_prison.unity");

		//CE
		levels.Add("104_inside_tower", "Assets/scenes/CE/104_inside_tower/104_inside_tower.unity");
		levels.Add("104_zoom_shaft", "Assets/scenes/CE/104_inside_tower/104_zoom_shaft.unity");
		levels.Add("104_zoom_banner", "Assets/scenes/CE/104_inside_tower/104_zoom_banner.unity");
		levels.Add("104_zoom_door", "Assets/scenes/CE/104_inside_tower/104_zoom_door.unity");
		levels.Add("104_zoom_doloto", "Assets/scenes/CE/104_inside_tower/104_zoom_doloto.unity");
		levels.Add("104_mg_balista", "Assets/scenes/CE/104_mg_balista/104_mg_balista.unity");

		//CE
		levels.Add("105_gentlewoman_room", "Assets/scenes/CE/105_gentlewoman_room/105_gentlewoman_room.unity");
		levels.Add("105_zoom_fake_book", "Assets/scenes/CE/105_gentlewoman_room/105_zoom_fake_book.unity");
		levels.Add("105_zoom_chest", "Assets/scenes/CE/105_gentlewoman_room/105_zoom_chest.unity");
		levels.Add("105_zoom_bed", "Assets/scenes/CE/105_gentlewoman_room/105_zoom_bed.unity");
		levels.Add("105_zoom_bird_cage", "Assets/scenes/CE/105_gentlewoman_room/105_zoom_bird_cage.unity");
		levels.Add("105_mg_lockcrack", "Assets/scenes/CE/105_mg_lockcrack/105_mg_lockcrack.unity");
		levels.Add("105_mg_flowers", "Assets/scenes/CE/105_mg_flowers/105_mg_flowers.unity");

		//CE
		levels.Add("106_keeptower_room", "Assets/scenes/CE/106_keeptower_room/106_keeptower_room.unity");
		levels.Add("106_zoom_roof", "Assets/scenes/CE/106_keeptower_room/106_zoom_roof.unity");
		levels.Add("106_zoom_mini_tower", "Assets/scenes/CE/106_keeptower_room/106_zoom_mini_tower.unity");
		levels.Add("106_zoom_gorgulia", "Assets/scenes/CE/106_keeptower_room/106_zoom_gorgulia.unity");

		//CE
		levels.Add("107_castle_basement", "Assets/scenes/CE/107_castle_basement/107_castle_basement.unity");
		levels.Add("107_castle_basement_ho", "Assets/scenes/CE/107_castle_basement/107_castle_basement_ho.unity");
		levels.Add("107_zoom_seallock", "Assets/scenes/CE/107_castle_basement/107_zoom_seallock.unity");
		levels.Add("107_zoom_deadman", "Assets/scenes/CE/107_castle_basement/107_zoom_deadman.unity");
		levels.Add("107_zoom_box", "Assets/scenes/CE/107_castle_basement/107_zoom_box.unity");
		levels.Add("107_zoom_water", "Assets/scenes/CE/107_castle_basement/107_zoom_water.unity");

		//CE
		levels.Add("108_floodgate", "Assets/scenes/CE/108_floodgate/108_floodgate.unity");
		levels.Add("108_zoom_platform", "Assets/scenes/CE/108_floodgate/108_zoom_platform.unity");
		levels.Add("108_zoom_lever", "Assets/scenes/CE/108_floodgate/108_zoom_lever.unity");
		// Three keys share the single folder "108_mg_floodgate", one scene file each. Lookup is
		// still one key to one path.
		levels.Add("108_mg_floodgate_wolf", "Assets/scenes/CE/108_mg_floodgate/108_mg_floodgate_wolf.unity");
		levels.Add("108_mg_floodgate_cat", "Assets/scenes/CE/108_mg_floodgate/108_mg_floodgate_cat.unity");
		levels.Add("108_mg_floodgate_lion", "Assets/scenes/CE/108_mg_floodgate/108_mg_floodgate_lion.unity");

		//CE
		levels.Add("109_pagan_temple", "Assets/scenes/CE/109_pagan_temple/40_pagan_temple.unity");
		levels.Add("109_zoom_hook", "Assets/scenes/CE/109_pagan_temple/109_zoom_hook.unity");
		levels.Add("109_zoom_stick", "Assets/scenes/CE/109_pagan_temple/109_zoom_stick.unity");

		// This last entry follows the CE block, but its path uses the top-level "Assets/scenes/"
		// folder without the "CE" segment.
		levels.Add("199_outro_screen", "Assets/scenes/199_outro_screen/199_outro_screen.unity");
		
		// The table becomes visible only here, after every Add has succeeded. From now on, List()
		// returns this instance.
		s_levelsList = levels;
	}
	
	/// <summary>
	/// Returns the key-to-path table and builds it on first use. The result is the live shared
	/// dictionary, not a copy. Adding, removing or replacing an entry through it changes what every
	/// later caller sees, and nothing rebuilds it from Create() once it is set.
	/// </summary>
	public static Dictionary<string, string> List()
	{
		// Lazy initialisation: Create() runs only while the field is still null. This happens on
		// the first call, and again on a later call if an earlier Create() threw before assigning
		// the field.
		if(s_levelsList == null){
			Create();
		}
		// After creation, every call returns the same Dictionary reference. Two callers that each
		// call List() are working on one shared object.
		return s_levelsList;
	}
}
