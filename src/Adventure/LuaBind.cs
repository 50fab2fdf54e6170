using TaldaDor.MkGo.Lua;

namespace Adventure
{
	// The classes AdventureSystem requires: each LuaBind_X registers the Lua class table X. Those deriving from
	// MkLuaBind<C> fill it from the C# class C; the others name script classes whose C# side is not in this
	// code, and register only their empty class table.
	public class LuaBind_AdventureSystem : MkLuaBind<AdventureSystemForLua> { }
	public class LuaBind_MoveCamera : MkLuaBind<MoveCamera> { }
	public class LuaBind_MapSystem : MkLuaBind<Scene.Map.MapSystem> { }
	public class LuaBind_MapCharacter : MkLuaBind<Scene.Map.MapCharacterForLua> { }
	public class LuaBind_MapPlayerCharacter : MkLuaBind<Scene.Map.MapPlayerCharacter> { }

	public class LuaBind_AdventureTransformObject { }
	public class LuaBind_AdventureTextObject { }
	public class LuaBind_AdventureImageObject { }
	public class LuaBind_AdventureChoiceWindow { }
	public class LuaBind_AdventureEffectObject { }
	public class LuaBind_AdventureBustUpObject { }
	public class LuaBind_AdventurePrefabObject { }
	public class LuaBind_AdventureAnimationObject { }
	public class LuaBind_AdventureCameraObject { }
	public class LuaBind_AdventureFade { }
	public class LuaBind_AdventureBlind { }
	public class LuaBind_NavMeshObstacle { }
	public class LuaBind_MirrorReflection { }
	public class LuaBind_RadialBlur { }
	public class LuaBind_TwirlEffectFilter { }
	public class LuaBind_MapNpc { }
	public class LuaBind_MapDoor { }
	public class LuaBind_MapSwitchAnimation { }
	public class LuaBind_MapEnemy { }
	public class LuaBind_MapTrapEnemy { }
	public class LuaBind_AdventureChildGameObject { }
}
