/*
 * Connects the game to Google Play Games for sign-in, cloud saves, a leaderboard score and
 * achievements, reached through GetInstance on the SystemManager object. A save opens five
 * saved-game slots at once (WitchDiary, music, illust, recent, friend), fills each from
 * PlayerPrefs and commits it, and OnSavedGameWritten counts the finishes so the round reports only
 * once. A load walks the same slots one after another: each read callback writes PlayerPrefs and
 * opens the next slot, and the chain ends by sending EndLoadFinal to googlePlayPanel. Results show
 * through UIOperator info windows and messages sent to googlePlayPanel, while bLogin tracks
 * sign-in state.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Text;

public enum AchievementType {
	KHistory,
	KDocuments,
	KMembers,
	PlayCount,
	PlayTime,
	SaveData,
	Continue,
	Favorite,
	Recent
};

public class GPGSManager : MonoBehaviour {
	/// <summary>
	/// Cached instance returned by GetInstance, filled on first access.
	/// </summary>
	private static GPGSManager gs;
	/// <summary>
	/// Counts slot commits finished in the current save round, whether each succeeded or failed;
	/// OpenSavedGame resets it, and loadingOkCount below is the target of five, set to 0 once the
	/// round has reported.
	/// </summary>
	int loadingCount = 0;
	int loadingOkCount = 5;

	string progress = "ready";

	/// <summary>
	/// The SystemManager object must exist in the scene the first time this is read, since the
	/// lookup result is used without a check.
	/// </summary>
	public static GPGSManager GetInstance {//순수한 목적의 프로퍼티.
		get {
			if(gs == null)
			{
				gs = GameObject.Find("SystemManager").GetComponent<GPGSManager>();
			}
			return gs;
		}
	}

	void Start()
	{
		// Saved games are enabled here because every save and load path goes through
		// PlayGamesPlatform.Instance.SavedGame.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		// recommended for debugging:
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();
		// A missing FirstLogin key reads as 0, so the first launch runs the Social sign-in that
		// notifies googlePlayPanel; later launches authenticate the Play Games user directly and
		// report to ProcessAuthentication.
		if(PlayerPrefs.GetInt("FirstLogin") == 0)
		{
			PlayerPrefs.SetInt("FirstLogin",1);
			LoginGPGS();
		}else
		{
			PlayGamesLocalUser user = new PlayGamesLocalUser(GooglePlayGames.PlayGamesPlatform.Instance);
			user.Authenticate(ProcessAuthentication);
		}
		// One second later, CheckAutho sets bLogin if sign-in has already completed by then.
		Invoke("CheckAutho",1f);
	}

	public void ProcessAuthentication(bool success)
	{
	      if (success)
	      {
			bLogin = true;
	      }
	}

	public bool bLogin{get;set;}

	void init() {
		bLogin = false;
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		// recommended for debugging:
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();
		if(PlayerPrefs.GetInt("FirstLogin") == 0)
		{
			PlayerPrefs.SetInt("FirstLogin",1);
			LoginGPGS();
		}else
		{
			PlayGamesLocalUser user = new PlayGamesLocalUser(GooglePlayGames.PlayGamesPlatform.Instance);
			user.Authenticate(ProcessAuthentication);
		}
		Invoke("CheckAutho",1f);
	}

	public void SaveToCloud() {
		OpenSavedGame("WitchDiary", true);
	}

	/// <summary>
	/// For a save, all five opens are issued back to back and finish independently. For a load,
	/// only WitchDiary is opened here, and the other slots are chained from the read callbacks.
	/// </summary>
	void OpenSavedGame(string filename, bool bSave){
		loadingCount = 0;
		loadingOkCount = 5;
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		if(bSave)
		{
			// UseLongestPlaytime keeps the copy with the most play time when copies conflict,
			// which is why each commit stamps the DataSet play time.
			savedGameClient.OpenWithAutomaticConflictResolution("WitchDiary", DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave); 
			savedGameClient.OpenWithAutomaticConflictResolution("music", DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave2); 
			savedGameClient.OpenWithAutomaticConflictResolution("illust", DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave3); 
			savedGameClient.OpenWithAutomaticConflictResolution("recent", DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave4); 
			savedGameClient.OpenWithAutomaticConflictResolution("friend", DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave5); 
		}else
		{
			savedGameClient.OpenWithAutomaticConflictResolution("WitchDiary", DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead); 
		}
	}

	void OnSavedGameOpenedToSave(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		string txt;

		// A failed open goes to OnSavedGameWritten, so it still counts toward the round and can
		// raise the failure message.
		if (status == SavedGameRequestStatus.Success)
		{
			// handle reading or writing of saved game.
			//일단 string으로 저장해보죠.
			txt = "";
			// Packs diary_0 through diary_29, each followed by '}', so an entry's position gives
			// its index; a missing key still adds its '}'. For example, with only diary_1 set to
			// X, the text starts }X}} and ends with 30 separators in total.
			for(int i=0;i<30;i++)
			{
				if(PlayerPrefs.HasKey("diary_"+i))
					txt += PlayerPrefs.GetString("diary_"+i)+"}";
				else
					txt += "}";
			}

			// Play time comes in seconds from DataSet and becomes the slot's played time.
			SaveGame(game, Encoding.UTF8.GetBytes(txt), TimeSpan.FromSeconds(GetComponent<DataSet>().playTimes));
		}
		else
			OnSavedGameWritten(status, game);
	}

	/// <summary>
	/// Saves the music PlayerPrefs string to the music slot; the illust, recent (key diary_1000)
	/// and friend callbacks below follow the same pattern.
	/// </summary>
	void OnSavedGameOpenedToSave2(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		string music;

		if (status == SavedGameRequestStatus.Success)
		{
			music = PlayerPrefs.GetString("music");
			SaveGame(game, Encoding.UTF8.GetBytes(music), TimeSpan.FromSeconds(GetComponent<DataSet>().playTimes));
		}
		else
			OnSavedGameWritten(status, game);
	}

	void OnSavedGameOpenedToSave3(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		string illust;

		if (status == SavedGameRequestStatus.Success)
		{
			illust = PlayerPrefs.GetString("illust");
			SaveGame(game, Encoding.UTF8.GetBytes(illust), TimeSpan.FromSeconds(GetComponent<DataSet>().playTimes));
		}
		else
			OnSavedGameWritten(status, game);
	}

	void OnSavedGameOpenedToSave4(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		string recent;

		if (status == SavedGameRequestStatus.Success)
		{
			recent = PlayerPrefs.GetString("diary_1000");
			SaveGame(game, Encoding.UTF8.GetBytes(recent), TimeSpan.FromSeconds(GetComponent<DataSet>().playTimes));
		}
		else
			OnSavedGameWritten(status, game);
	}

	void OnSavedGameOpenedToSave5(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		string friend;

		if (status == SavedGameRequestStatus.Success)
		{
			friend = PlayerPrefs.GetString("friend");
			SaveGame(game, Encoding.UTF8.GetBytes(friend), TimeSpan.FromSeconds(GetComponent<DataSet>().playTimes));
		}
		else
			OnSavedGameWritten(status, game);
	}

	/// <summary>
	/// Stamps the play time and a description with the current local time, then commits the bytes;
	/// the result, success or not, arrives in OnSavedGameWritten.
	/// </summary>
	void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		builder = builder
			.WithUpdatedPlayedTime(totalPlaytime)
				.WithUpdatedDescription("Saved game at " + DateTime.Now);

		SavedGameMetadataUpdate updatedMetadata = builder.Build();

		savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
	}

	void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		loadingCount++;
		if (status == SavedGameRequestStatus.Success)
		{
			// Success is announced only when the fifth finish is a success and no failure has
			// reported yet. Setting loadingOkCount to 0 closes the round, since loadingCount is at
			// least 1 after the increment and can never equal 0.
			if(loadingCount == loadingOkCount)
			{
				GameObject.Find("googlePlayPanel").SendMessage("EndSave");
				GetComponent<UIOperator>().ShowInfoWindow(617);
				loadingOkCount = 0;
			}
		}
		else{
			// The first failure reports once and closes the round the same way, so later callbacks
			// from other slots neither repeat it nor announce success.
			if(loadingOkCount != 0)
			{//실패해도 되도록 출력
				loadingOkCount = 0;
				GetComponent<UIOperator>().ShowInfoWindow(616);
				GameObject.Find("googlePlayPanel").SendMessage("EndSave");
			}
		}
	}
	public void LoadFromCloud() {
		OpenSavedGame("WitchDiary", false);
	}
	
	/// <summary>
	/// If the first slot fails to open, the load ends at once with EndLoad and nothing is written
	/// to PlayerPrefs.
	/// </summary>
	void OnSavedGameOpenedToRead(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			// handle reading or writing of saved game.
			LoadGameData(game);
		}
		else
		{
			GetComponent<UIOperator>().ShowInfoWindow(619);
			GameObject.Find("googlePlayPanel").SendMessage("EndLoad");
		}
	}

	/// <summary>
	/// A failed open hands null data and its failure status to the read callback, so the chain
	/// still moves on to the next slot.
	/// </summary>
	void OnSavedGameOpenedToRead2(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			// handle reading or writing of saved game.
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ReadBinaryData(game, OnSavedGameDataRead2);
		}
		else
			OnSavedGameDataRead2(status, null);
	}

	void OnSavedGameOpenedToRead3(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			// handle reading or writing of saved game.
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ReadBinaryData(game, OnSavedGameDataRead3);
		}
		else
			OnSavedGameDataRead3(status, null);
	}

	void OnSavedGameOpenedToRead4(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			// handle reading or writing of saved game.
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ReadBinaryData(game, OnSavedGameDataRead4);
		}
		else
			OnSavedGameDataRead4(status, null);
	}

	void OnSavedGameOpenedToRead5(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			// handle reading or writing of saved game.
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ReadBinaryData(game, OnSavedGameDataRead5);
		}
		else
			OnSavedGameDataRead5(status, null);
	}

	void LoadGameData(ISavedGameMetadata game)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
	}

	void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
	{
		string txt;

		if (status == SavedGameRequestStatus.Success)
		{
			txt = System.Text.Encoding.UTF8.GetString(data);

			// Text of 20 characters or fewer shows info window 616 and ends the load with EndLoad,
			// so the later slots are not read.
			if(txt.Length > 20)
			{
				// Splitting on '}' gives one piece per saved entry plus a trailing empty piece,
				// and piece i goes back to diary_i. Pieces of 20 characters or fewer are skipped,
				// so the local entry is kept.
				string[] arrData = txt.Split('}');

				for(int i=0; i<arrData.Length; i++)
				{
					if(arrData[i].Length > 20)
						PlayerPrefs.SetString("diary_"+i, arrData[i]);
				}

				ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
				savedGameClient.OpenWithAutomaticConflictResolution("music", DataSource.ReadCacheOrNetwork,
					ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead2); 
			}else
			{
				GetComponent<UIOperator>().ShowInfoWindow(616);
				GameObject.Find("googlePlayPanel").SendMessage("EndLoad");
			}
		}
		else
		{
			GetComponent<UIOperator>().ShowInfoWindow(619);
			GameObject.Find("googlePlayPanel").SendMessage("EndLoad");
		}
	}

	void OnSavedGameDataRead2(SavedGameRequestStatus status, byte[] data)
	{
		string snd;

		if (status == SavedGameRequestStatus.Success)
		{
			snd = System.Text.Encoding.UTF8.GetString(data);

			// An empty or failed read keeps the local value; either way the chain goes on to the
			// illust slot.
			if(snd.Length > 0)
			{
				PlayerPrefs.SetString("music", snd);
			}
		}

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution("illust", DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead3); 
	}

	void OnSavedGameDataRead3(SavedGameRequestStatus status, byte[] data)
	{
		string snd;
		
		if (status == SavedGameRequestStatus.Success)
		{
			snd = System.Text.Encoding.UTF8.GetString(data);
			
			if(snd.Length > 0)
			{
				PlayerPrefs.SetString("illust", snd);
			}
		}
		
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution("recent", DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead4); 
	}

	void OnSavedGameDataRead4(SavedGameRequestStatus status, byte[] data)
	{
		string snd;
		
		if (status == SavedGameRequestStatus.Success)
		{
			snd = System.Text.Encoding.UTF8.GetString(data);
			
			if(snd.Length > 0)
			{
				PlayerPrefs.SetString("diary_1000", snd);
			}
		}
		
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution("friend", DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead5); 
	}

	void OnSavedGameDataRead5(SavedGameRequestStatus status, byte[] data)
	{
		string snd;
		
		if (status == SavedGameRequestStatus.Success)
		{
			snd = System.Text.Encoding.UTF8.GetString(data);
			
			if(snd.Length > 0)
			{
				PlayerPrefs.SetString("friend", snd);
			}
		}

		// Reached after the friend slot whatever its result; this is where the load signals that
		// it has finished.
		GameObject.Find("googlePlayPanel").SendMessage("EndLoadFinal");
	}

	public void LogoutGPGS(){
		if(Social.localUser.authenticated){
			((PlayGamesPlatform)Social.Active).SignOut();
			bLogin = false;
		}
	}
	
	public void LoginGPGS() {
		if(!Social.localUser.authenticated){
			Social.localUser.Authenticate(LoginCallBackGPGS);
		}
	}

	public bool Checking(){
		return Social.localUser.authenticated;
	}

	public void LoginGamecenter() {
		
	}

	void FailDataMessage()
	{
		GetComponent<UIOperator>().ShowInfoWindow(619);
	}

	void NoDataMessage()
	{
		GetComponent<UIOperator>().ShowInfoWindow(616);
	}
	
	void SaveSuccessMessage()
	{
		if(loadingCount == loadingOkCount)
			GetComponent<UIOperator>().ShowInfoWindow(617);
	}
	
	void SaveFailMessage()
	{
		GetComponent<UIOperator>().ShowInfoWindow(631);
	}

	void CheckAutho() {
		if(Social.localUser.authenticated){
			bLogin = true;
		}
	}

	public void LoginCallBackGPGS(bool result) {
		// bLogin takes the raw result, so a failed sign-in clears it; googlePlayPanel is told only
		// if it exists in the current scene.
		bLogin = result;
		if(GameObject.Find("googlePlayPanel"))
		{
			GameObject.Find("googlePlayPanel").SendMessage("OKLoginCheck");
		}
	}

	public void PostScore(float time) {
		// The score is the time in hundredths, truncated: 3.257 becomes 325.
		Social.ReportScore((long)(time*100), "YOUR_LEADERBOARD_ID", (bool success) => {
			if (success) {
				// handle success or failure
				progress = "success";
			} else {
				progress = "fail";
			}
		});
	}

	public void ProgessiveAchievement(AchievementType type, int value) {
		if (type == AchievementType.KHistory) {
		}
		
		if (type == AchievementType.PlayTime) {
		}
	}

	public void ShowLeaderboard() {
		if(!Social.localUser.authenticated) {
		}else
		{
			Social.ShowLeaderboardUI();	
		}
	}

	public void ShowAchievement() {
		// When signed out, this only starts sign-in; the achievements UI does not open in the same
		// call.
		if(!Social.localUser.authenticated) {
			LoginGPGS();
		}else
		{
			Social.ShowAchievementsUI();
		}
	}
	
	public void PostAchievement(string key) {
		// Reporting 100 percent completes the achievement; the sound plays only when the report
		// succeeds.
		Social.ReportProgress(key, 100.0, (bool success) => {
			if (success) {
				GetComponent<DataSet>().PlaySound("infoSound_6");
			}
		});
	}

}

public class IDs
{
    // Leaderboard
    public const string LB = "";
}
