// Stand-in for the Ultimate Mobile asset: the sign-in service with leaderboards and achievements,
// billing, ads and sharing, and its singletons. Each service prints one short line for what it does.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The same one instance per type as SA.Common.Pattern.SA_Singleton.</summary>
public static class SA_Singleton<T> where T : new()
{
    public static T Instance => SA.Common.Pattern.SA_Singleton<T>.Instance;
}

namespace SA.Common.Pattern
{
    public static class SA_Singleton<T> where T : new()
    {
        static T instance;

        public static T Instance => instance == null ? instance = new T() : instance;
    }
}

public enum UM_ConnectionState
{
    UNDEFINED,
    CONNECTED,
    DISCONNECTED
}

public enum UM_TimeSpan
{
    ALL_TIME
}

public enum UM_CollectionType
{
    GLOBAL
}

public class UM_Player
{
    public string Name { get; set; }

    public Texture2D SmallPhoto { get; set; }
}

public class UM_Score
{
    public long LongScore { get; set; }
}

public class UM_LeaderboardResult
{
}

/// <summary>Signs in at once; keeps each leaderboard's best score and each achievement's percent.</summary>
public class UM_GameServiceManager
{
    readonly Dictionary<string, long> scores = new Dictionary<string, long>();
    readonly Dictionary<string, float> achievements = new Dictionary<string, float>();

    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;
    public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;

    public UM_ConnectionState ConnectionSate { get; private set; }

    public UM_Player Player { get; private set; }

    /// <summary>
    /// Signs in at once, with no prompt or network, under the machine's user name.
    /// </summary>
    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTED;
        Player = new UM_Player { Name = Environment.UserName, SmallPhoto = new Texture2D(96, 96) };
        Console.WriteLine("Signed in as " + Player.Name);
        OnPlayerConnected?.Invoke();
    }

    public void Disconnect()
    {
        ConnectionSate = UM_ConnectionState.DISCONNECTED;
        Console.WriteLine("Signed out");
        OnPlayerDisconnected?.Invoke();
    }

    public void ShowLeaderBoardsUI()
    {
        Console.WriteLine("Showing the leaderboards");
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Console.WriteLine("Showing leaderboard " + leaderboardId);
    }

    public void ShowAchievementsUI()
    {
        Console.WriteLine("Showing the achievements");
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        scores[leaderboardId] = Math.Max(score, scores.GetValueOrDefault(leaderboardId));
        Console.WriteLine("Score " + score + " submitted to " + leaderboardId);
        ActionScoreSubmitted?.Invoke(new UM_LeaderboardResult());
    }

    public UM_Score GetCurrentPlayerScore(string leaderboardId, UM_TimeSpan timeSpan, UM_CollectionType collection)
    {
        return new UM_Score { LongScore = scores.GetValueOrDefault(leaderboardId) };
    }

    public void UnlockAchievement(string achievementId)
    {
        SetProgress(achievementId, 100);
    }

    public void IncrementAchievement(string achievementId, float percentage)
    {
        SetProgress(achievementId, achievements.GetValueOrDefault(achievementId) + percentage);
    }

    public void ResetAchievements()
    {
        achievements.Clear();
        Console.WriteLine("Achievements reset");
    }

    void SetProgress(string achievementId, float percent)
    {
        achievements[achievementId] = Math.Min(percent, 100);
        Console.WriteLine("Achievement " + achievementId + " at " + achievements[achievementId] + "%");
    }
}

public class UM_InAppProduct
{
    public string id;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

/// <summary>Billing: every purchase answers unpaid, unless a test's own call sets PaidByTest.</summary>
public class UM_InAppPurchaseManager
{
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    /// <summary>Set only by a test's own call; nothing in the game or the example sets it.</summary>
    public bool PaidByTest;

    public bool IsInited { get; private set; }

    public void Init()
    {
        IsInited = true;
    }

    public void Purchase(string productId)
    {
        Console.WriteLine("Purchase of " + productId + (PaidByTest ? ": paid" : ": not paid"));
        OnPurchaseFlowFinishedAction?.Invoke(new UM_PurchaseResult { isSuccess = PaidByTest, product = new UM_InAppProduct { id = productId } });
    }
}

/// <summary>Banners get ids from 1 up and are shown or hidden; a loaded interstitial plays to the end.</summary>
public static class UM_AdManager
{
    static readonly Dictionary<int, bool> banners = new Dictionary<int, bool>();
    static int lastBannerId;
    static bool interstitialLoaded;

    public static event Action OnInterstitialLoaded;
    public static event Action OnInterstitialLoadFail;
    public static event Action OnInterstitialClosed;

    /// <summary>
    /// Does nothing here; the ads work without it.
    /// </summary>
    public static void Init()
    {
    }

    public static void ResetActions()
    {
        OnInterstitialLoaded = null;
        OnInterstitialLoadFail = null;
        OnInterstitialClosed = null;
    }

    public static int CreateAdBanner(TextAnchor anchor)
    {
        banners[++lastBannerId] = true;
        Console.WriteLine("Banner " + lastBannerId + " created at " + anchor + " and shown");
        return lastBannerId;
    }

    public static void ShowBanner(int id)
    {
        SetBanner(id, true);
    }

    public static void HideBanner(int id)
    {
        SetBanner(id, false);
    }

    public static void RefreshBanner(int id)
    {
        Console.WriteLine("Banner " + id + " refreshed");
    }

    public static void DestroyBanner(int id)
    {
        banners.Remove(id);
        Console.WriteLine("Banner " + id + " destroyed");
    }

    static void SetBanner(int id, bool shown)
    {
        if (banners.ContainsKey(id))
        {
            banners[id] = shown;
            Console.WriteLine("Banner " + id + (shown ? " shown" : " hidden"));
        }
    }

    public static void LoadInterstitialAd()
    {
        // Loads at once and never fails, so OnInterstitialLoadFail is never raised here.
        interstitialLoaded = true;
        OnInterstitialLoaded?.Invoke();
    }

    public static void ShowInterstitialAd()
    {
        if (interstitialLoaded)
        {
            interstitialLoaded = false;
            Console.WriteLine("Interstitial ad played");
            OnInterstitialClosed?.Invoke();
        }
    }
}

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message)
    {
        ShareMedia(caption, message, null);
    }

    public static void ShareMedia(string caption, string message, Texture2D texture)
    {
        Console.WriteLine("Sharing \"" + caption + "\": " + message + (texture == null ? "" : " with a " + texture.width + "x" + texture.height + " picture"));
    }
}
