// Stand-in for the PS Vita saved-game plug-in (Sony.Vita.SavedGame, SonyVitaSavedGames): its log and save/load
// events, plugin messages and slot parameters. There is no device, so the events are declared and never raised.
#pragma warning disable CS0067 // the events are never raised: there is no device
namespace Sony.Vita.SavedGame
{
	public delegate void EventHandler(Messages.PluginMessage msg);

	public class Messages
	{
		public class PluginMessage
		{
			public string Text { get; internal set; }
		}
	}

	public static class Main
	{
		public static event EventHandler OnLog;
		public static event EventHandler OnLogWarning;
		public static event EventHandler OnLogError;
	}

	public static class SaveLoad
	{
		/// <summary>What the system's save dialog shows for a slot.</summary>
		public struct SavedGameSlotParams
		{
			public string title;
			public string subTitle;
			public string detail;
			public string iconPath;
		}

		public static event EventHandler OnGameSaved;
		public static event EventHandler OnGameLoaded;
		public static event EventHandler OnCanceled;
		public static event EventHandler OnGameDeleted;
		public static event EventHandler OnSaveError;
		public static event EventHandler OnLoadError;
		public static event EventHandler OnLoadNoData;
	}
}

namespace SonyVitaSavedGames
{
	/// <summary>The game imports this namespace and uses nothing from it; C# needs a type to declare it.</summary>
	internal static class NamespacePlaceholder { }
}
