using UnityEngine;
using Adventure;

namespace Scene.Map {
/// <summary>
/// An object on the map the player can examine. Examining it calls CallScript, which by default loads
/// its adventure script (Lua/Adventure/&lt;script_name_&gt;.lua, e.g. MapObjectSavePoint) with the object's
/// name, as the map object scripts take it. Objects that act in C# (a save point opening its window)
/// override it.
/// </summary>
public class MapObjectTarget : MonoBehaviour {

	[SerializeField] string script_name_;

	public virtual void CallScript( AdventureSystem adventure_system ) {
		adventure_system.LoadScript( script_name_, name );
	}
}
}

// MapObjectTarget_RunCScript imports this namespace and uses nothing from it; C# needs a type to
// declare a namespace.
namespace Player { internal static class NamespacePlaceholder { } }
