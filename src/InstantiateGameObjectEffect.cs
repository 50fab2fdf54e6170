/*
 * Spawns one copy of prefab at start and gives it the prefab's name, dropping the "(Clone)" suffix
 * Unity adds.
 */
using UnityEngine;
using DG.Tweening;

public class InstantiateGameObjectEffect : MonoBehaviour
{
	private void Start()
	{
		GameObject gameObject = Instantiate(this.prefab) as GameObject;
		gameObject.name = prefab.name;
	}

	[SerializeField]
	private GameObject prefab;
}
