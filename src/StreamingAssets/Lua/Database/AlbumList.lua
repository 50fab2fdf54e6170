-- Pictures and movies of the album. id indexes the system data's album_flags (unlocked when set). Entries of one
-- group share a thumbnail; 8 groups fill more than one page of 2 x 3. file_name and thumbnail are sprites under
-- Resources; a movie entry's file_name plays as file_name .. ".mp4" from StreamingAssets.

Database.AlbumList = {
	{ id = 0, file_name = "album_01_a", group = "g01", thumbnail = "album_thumb_01", movie = false },
	{ id = 1, file_name = "album_01_b", group = "g01", thumbnail = "album_thumb_01", movie = false },
	{ id = 2, file_name = "album_01_c", group = "g01", thumbnail = "album_thumb_01", movie = false },
	{ id = 3, file_name = "album_02_a", group = "g02", thumbnail = "album_thumb_02", movie = false },
	{ id = 4, file_name = "album_02_b", group = "g02", thumbnail = "album_thumb_02", movie = false },
	{ id = 5, file_name = "album_03_a", group = "g03", thumbnail = "album_thumb_03", movie = false },
	{ id = 6, file_name = "album_04_a", group = "g04", thumbnail = "album_thumb_04", movie = false },
	{ id = 7, file_name = "album_05_a", group = "g05", thumbnail = "album_thumb_05", movie = false },
	{ id = 8, file_name = "album_05_b", group = "g05", thumbnail = "album_thumb_05", movie = false },
	{ id = 9, file_name = "album_06_a", group = "g06", thumbnail = "album_thumb_06", movie = false },
	{ id = 10, file_name = "album_07_a", group = "g07", thumbnail = "album_thumb_07", movie = false },
	{ id = 11, file_name = "movie_01", group = "g08", thumbnail = "album_thumb_08", movie = true },
}
