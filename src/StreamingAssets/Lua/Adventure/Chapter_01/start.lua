-- Chapter 1 opens: the map holds the player while the opening plays, then hands it back.
return function()
	Map:SetPlayerCharacterUpdate(false)
	Wait(1.0)
	Map:SetPlayerCharacterUpdate(true)
end
