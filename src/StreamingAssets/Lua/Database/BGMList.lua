-- Music of the BGM list. id indexes the system data's bgm_flags (unlocked when set); the list is shown in id
-- order. file_name is under Resources/Audio/BGM.

Database.BGMList = {
	{ id = 0, song_title = "Opening Theme", file_name = "bgm_00" },
	{ id = 1, song_title = "Quiet Hallway", file_name = "bgm_01" },
	{ id = 3, song_title = "Footsteps", file_name = "bgm_03" },
	{ id = 2, song_title = "Old Library", file_name = "bgm_02" },
	{ id = 4, song_title = "Chase", file_name = "bgm_04" },
	{ id = 5, song_title = "Ending Theme", file_name = "bgm_05" },
}
