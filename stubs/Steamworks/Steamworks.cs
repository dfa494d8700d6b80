// Stand-in for Steamworks.NET (namespace Steamworks): written from the game's calls, not from the maker's sources.
// Steam is not running here: SteamAPI says so, callbacks and call results never fire, and stats, achievements and
// leaderboards answer as Steam does when it is absent (false, zero, invalid handles).
using System;

namespace Steamworks
{
	public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultNoConnection = 3 }
	public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodNone = 0, k_ELeaderboardSortMethodAscending = 1, k_ELeaderboardSortMethodDescending = 2 }
	public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNone = 0, k_ELeaderboardDisplayTypeNumeric = 1, k_ELeaderboardDisplayTypeTimeSeconds = 2, k_ELeaderboardDisplayTypeTimeMilliSeconds = 3 }
	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone = 0, k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate = 2 }
	public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1, k_ELeaderboardDataRequestFriends = 2, k_ELeaderboardDataRequestUsers = 3 }

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
		public static readonly AppId_t Invalid = new AppId_t(0);
		public override string ToString() { return m_AppId.ToString(); }
	}
	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public static readonly CSteamID Nil = new CSteamID(0);
		public override string ToString() { return m_SteamID.ToString(); }
	}
	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(ulong id) { m_GameID = id; }
		public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
		public bool IsValid() { return m_GameID != 0; }
		public override string ToString() { return m_GameID.ToString(); }
	}
	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
		public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b) { return a.m_SteamAPICall == b.m_SteamAPICall; }
		public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b) { return !(a == b); }
		public override bool Equals(object o) { return o is SteamAPICall_t c && c == this; }
		public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
	}
	public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; } }
	public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; } }
	public struct UGCHandle_t { public ulong m_UGCHandle; public UGCHandle_t(ulong value) { m_UGCHandle = value; } }

	public struct GameOverlayActivated_t { public byte m_bActive; }
	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; public CSteamID m_steamIDUser; }
	public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserAchievementStored_t { public ulong m_nGameID; public bool m_bGroupAchievement; public string m_rgchAchievementName; public uint m_nCurProgress; public uint m_nMaxProgress; }
	public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
	public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
	public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; public SteamLeaderboard_t m_hSteamLeaderboard; public int m_nScore; public byte m_bScoreChanged; public int m_nGlobalRankNew; public int m_nGlobalRankPrevious; }
	public struct LeaderboardUGCSet_t { public EResult m_eResult; public SteamLeaderboard_t m_hSteamLeaderboard; }

	public static class SteamAPI
	{
		public static bool Init() { return false; }
		public static bool IsSteamRunning() { return false; }
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }
	}

	// With no Steam, nothing is ever dispatched: the handlers given are not called.
	public sealed class Callback<T> : IDisposable
	{
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
		public void Unregister() { }
		public void Dispose() { }
	}

	public sealed class CallResult<T> : IDisposable
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		SteamAPICall_t call = SteamAPICall_t.Invalid;

		/// <summary>
		/// The handler given to Create or Set is dropped in this stub and never called, whereas
		/// Steamworks.NET keeps it and calls it once the API call completes.
		/// </summary>
		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(); }
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null) { call = hAPICall; }
		public bool IsActive() { return call != SteamAPICall_t.Invalid; }
		public void Cancel() { call = SteamAPICall_t.Invalid; }
		public void Dispose() { Cancel(); }
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return AppId_t.Invalid; }
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return CSteamID.Nil; }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return ""; }
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats() { return false; }
		public static bool StoreStats() { return false; }
		public static bool SetAchievement(string pchName) { return false; }
		public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = false; return false; }
		public static bool GetStat(string pchName, out int pData) { pData = 0; return false; }
		public static bool GetStat(string pchName, out float pData) { pData = 0f; return false; }
		public static bool SetStat(string pchName, int nData) { return false; }
		public static bool SetStat(string pchName, float fData) { return false; }
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName) { return SteamAPICall_t.Invalid; }
		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType) { return SteamAPICall_t.Invalid; }
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount) { return SteamAPICall_t.Invalid; }
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd) { return SteamAPICall_t.Invalid; }
		public static SteamAPICall_t AttachLeaderboardUGC(SteamLeaderboard_t hSteamLeaderboard, UGCHandle_t hUGC) { return SteamAPICall_t.Invalid; }
	}
}
