-- The adventure runtime that Adventure.AdventureSystem calls.
-- One script runs at a time, as a coroutine that UpdateAdventure resumes once a frame with the frame's
-- time. Its start and end go to AdventureSystem.OnSetScript through the class table AdventureSystem
-- (AdventureSystemForLua). A script is a file Lua/Adventure/<name>.lua that returns the script's function;
-- its first resume gets the arguments it was loaded with, later ones the time since the last.

local script_ = nil         -- the running script's coroutine
local script_args_ = nil    -- the arguments of its first resume, until it has had it
local timer_pause_ = false  -- while paused the scripts' clock stands still
local chapter_dir_ = ""     -- the running chapter's folder, "Chapter_01/"

local function ReportScript(valid)
	-- Until the adventure system exists its class table is not there; InitializeAdventure reports then.
	if AdventureSystem ~= nil and AdventureSystem.Instance ~= nil then
		AdventureSystem.Instance():OnSetScript(valid)
	end
end

-- Waits seconds of adventure time (time does not pass while the timer is paused).
function Wait(seconds)
	local t = 0
	while t < seconds do
		t = t + coroutine.yield()
	end
end

-- A new adventure system starts with the clock running, and hears of a script loaded before it existed.
function InitializeAdventure()
	timer_pause_ = false
	if script_ ~= nil then ReportScript(true) end
end

-- The instances the scripts use, taken again after the game data has been reset.
function BindDataInstance()
	Map = MapSystem.Instance()
	SystemData = SystemForLua.GetSystemData()
end

function UpdateAdventure(dt)
	if script_ == nil then return end
	local co = script_
	local ok, err
	if script_args_ ~= nil then
		local args = script_args_
		script_args_ = nil
		ok, err = coroutine.resume(co, table.unpack(args, 1, args.n))
	else
		ok, err = coroutine.resume(co, timer_pause_ and 0 or dt)
	end
	-- A script that loaded another one has handed over to it.
	if script_ ~= co then return end
	if not ok or coroutine.status(co) == "dead" then
		script_ = nil
		ReportScript(false)
		if not ok then error(err, 0) end
	end
end

function LoadAdventureScript(name, ...)
	local chunk, err = loadfile("Lua/Adventure/" .. name .. ".lua")
	if chunk == nil then error(err, 0) end
	script_ = coroutine.create(chunk())
	script_args_ = table.pack(...)
	ReportScript(true)
end

-- A script of the running chapter, by its name in the chapter's folder.
function CallAdventureScript(name, ...)
	LoadAdventureScript(chapter_dir_ .. name, ...)
end

function CallAdventureChapterScript(dir)
	chapter_dir_ = dir
end

function EndChapter()
	chapter_dir_ = ""
	if script_ ~= nil then
		script_ = nil
		script_args_ = nil
		ReportScript(false)
	end
end

function SetAdventureTimerPause(pause)
	timer_pause_ = pause
end
