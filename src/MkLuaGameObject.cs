using TaldaDor.MkGo.Lua;
using UnityEngine;

/// <summary>
/// A GameObject handed to Lua. Lua can pass it back wherever C# takes a GameObject.
/// </summary>
public class MkLuaGameObject
{
	private GameObject game_object_;

	public MkLuaGameObject(GameObject game_object)
	{
		game_object_ = game_object;
	}

	public string GetName() { return game_object_.name; }

	public static implicit operator GameObject(MkLuaGameObject obj)
	{
		return obj == null ? null : obj.game_object_;
	}
}

public class LuaBind_MkLuaGameObject : MkLuaBind<MkLuaGameObject> { }
