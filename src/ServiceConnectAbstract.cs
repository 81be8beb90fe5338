/*
 * Base for platform login and achievement services. Login, achievement and leaderboard screens go
 * through Unity's Social API, while each subclass supplies logout, unlocking, score reporting and
 * the map from game achievement IDs to platform IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


public abstract class ServiceConnectAbstract : MonoBehaviour, IServiceConnect
{
    public Dictionary<int, string> achievements = new Dictionary<int, string>();

    private void Begin()
    {
        FillAchievementDictionary();
    }

    public virtual void Login(Action<bool> callback)
    {
        Social.localUser.Authenticate(callback);

        // The dictionary is filled right after Authenticate is called, without waiting for the
        // callback's result.
        Begin();
    }

    public abstract void Logout();

    public abstract void UnlockAchievement(int ach_ID, double progress);

    public abstract void ReportScore(long score, string board, Action<bool> callback);

    public void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderBoards()
    {
        Social.ShowLeaderboardUI();
    }

    protected string GetPlatformID(int gameId)
    {
        // Unknown IDs give an empty string rather than an exception.
        if (!achievements.ContainsKey(gameId))
        {
            return string.Empty;
        }

        return achievements[gameId];
    }

    protected abstract void FillAchievementDictionary();
}
