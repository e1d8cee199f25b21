// Stand-in for Google Play Games' saved games (cloud saves), written from how GPGSManager calls them: the "cloud" is kept in memory for the whole run, callbacks answer at once; an open of a file the host marks as failing answers TimeoutError.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success, TimeoutError }

	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public class SavedGameMetadataUpdate
	{
		public class Builder
		{
			/// <summary>
			/// The builder drops the played time and description here, while Google Play Games'
			/// builder keeps them for the commit.
			/// </summary>
			public Builder WithUpdatedPlayedTime (TimeSpan newPlayedTime) { return this; }
			public Builder WithUpdatedDescription (string newDescription) { return this; }
			public SavedGameMetadataUpdate Build () => new SavedGameMetadataUpdate ();
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution (string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate (ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData (ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
	}

	public class MemorySavedGameClient : ISavedGameClient
	{
		public class File : ISavedGameMetadata
		{
			public string Filename { get; internal set; }
			public byte[] data = new byte[0];
		}

		/// <summary>The cloud: saved files by name, kept for the whole run (a new platform instance sees them).</summary>
		public static readonly Dictionary<string, File> files = new Dictionary<string, File> ();

		/// <summary>Files whose open fails (a lost connection, set by the host): the callback gets TimeoutError and no file.</summary>
		public readonly HashSet<string> failing = new HashSet<string> ();

		/// <summary>
		/// Source and strategy are ignored here.
		/// </summary>
		public void OpenWithAutomaticConflictResolution (string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (failing.Contains (filename)) { callback (SavedGameRequestStatus.TimeoutError, null); return; }
			if (!files.TryGetValue (filename, out File file)) files[filename] = file = new File { Filename = filename };
			callback (SavedGameRequestStatus.Success, file);
		}

		public void CommitUpdate (ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			File file = files[metadata.Filename];
			file.data = (byte[])updatedBinaryData.Clone ();
			callback (SavedGameRequestStatus.Success, file);
		}

		public void ReadBinaryData (ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			completedCallback (SavedGameRequestStatus.Success, (byte[])files[metadata.Filename].data.Clone ());
		}
	}
}
