/*
 * A map target whose script call runs the assigned action delegate and ignores the adventure
 * system; nothing happens when no action is set.
 */
using System;
using Scene.Map;
using Adventure;
using Player;
using UnityEngine;

public class MapObjectTarget_RunCScript : MapObjectTarget
{
  public Action action;

	public MapObjectTarget_RunCScript()
	{
		
	}
  public override void CallScript(AdventureSystem adventure_system)
  {
    if(action != null) action();
  }
}
