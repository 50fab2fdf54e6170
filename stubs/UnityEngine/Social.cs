// Stand-in for Unity's social API: UnityEngine.Social, UnityEngine.SocialPlatforms (IAchievement, ILocalUser,
// IUserProfile, ISocialPlatform) and Game Center (UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform).
// Social passes each call to the active platform: Game Center, as on iOS, until another one (Play Games) is
// activated. A platform here is a sign-in service with no server behind it: signing in and reporting need the
// network (GAME_OFFLINE=1 makes them fail), achievements are kept as reported, and every answer comes back at the
// end of a frame, never during the call. Nothing is drawn: an achievements screen is a log line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active_;
		static Social() { World.OnReset(() => active_ = null); }

		/// <summary>The platform every call below goes to; Game Center until another one is set.</summary>
		public static ISocialPlatform Active
		{
			get { return active_ ?? GameCenterPlatform.game_center_; }
			set { active_ = value; }
		}
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
	}

	/// <summary>
	/// Not Unity API: what the stand-in platforms share, one player's account on one service. The player signs in, and
	/// the service takes reports, only while the network is reachable; it keeps each achievement's best progress.
	/// </summary>
	public abstract class SignInService : ISocialPlatform, ILocalUser
	{
		static readonly List<Action> answers_ = new List<Action>();
		static SignInService()
		{
			World.OnFrame(() => { var now = answers_.ToArray(); answers_.Clear(); foreach (var a in now) a(); });
			World.OnReset(answers_.Clear);
		}
		/// <summary>Queues a service's answer for the end of the frame (of the next one, outside a frame).</summary>
		internal static void Answer(Action a) { answers_.Add(a); }
		internal static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		readonly string service_;
		readonly Dictionary<string, double> achievements_ = new Dictionary<string, double>();
		bool authenticated_;

		protected SignInService(string service) { service_ = service; }
		protected virtual bool Logging { get { return true; } }
		internal void Log(string text) { if (Logging) Debug.Log(service_ + ": " + text); }

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return authenticated_; } }
		public string userName { get { return authenticated_ ? "Player" : ""; } }
		public string id { get { return authenticated_ ? "player-0001" : "0"; } }

		public void Authenticate(Action<bool> callback)
		{
			bool ok = Online;
			Log(ok ? "signed in" : "sign-in failed: no network");
			Answer(() => { authenticated_ |= ok; callback(ok); });
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = authenticated_ && Online;
			Log("report " + achievementID + " " + progress + (ok ? "" : " refused: " + (authenticated_ ? "no network" : "not signed in")));
			if (ok) achievements_[achievementID] = Math.Max(progress, achievements_.TryGetValue(achievementID, out var p) ? p : 0);
			Answer(() => callback(ok));
		}

		/// <summary>What was reported; none when not signed in or offline.</summary>
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] list = authenticated_ && Online
				? achievements_.Select(kv => (IAchievement)new Achievement(kv.Key, kv.Value >= 100.0)).ToArray() : new IAchievement[0];
			Log("loaded " + list.Length + " achievements");
			Answer(() => callback(list));
		}

		public void ShowAchievementsUI()
		{
			Debug.Log(service_ + (authenticated_ ? ": achievements UI shown" : ": achievements UI not shown: not signed in"));
		}

		internal void ResetAll(Action<bool> callback)
		{
			bool ok = authenticated_ && Online;
			if (ok) achievements_.Clear();
			Answer(() => callback(ok));
		}

		sealed class Achievement : IAchievement
		{
			public Achievement(string id, bool completed) { this.id = id; this.completed = completed; }
			public string id { get; }
			public bool completed { get; }
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	/// <summary>Game Center: the default platform; its statics act on the one Game Center account.</summary>
	public class GameCenterPlatform : SignInService
	{
		internal static GameCenterPlatform game_center_ = new GameCenterPlatform();
		static GameCenterPlatform() { World.OnReset(() => game_center_ = new GameCenterPlatform()); }

		GameCenterPlatform() : base("Game Center") { }

		/// <summary>Whether iOS would show its banner when an achievement completes; nothing is drawn here, so nothing to keep.</summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }

		/// <summary>Clears the player's Game Center achievements; fails unless signed in to Game Center and online.</summary>
		public static void ResetAllAchievements(Action<bool> callback) { game_center_.ResetAll(callback); }
	}
}
