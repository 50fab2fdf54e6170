/*
 * Builds a fixed lookup from scene names to the English location names shown to the player.
 * SaveLoadSceneManager creates one instance and looks up the active scene's name when it writes a
 * save slot's subtitle. The table must therefore hold every scene where that save path can run.
 * Several keys share one display name, so a name alone does not identify the scene it came from.
 */
using UnityEngine;
using System.Collections.Generic;
using ObjectConvert;

/// <summary>
/// Holds no state beyond the table, and each new instance rebuilds all 94 entries in its
/// constructor.
/// </summary>
public class MapNameDB_Mobile {
	/// <summary>
	/// Keys use the default ordinal, case-sensitive string comparison, so a lookup must match the
	/// scene name exactly. Indexing a key that is not present throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, string> mapNameDict;

	/// <summary>
	/// Dictionary.Add throws ArgumentException on a repeated key, so listing a scene name twice
	/// makes construction fail.
	/// </summary>
	public MapNameDB_Mobile(){
		// The table is filled in this local and assigned to the field only after every Add has
		// succeeded.
		Dictionary<string, string> dict = new Dictionary<string, string>();
		// Keys that share a stem and differ only by a _e, _m or _n ending resolve to one display
		// name. For example, all three hus_ayumi_living keys show "Shinozaki Residence Living
		// Room", so the saved text cannot tell them apart.
		dict.Add("scl_rural_room_e", "A Certain Middle School Classroom");
		dict.Add("scl_kisaragi_gate_e", "Kisaragi Academy Gate");
		dict.Add("scl_kisaragi_gate_m", "Kisaragi Academy Gate");
		dict.Add("scl_kisaragi_room_m", "Kisaragi Academy Classroom");
		dict.Add("scl_kisaragi_rooftop", "Kisaragi Academy Rooftop");

		dict.Add("hus_npc_room_e", "Girl's Bedroom");
		dict.Add("hus_ayumi_way", "Shinozaki Residence Hallway");
		dict.Add("hus_ayumi_living_m", "Shinozaki Residence Living Room");
		dict.Add("hus_ayumi_living_e", "Shinozaki Residence Living Room");
		dict.Add("hus_ayumi_living_n", "Shinozaki Residence Living Room");
		dict.Add("hus_ayumi_hinoe_e", "Shinozaki Residence Hinoe's Room");

		dict.Add("bil_house_main_m", "Residential Area");
		dict.Add("bil_house_main_e", "Residential Area");
		dict.Add("bil_house_main_n", "Residential Area");
		dict.Add("bil_house_convenience_e", "Commerce Area");
		dict.Add("bil_house_convenience_n", "Commerce Area");
		dict.Add("bil_house_aiko_e", "High-Class Apartments Parking Lot");

		dict.Add("apt_a_building", "Shimorenjaku Apartments A Wing");
		dict.Add("apt_b_building", "Shimorenjaku Apartments B Wing");
		dict.Add("apt_b_4f", "Shimorenjaku Apartments B Wing 4F");

		dict.Add("apt_makina_entrance", "Makina Shinozaki's Apt. Entranceway");
		dict.Add("apt_makina_kitchen", "Makina Shinozaki's Apt. Kitchen");
		dict.Add("apt_makina_toilet", "Makina Shinozaki's Apt. Bathroom");
		dict.Add("apt_makina_room", "Makina Shinozaki's Apt. Living Room");
		dict.Add("apt_makina_bedroom", "Makina Shinozaki's Apt. Bedroom");

		// School scenes often come in tenzin and chaos pairs that show the same name; for example,
		// scl_tenzin1f_main and scl_chaos1f_main both display "Main Building 1F Hallway".
		dict.Add("scl_tenzin1f_pool", "Poolside");
		dict.Add("scl_tenzin1f_gym", "Gym");
		dict.Add("scl_tenzin1f_main", "Main Building 1F Hallway");
		dict.Add("scl_chaos1f_main", "Main Building 1F Hallway");
		dict.Add("scl_tenzin1f_entrance", "Main Building 1F Entranceway");
		dict.Add("scl_tenzin1f_room4a", "Main Building 1F Classroom 4-A");
		dict.Add("scl_tenzin1f_room5a", "Main Building 1F Classroom 5-A");
		dict.Add("scl_chaos1f_room5a", "Main Building 1F Classroom 5-A");
		dict.Add("scl_tenzin1f_room6a", "Main Building 1F Classroom 6-A");
		dict.Add("scl_chaos1f_room6a", "Main Building 1F Classroom 6-A");
		dict.Add("scl_tenzin1f_janitor", "Main Building 1F Custodian's Closet");
		dict.Add("scl_tenzin1f_changing", "Main Building 1F Locker Room");
		dict.Add("scl_tenzin1f_stairs_east", "Main Building East Staircase (1F-2F)");
		dict.Add("scl_tenzin1f_stairs_west", "Main Building West Staircase (1F-2F)");
		dict.Add("scl_tenzin2f_main", "Main Building 2F Hallway");
		dict.Add("scl_chaos2f_main", "Main Building 2F Hallway");
		dict.Add("scl_tenzin2f_room1a", "Main Building 2F Classroom 1-A");
		dict.Add("scl_chaos2f_room1a", "Main Building 2F Classroom 1-A");
		dict.Add("scl_chaos2f_room1b", "Main Building 2F Classroom 1-B");
		dict.Add("scl_tenzin2f_room1c", "Main Building 2F Classroom 1-C");
		// With scl_tenzin2f_room1c, three different scenes display "Main Building 2F Classroom
		// 1-C".
		dict.Add("scl_chaos2f_room1c_1", "Main Building 2F Classroom 1-C");
		dict.Add("scl_chaos2f_room1c_2", "Main Building 2F Classroom 1-C");
		dict.Add("scl_tenzin2f_room2a", "Main Building 2F Classroom 2-A");
		dict.Add("scl_chaos2f_room2a", "Main Building 2F Classroom 2-A");
		dict.Add("scl_tenzin2f_room3a", "Main Building 2F Classroom 3-A");
		dict.Add("scl_chaos2f_room3a", "Main Building 2F Classroom 3-A");
		dict.Add("scl_tenzin2f_infirmary", "Main Building 2F Infirmary");
		dict.Add("scl_tenzin2f_science", "Main Building 2F Science Lab");
		dict.Add("scl_tenzin2f_stairs_east", "Main Building East Staircase (2F-3F)");
		dict.Add("scl_tenzin2f_stairs_west", "Main Building West Staircase (2F-3F)");
		dict.Add("scl_tenzin3f_main", "Main Building 3F Hallway");
		dict.Add("scl_chaos3f_main", "Main Building 3F Hallway");
		dict.Add("scl_tenzin3f_toilet_m", "Main Building 3F Boys' Lavatory");
		dict.Add("scl_tenzin3f_toilet_f", "Main Building 3F Girls' Lavatory");
		dict.Add("scl_tenzin3f_archives", "Main Building 3F Reference Room");
		dict.Add("scl_chaos3f_archives", "Main Building 3F Reference Room");
		dict.Add("scl_tenzin3f_chair", "Main Building 3F Room with Chair");
		// The three walkway scenes share one name, and so do the two courtyard scenes.
		dict.Add("scl_tenzin_way_f", "Covered Walkway");
		dict.Add("scl_tenzin_way_r", "Covered Walkway");
		dict.Add("scl_tenzin_way_collapse", "Covered Walkway");
		dict.Add("scl_tenzin_garden_f", "Courtyard");
		dict.Add("scl_tenzin_garden_r", "Courtyard");
		dict.Add("scl_tenzin_a1f_main", "Second Wing 1F Hallway");
		dict.Add("scl_chaos_a1f_main", "Second Wing 1F Hallway");
		dict.Add("scl_tenzin_a1f_staff", "Second Wing 1F Staff Room");
		dict.Add("scl_tenzin_a1f_music", "Second Wing 1F Music Room");
		dict.Add("scl_tenzin_a1f_toilet_m", "Second Wing 1F Boys' Lavatory");
		dict.Add("scl_tenzin_a1f_stairs_east", "Second Wing East Staircase");
		dict.Add("scl_chaos_a1f_stairs_east", "Second Wing East Staircase");
		dict.Add("scl_tenzin_a1f_stairs_west", "Second Wing West Staircase");
		dict.Add("scl_chaos_a1f_stairs_west", "Second Wing West Staircase");
		dict.Add("scl_tenzin_a3f_stairs_spiral", "Second Wing Spiral Staircase");
		dict.Add("scl_tenzin_a2f_main", "Second Wing 2F Hallway");
		dict.Add("scl_chaos_a2f_main", "Second Wing 2F Hallway");
		dict.Add("scl_tenzin_a2f_archives", "Second Wing 2F Permanent Records");
		dict.Add("scl_tenzin_a2f_arts", "Second Wing 2F Art Room");
		dict.Add("scl_tenzin_a2f_toilet_f", "Second Wing 2F Girls' Lavatory");
		dict.Add("scl_tenzin_a3f_rooftop", "Second Wing Tower Summit");

		// Keys whose value is "???" show that literal text, so a save made in such a scene reads
		// "Chapter", the chapter name, then " ???".
		dict.Add("scl_chaos1b_stairs00", "Underground Staircase");
		dict.Add("scl_chaos1b_way00", "Underground Passage");
		dict.Add("scl_chaos1b_room1", "Den");
		dict.Add("scl_chaos1b_room2", "Den");
		dict.Add("scl_chaos1b_room3", "Den");
		dict.Add("scl_chaos1b_mist", "???");
		dict.Add("scl_chaos1b_stairs01", "Underground Staircase");
		dict.Add("scl_chaos1f_gym", "???");
		dict.Add("scl_chaos3f_root", "???");
		dict.Add("scl_chaos3f_forest", "???");
		dict.Add("scl_chaos1b_dark", "???");
		mapNameDict = dict;
	}
}
