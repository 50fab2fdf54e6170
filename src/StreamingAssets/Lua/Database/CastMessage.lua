-- Cast messages. id indexes the system data's cast_message_flags (unlocked when set); 10 entries fill more than
-- one page of 4 x 2. image_file is a sprite, sound_file a voice under Resources/Audio/Voice/CastMessage,
-- message_file the subtitles StreamingAssets/CastMessage/<message_file>.xml.

Database.CastMessage = {
	{ id = 0, image_file = "cast_01", sound_file = "cast_voice_01", message_file = "cast_message_01" },
	{ id = 1, image_file = "cast_02", sound_file = "cast_voice_02", message_file = "cast_message_02" },
	{ id = 2, image_file = "cast_03", sound_file = "cast_voice_03", message_file = "cast_message_03" },
	{ id = 3, image_file = "cast_04", sound_file = "cast_voice_04", message_file = "cast_message_04" },
	{ id = 4, image_file = "cast_05", sound_file = "cast_voice_05", message_file = "cast_message_05" },
	{ id = 5, image_file = "cast_06", sound_file = "cast_voice_06", message_file = "cast_message_06" },
	{ id = 6, image_file = "cast_07", sound_file = "cast_voice_07", message_file = "cast_message_07" },
	{ id = 7, image_file = "cast_08", sound_file = "cast_voice_08", message_file = "cast_message_08" },
	{ id = 8, image_file = "cast_09", sound_file = "cast_voice_09", message_file = "cast_message_09" },
	{ id = 9, image_file = "cast_10", sound_file = "cast_voice_10", message_file = "cast_message_10" },
}
