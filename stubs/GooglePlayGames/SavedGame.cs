// Stand-in for the Google Play Games plug-in's saved games (GooglePlayGames.BasicApi.SavedGame: ISavedGameClient,
// ISavedGameMetadata, SavedGameRequestStatus, SavedGameMetadataUpdate): the server is a folder under the persistent
// data path, PlayGamesServer/SavedGames, holding each named snapshot as one file of bytes. As the real service, it
// needs saved games enabled in the configuration, a signed-in player and the network, and answers at the end of a
// frame; a snapshot never written reads as no bytes.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }
	public enum DataSource { ReadNetworkOnly }
	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
	}

	/// <summary>Changes to a snapshot's description; none are kept here.</summary>
	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	/// <summary>Not plug-in API: the store behind PlayGamesPlatform.SavedGame.</summary>
	public class SavedGameStore : ISavedGameClient
	{
		/// <summary>For tests: while true no request reaches the server, and none is answered. Cleared on World reset.</summary>
		public static bool ServerSilent;
		static SavedGameStore() { World.OnReset(() => ServerSilent = false); }

		readonly PlayGamesPlatform platform_;
		internal SavedGameStore(PlayGamesPlatform platform) { platform_ = platform; }

		static string Folder { get { return Path.Combine(Application.persistentDataPath, "PlayGamesServer", "SavedGames"); } }

		sealed class Metadata : ISavedGameMetadata
		{
			public bool IsOpen { get; set; }
			public string Filename { get; set; }
		}

		/// <summary>Why the service refuses a request now, or Success.</summary>
		SavedGameRequestStatus Check(ISavedGameMetadata metadata, bool needsOpen)
		{
			if (!platform_.Configuration.EnableSavedGames) return SavedGameRequestStatus.InternalError;
			if (!platform_.localUser.authenticated) return SavedGameRequestStatus.AuthenticationError;
			if (needsOpen && (!(metadata is Metadata) || !metadata.IsOpen)) return SavedGameRequestStatus.BadInputError;
			return SignInService.Online ? SavedGameRequestStatus.Success : SavedGameRequestStatus.TimeoutError;
		}

		bool Lost(string request)
		{
			if (ServerSilent) platform_.Log("saved game " + request + ": no answer");
			return ServerSilent;
		}

		void Answer(string request, SavedGameRequestStatus status, Action answer)
		{
			platform_.Log("saved game " + request + ": " + status);
			SignInService.Answer(answer);
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (Lost("open " + filename)) return;
			var status = string.IsNullOrEmpty(filename) ? SavedGameRequestStatus.BadInputError : Check(null, false);
			var metadata = new Metadata { Filename = filename, IsOpen = status == SavedGameRequestStatus.Success };
			Answer("open " + filename, status, () => callback(status, metadata));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (Lost("read")) return;
			var status = Check(metadata, true);
			byte[] data = null;
			if (status == SavedGameRequestStatus.Success)
			{
				var path = Path.Combine(Folder, metadata.Filename);
				data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			}
			Answer("read " + metadata?.Filename, status, () => completedCallback(status, data));
		}

		/// <summary>Replaces the snapshot's bytes; the metadata is closed afterwards, as the plug-in's is.</summary>
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (Lost("commit")) return;
			var status = Check(metadata, true);
			if (status == SavedGameRequestStatus.Success)
			{
				Directory.CreateDirectory(Folder);
				File.WriteAllBytes(Path.Combine(Folder, metadata.Filename), updatedBinaryData);
				((Metadata)metadata).IsOpen = false;
			}
			Answer("commit " + metadata?.Filename + " (" + updatedBinaryData.Length + " bytes)", status, () => callback(status, metadata));
		}
	}
}
