using System;
using UnityEngine;

/// <summary>
/// Small helpers for scripts.
/// </summary>
public static class ScriptHelper
{
	/// <summary>Calls action on every descendant of parent (children first-level down to the leaves), not on parent itself.</summary>
	public static void EnumerateTransformChildren(Transform parent, Action<Transform> action)
	{
		foreach (Transform child in parent)
		{
			action(child);
			EnumerateTransformChildren(child, action);
		}
	}
}
