/*
 * Opens the Game Center achievements screen when tapped and ignores further taps for three
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class OptionMenu_AchievementButton : MonoBehaviour {
	WaitForSeconds ws = new WaitForSeconds(3.0f);
	bool avoidRapidFire = false;

	void Start(){
		tk2dButton button = GetComponent<tk2dButton>();
		button.ButtonPressedEvent += Pressed;
	}

	public void Pressed(tk2dButton t){
		// The flag is set before the coroutine starts and cleared only after the cached
		// three-second wait, so repeated presses do nothing in between.
		if(! avoidRapidFire){
			AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kDecide );
			GameCenter_iOS.Instance().ShowAchievementUI();
			avoidRapidFire = true;
			StartCoroutine( AvoidRapidFire() );
		}
	}

	IEnumerator AvoidRapidFire(){
		yield return ws;
		avoidRapidFire = false;
	}
}
