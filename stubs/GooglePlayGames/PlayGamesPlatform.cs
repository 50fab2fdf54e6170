// Stand-in for the Google Play Games plug-in's platform (GooglePlayGames.PlayGamesPlatform) and its client
// configuration (GooglePlayGames.BasicApi.PlayGamesClientConfiguration): the Play Games sign-in and achievements
// service as a Social platform (a SignInService, stubs/UnityEngine/Social.cs: it needs the network, and answers at
// the end of a frame), with the saved-games store of SavedGame.cs. With DebugLogEnabled it logs each request.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		readonly bool saved_games_;
		PlayGamesClientConfiguration(Builder builder) { saved_games_ = builder.saved_games_; }

		/// <summary>Whether the saved-games store may be used; off unless the builder enabled it.</summary>
		public bool EnableSavedGames { get { return saved_games_; } }

		public class Builder
		{
			internal bool saved_games_;
			public Builder EnableSavedGames() { saved_games_ = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(this); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : SignInService
	{
		static PlayGamesPlatform instance_;
		static PlayGamesPlatform() { World.OnReset(() => { instance_ = null; DebugLogEnabled = false; }); }

		PlayGamesClientConfiguration config_;
		readonly SavedGameStore saved_game_;

		PlayGamesPlatform(PlayGamesClientConfiguration config) : base("Play Games")
		{
			config_ = config;
			saved_game_ = new SavedGameStore(this);
		}

		public static bool DebugLogEnabled { get; set; }
		protected override bool Logging { get { return DebugLogEnabled; } }

		/// <summary>The platform; made with the default configuration (no saved games) if none was given.</summary>
		public static PlayGamesPlatform Instance
		{
			get { return instance_ ?? (instance_ = new PlayGamesPlatform(default(PlayGamesClientConfiguration))); }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance_ == null) instance_ = new PlayGamesPlatform(configuration);
			else instance_.config_ = configuration;
		}

		/// <summary>Makes Play Games the platform UnityEngine.Social talks to.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		internal PlayGamesClientConfiguration Configuration { get { return config_; } }

		public ISavedGameClient SavedGame { get { return saved_game_; } }
	}
}
