/*
 * Activates Google Play Games, signs the local user in, and reports achievements through Unity's
 * Social API. Every reported ID is stored in a PlayerPrefsX string array. After login, one
 * completion check runs, then every stored ID is reported again at five-second gaps. Each report
 * queues another check. The two isRunning flags keep a check waiting while uploads run, and hold
 * new check requests while one is running. Instance creates one persistent object on first use.
 */
using DG.Tweening;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using System;
using System.Collections.Generic;

public class GameCenter_iOS : MonoBehaviour
{
  private const string LCOALACHIEVEMENTS_KEY = "local_achievements";
  private const int ACHIEVEMENTS_SUM = 38;

  private bool isRunning_UploadLocalAchievements;
	private bool isRunning_CheckAchievementCompleted;

  private void Start()
	{
		// Saved games are enabled, and the platform is activated before Login touches
		// Social.localUser.
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		StartCoroutine(Login());
	}

  private IEnumerator Login()
	{
		yield return null;
		// The result is only logged, and the coroutine goes on without waiting for the callback.
		Social.localUser.Authenticate(delegate (bool success)
				{
			if(success)
			{
				Debug.Log("Authentication successful");
				Debug.Log(Social.localUser.userName);
				Debug.Log(Social.localUser.id);
			}
			else
			{
				Debug.Log("Authentication failed");
			}
		});
    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
    // The first check runs to its end before the stored IDs are uploaded.
    yield return StartCoroutine(CheckAchievementCompleted());
		StartCoroutine(UploadLocalAchievements());
		yield break;
	}

  private IEnumerator UploadLocalAchievements()
  {
    isRunning_UploadLocalAchievements = true;
    yield return new WaitForSecondsRealtime(5f);
    // Each stored ID is reported again. ReportAchievement skips IDs already stored, so the list
    // keeps its length, and each call queues a check.
    string[] ids = PlayerPrefsX.GetStringArray(LCOALACHIEVEMENTS_KEY);
    for(int cnt = 0; cnt < ids.Length;cnt++)
    {
      yield return new WaitForSecondsRealtime(5f);
      ReportAchievement(ids[cnt]);
    }
    isRunning_UploadLocalAchievements = false;
  }

  public void ShowAchievementUI()
  {
    Social.ShowAchievementsUI();
  }

  public void ResetAllAchievements()
  {
    GameCenterPlatform.ResetAllAchievements(delegate (bool b)
    {
      Debug.Log("achievement reset : " + b);
    });
  }

  public void ReportAchievement(string achievementID)
  {
    // The ID is lowered and prefixed to name a static field on GPGSIDs, so "Finality" looks up
    // achievement_finality. An ID with no such field makes GetField return null, and GetValue then
    // throws.
    string text = typeof(GPGSIDs).GetField("achievement_" + achievementID.ToLower()).GetValue(null).ToString();
    // Progress 100.0 reports the achievement as fully complete.
    Social.ReportProgress(text, 100.0, delegate (bool success)
    {
      Debug.Log((!success) ? "アチーブメント報告は失敗しました" : "アチーブメント報告は成功しました");
    });
    string[] stringArray = PlayerPrefsX.GetStringArray(LCOALACHIEVEMENTS_KEY);
    // The loop runs one pass past the end. Reaching k == Length means no match, so the ID is
    // appended to a copy and saved: stored ["a"] and "b" gives ["a","b"]. A match stops without
    // saving.
    for(int k = 0;k <= stringArray.Length;k++)
    {
      if(k == stringArray.Length)
      {
        var cn = new string[] { achievementID };
        var array = new string[stringArray.Length + cn.Length];
        stringArray.CopyTo(array, 0);
        cn.CopyTo(array, stringArray.Length);
        PlayerPrefsX.SetStringArray(LCOALACHIEVEMENTS_KEY, array);
        break;
      }
      if(string.Equals(stringArray[k] , achievementID))
      {
        break;
      }
    }
    // Stopping by name first cancels a request still waiting, so repeated reports leave at most
    // one pending request.
    StopCoroutine("RequestCompleteCheck");
    StartCoroutine("RequestCompleteCheck");
  }

  /// <summary>
  /// Polls every five seconds until no check is running, then starts one and ends.
  /// </summary>
  private IEnumerator RequestCompleteCheck()
  {
    while(true)
    {
      if(!isRunning_CheckAchievementCompleted)
      {
        StartCoroutine(CheckAchievementCompleted());
        break;
      }
      Debug.Log("CompleteCheckrefused");
      yield return new WaitForSeconds(5f);
    }
  }

  private IEnumerator CheckAchievementCompleted()
  {
    isRunning_CheckAchievementCompleted = true;
    // Waits while uploads run, then five more real-time seconds before loading achievements.
    while(isRunning_UploadLocalAchievements)
    {
      yield return new WaitForSecondsRealtime(5f);
    }
    yield return new WaitForSecondsRealtime(5f);
    Social.LoadAchievements( delegate( IAchievement [] achievements )
    {
      if(achievements != null)
      {
        // At least 37 loaded entries are needed, one below ACHIEVEMENTS_SUM.
        if(achievements.Length >= 38 - 1)
        {
          // flag turns true as soon as any entry blocks the report.
          bool flag = false;
          string Id38 = typeof(GPGSIDs).GetField("achievement_" + "Finality".ToLower()).GetValue(null).ToString();
          for(int i = 0; i < achievements.Length;i++)
          {
            // The final achievement is skipped; if every other one is completed, entry 0 of the
            // index table is reported, unless it is completed already.
            if(achievements[i].id == Id38)
            {
              if(achievements[i].completed) { flag = true; break; }
              continue;
            }
            if(!achievements[i].completed)
            {
              flag = true;
              break;
            }
          }
          if(!flag)
          {
            ReportAchievement(AchievementDB_Mobile.Index2ID_Dict[0]);
          }
        }
      }
    } );
    // The flag is cleared right after LoadAchievements is called, not inside its callback.
    isRunning_CheckAchievementCompleted = false;
  }

  private static GameCenter_iOS instance = null;

  /// <summary>
  /// Creates a GameObject named after the type, keeps it across scene loads and adds this
  /// component; later calls return the same instance.
  /// </summary>
  public static GameCenter_iOS Instance()
  {
    if(instance == null)
    {
      var obj = new GameObject();
      obj.name = typeof(GameCenter_iOS).ToString();
      DontDestroyOnLoad(obj);
      instance = obj.AddComponent<GameCenter_iOS>();
      Debug.Log(instance);
    }
    return instance;
  }
}
