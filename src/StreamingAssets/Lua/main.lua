-- Entry script of the game's Lua, run once by HauntedLua. Paths are under StreamingAssets and are found
-- through UniLua.LuaFile's loaders.

Database = Database or {}

dofile("Lua/Database/StringTable.lua")
dofile("Lua/Database/BGMList.lua")
dofile("Lua/Database/AlbumList.lua")
dofile("Lua/Database/CastMessage.lua")
dofile("Lua/Database/BinauralVoice.lua")
dofile("Lua/Database/BasicKnowledge.lua")

-- The adventure runtime (InitializeAdventure, UpdateAdventure, LoadAdventureScript...).
dofile("Lua/Adventure/Adventure.lua")
