-- The save point. With ":system" it saves the system data and ends when the save has ended; the save
-- window of the map's save point is opened from C# (CreateSaveWindow).
return function(name, mode)
	if mode == ":system" then
		SystemForLua.SaveSystemData()
		while SystemForLua.IsSaving() do
			coroutine.yield()
		end
	end
end
