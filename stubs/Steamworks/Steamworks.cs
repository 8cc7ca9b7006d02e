// Stand-in for Steamworks.NET (a sign-in and stats service, not rebuilt): the stats and achievements
// of one local user kept in memory, and callbacks queued by the calls and run by SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public enum EResult { k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2, k_EResultInvalidParam = 8 }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }
    }

    public struct CGameID
    {
        readonly ulong m_GameID;

        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }

        public static explicit operator ulong(CGameID id) => id.m_GameID;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            SteamState.handlers.Add((typeof(T), arg => func((T)arg)));
            return new Callback<T>();
        }
    }

    internal static class SteamState
    {
        internal static uint appId = 480;
        internal static readonly List<(Type type, Action<object> handler)> handlers = new List<(Type, Action<object>)>();
        internal static readonly Queue<object> queued = new Queue<object>();
        internal static readonly Dictionary<string, object> stats = new Dictionary<string, object>();
        internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        internal static readonly Dictionary<string, (double count, double length)> rates = new Dictionary<string, (double, double)>();

        internal static ulong GameId => (ulong)new CGameID(SteamUtils.GetAppID());

        internal static void Reset()
        {
            handlers.Clear();
            queued.Clear();
            stats.Clear();
            achievements.Clear();
            rates.Clear();
            SteamManager.Initialized = false;
        }
    }

    public static class SteamAPI
    {
        public static void RunCallbacks()
        {
            while (SteamState.queued.Count > 0)
            {
                object callback = SteamState.queued.Dequeue();
                foreach (var (type, handler) in SteamState.handlers.ToArray())
                {
                    if (type == callback.GetType()) handler(callback);
                }
            }
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => new AppId_t(SteamState.appId);
    }

    public static class SteamFriends
    {
        /// <summary>
        /// Returns the OS user name, not the Steam persona name as Steamworks.NET does.
        /// </summary>
        public static string GetPersonaName() => Environment.UserName;
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            // Always queues OK at once; real Steam may report failure.
            SteamState.queued.Enqueue(new UserStatsReceived_t { m_nGameID = SteamState.GameId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool StoreStats()
        {
            SteamState.queued.Enqueue(new UserStatsStored_t { m_nGameID = SteamState.GameId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetStat(string name, out int data)
        {
            data = SteamState.stats.TryGetValue(name, out var v) && v is int i ? i : 0;
            // True for a stored name of the other type too, with data 0; Steam returns false then.
            return SteamState.stats.ContainsKey(name);
        }

        public static bool GetStat(string name, out float data)
        {
            data = SteamState.stats.TryGetValue(name, out var v) && v is float f ? f : 0f;
            return SteamState.stats.ContainsKey(name);
        }

        public static bool SetStat(string name, int data)
        {
            // Always true, creating the stat; Steam rejects names the app does not define.
            SteamState.stats[name] = data;
            return true;
        }

        public static bool SetStat(string name, float data)
        {
            SteamState.stats[name] = data;
            return true;
        }

        /// <summary>Adds the session to the stat's totals and keeps their count per second as the stat's value.</summary>
        public static bool UpdateAvgRateStat(string name, float countThisSession, double sessionLength)
        {
            SteamState.rates.TryGetValue(name, out var total);
            total = (total.count + countThisSession, total.length + sessionLength);
            SteamState.rates[name] = total;
            if (total.length > 0) SteamState.stats[name] = (float)(total.count / total.length);
            return true;
        }

        /// <summary>False for an achievement the user's data does not hold.</summary>
        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = SteamState.achievements.TryGetValue(name, out bool a) && a;
            return SteamState.achievements.ContainsKey(name);
        }

        public static bool SetAchievement(string name)
        {
            SteamState.achievements[name] = true;
            // Queued here with zero progress; Steam posts it after StoreStats.
            SteamState.queued.Enqueue(new UserAchievementStored_t { m_nGameID = SteamState.GameId, m_rgchAchievementName = name });
            return true;
        }

        /// <summary>
        /// Returns the name itself for "name", else empty; Steam gives localized name, description
        /// or hidden flag.
        /// </summary>
        public static string GetAchievementDisplayAttribute(string name, string key) => key == "name" ? name : "";

        public static bool ResetAllStats(bool achievementsToo)
        {
            // Removes stats, so GetStat returns false; Steam resets them to defaults.
            SteamState.stats.Clear();
            if (achievementsToo)
            {
                foreach (string name in new List<string>(SteamState.achievements.Keys)) SteamState.achievements[name] = false;
            }
            return true;
        }
    }
}
