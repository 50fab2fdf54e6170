-- Binaural voices, listed by chara_name (the screen adds "All"). id indexes the system data's
-- binaural_voice_flags (unlocked when set). file_name is under Resources/Audio/Voice.

Database.BinauralVoice = {
	{ id = 0, voice_title = "Good Morning", file_name = "binaural_a_01", chara_name = "Character A" },
	{ id = 1, voice_title = "A Walk Outside", file_name = "binaural_a_02", chara_name = "Character A" },
	{ id = 2, voice_title = "Good Night", file_name = "binaural_a_03", chara_name = "Character A" },
	{ id = 3, voice_title = "Whispers", file_name = "binaural_b_01", chara_name = "Character B" },
	{ id = 4, voice_title = "Behind You", file_name = "binaural_b_02", chara_name = "Character B" },
	{ id = 5, voice_title = "Tea Time", file_name = "binaural_c_01", chara_name = "Character C" },
	{ id = 6, voice_title = "Lullaby", file_name = "binaural_c_02", chara_name = "Character C" },
}
