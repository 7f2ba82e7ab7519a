/*
 * Wraps Google Play Games sign-in, sign-out, achievement unlocks, leaderboard display and score
 * posting in one persistent component. A caller gets the component through GetOrCreateInstance,
 * which also stores the SceneBase that Login reports to, so that call must come before Login.
 * Login and ShowLeaderBoard activate the platform and authenticate when needed, copying the local
 * user's name and id into userInfo. The other calls do nothing unless the user is already
 * authenticated.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class GPSManager : MonoBehaviour
{
    /// <summary>
    /// Static and overwritten on every GetOrCreateInstance call, so only the most recent caller
    /// receives login results.
    /// </summary>
    public static SceneBase listen;
    public static GPSManager GetOrCreateInstance(SceneBase listener)
    {
        listen = listener;
        // Lookup is by object name; DontDestroyOnLoad keeps the first object across scene loads,
        // so later calls reuse its component instead of creating another.
        GameObject go = GameObject.Find(@"MPlayManager");
        if (!go)
        {
            go = new GameObject(@"MPlayManager");
            go.AddComponent<GPSManager>();
            DontDestroyOnLoad(go);
        }
        return go.GetComponent<GPSManager>();
    }

    /// <summary>
    /// Cleared on Logout; nothing in this class adds entries.
    /// </summary>
    public System.Collections.Hashtable userCache = new System.Collections.Hashtable();
    public GooglePlayUserInfo userInfo = new GooglePlayUserInfo();  
      
    #region Authenticate

    /// <summary>  
    /// 初始化，登陆Google Play  
    /// </summary>  
    public void Login()  
    {  
        if (!IsAuthenticated())  
        {
            PlayGamesPlatform.Activate();
            // Authenticate completes asynchronously, so userInfo is filled and the listener
            // notified only inside this callback; on failure all three user fields are emptied.
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    userInfo.displayName = Social.localUser.userName;
                    userInfo.userId = Social.localUser.id;
                    listen.LoginOK();
                }
                else
                {
                    userInfo.displayName = string.Empty;
                    userInfo.userId = string.Empty;
                    userInfo.photoUrl = string.Empty;
                    listen.LoginFailed();
                }
            });
        }
        else  
        {
            // Already signed in, so the listener is told immediately without another platform
            // call.
            userInfo.displayName = Social.localUser.userName;
            userInfo.userId = Social.localUser.id;
            listen.LoginOK();
        }  
    }

    /// <summary>  
    /// This determines whether this user has already logged in Google  
    /// </summary>  
    public bool IsAuthenticated()  
    {
        return Social.localUser.authenticated;
    }  
    #endregion

    #region Exit
    /// <summary>  
    /// Sign out and clear all information  
    /// </summary>  
    public void Logout()  
    {  
        if (IsAuthenticated())  
        {  
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut(); 
            userCache.Clear();  
        }
    }  
    #endregion

    #region Achievement
    /// <summary>  
    /// 完成成就上报  
    /// </summary>  
    public static Dictionary<string, bool> achievements = new Dictionary<string, bool>();
    public void CompleteAchievement(string achievementId)  
    {  
        // An id is reported only if it is absent or its last report failed.
        if (!achievements.ContainsKey(achievementId) || !achievements[achievementId])
        {  
            if (IsAuthenticated())  
            {  
                // Set to true before reporting so repeated calls are skipped while a report is
                // pending; the callback then stores the real outcome, so a failed report leaves
                // the id eligible for a retry.
                achievements[achievementId] = true;
                ((GooglePlayGames.PlayGamesPlatform)Social.Active).ReportProgress(achievementId, 100.0, (bool success) =>
                {  
                    achievements[achievementId] = success;
                    Debug.Log("Achievement Ok");
                });  
            }  
        }  
    }  
    #endregion

    #region Leaderboard
    /// <summary>  
    /// Shows the score list panel.  
    /// </summary>  
    /// <param name="boardId">排行榜ID</param>  
    public void ShowLeaderBoard(string boardId)  
    {  
        if (!IsAuthenticated())  
        {
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool success) =>
            {
                // Tests the current sign-in state rather than the callback flag; if sign-in fails
                // the board is simply not shown and no one is notified.
                if (IsAuthenticated())  
                {  
                    userInfo.photoUrl = string.Empty;  
                    userInfo.displayName = Social.localUser.userName;  
                    userInfo.userId = Social.localUser.id;  
                    GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(boardId);
                }
            });
        }  
        else  
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(boardId);
        }  
    }  

    /// <summary>  
    /// 排行榜更新分数  
    /// </summary>  
    /// <param name="score">当前分数</param>  
    /// <param name="boardId">排行榜ID</param>  
    public void PushScore(long score, string boardId)  
    {  
        if (IsAuthenticated())  
        {  
            // The result is ignored, and an unauthenticated call drops the score without notice.
            Social.ReportScore(score, boardId, (bool success) => {
            });  
        }  
    }  
    #endregion
}

public class GooglePlayUserInfo  
{  
    /// <summary>
    /// Never set by GPSManager.
    /// </summary>
    public int order;  
    public string userId = string.Empty;  
    public string displayName = string.Empty;  
    public string photoUrl = string.Empty;  
}
