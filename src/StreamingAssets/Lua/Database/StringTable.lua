-- Texts the menus read through HauntedLua.GetTable (placeholder English). Lists are 1-based, in menu order.

Database.StringTable = {
	yes = "Yes",
	no = "No",

	-- Option menu: volume settings, name tag list, ending list.
	option = {
		"Change the volume of music, sounds and voices.",
		"Look back on the name tags you have found.",
		"Look back on the endings you have reached.",
		"See the achievements you have earned.",
	},

	volume_setting = {
		-- Volume menu: music, system sounds, sound effects, voices.
		explain = {
			"Volume of the background music.",
			"Volume of the system sounds.",
			"Volume of the sound effects.",
			"Volume of the voices.",
		},
		volume_reset = { "Reset every volume to its default?" },
		message_to_save_system_data = { "Save the volume settings?" },
	},

	-- Bonus menu: album, cast messages, music, binaural voices, basic knowledge.
	bonus = {
		"View the pictures and movies you have unlocked.",
		"Hear messages from the cast.",
		"Listen to the music of the game.",
		"Listen to the binaural voices.",
		"Read up on the basic knowledge of the story.",
	},

	-- Asked before the playlist is cleared.
	voice_list = { "Clear the playlist?" },

	adventure_menu = {
		return_to_title_message = { "Return to the title screen? Unsaved progress is lost." },
		-- Adventure menu: items, options, load, return to title, quick save.
		explain = {
			"Check the items you carry.",
			"Change the game settings.",
			"Load a saved game.",
			"Return to the title screen.",
			"Save here and stop for now.",
		},
	},

	-- string.Format with hours ("000"), minutes ("00") and seconds ("00").
	play_time = "{0}:{1}:{2}",
}
