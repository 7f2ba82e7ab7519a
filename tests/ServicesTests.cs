using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests : Play
{
    string Since(int mark) => output.ToString().Substring(mark);

    [Fact]
    public void MultiplayerLobbyJoinsPostsTheScoreAndListsHighScoresBestFirst()
    {
        var round = new Server.GameServer(Path.Combine(AppContext.BaseDirectory, "repo"), 35);
        SceneBase.serverPath = round.url;
        Load("Menu");
        Do("click Multiplayer");
        Do("click Guest");
        Until(() => Levels.current == "Game");
        Frames(2);
        Assert.Equal(GameModes.MULTIPLAYER, SceneBase.gameMode);
        Assert.NotNull(Find("Lobby"));
        Assert.Equal(70 + SceneBase.fogAmount / 8f * (SceneBase.fogAmount / 8f), RenderSettings.fogEndDistance, 3);
        Assert.Equal(SceneBase.isRain == 1, Find("Rain") != null);
        DateTime start = SceneBase.timeToStart;

        Do("click JoinNow");
        Assert.Null(Find("Lobby"));
        new WWW(round.url + "?c=result&n=Ace&s=99999");
        Until(() => Find("Continue") != null);
        Player().Play("Base.idle");
        Do("click Continue");
        Until(() => round.requests.Any(r => r.StartsWith("/?c=result&n=Guest&s=")));
        Assert.NotNull(Find("Lobby"));
        Assert.Equal(start, SceneBase.timeToStart, TimeSpan.FromSeconds(1.5));
        Until(() => Find("HighScores") != null);
        string[] names = Text("Name").Split('\n');
        Assert.Equal("1. Ace", names[0].Trim());
        Assert.Equal("2. Guest", names[1].Trim());
    }

    [Fact]
    public void ProfileListsPacksDownloadsTheChosenOneAndTheNextGameWearsIt()
    {
        Load("Profile");
        Do("click Next");
        Assert.Equal(1, PlayerPrefs.GetInt("MeAvatar"));
        Assert.NotNull(Find("Girl"));
        Do("click Prev");
        Assert.Equal(0, PlayerPrefs.GetInt("MeAvatar"));

        Do("click MyTheme");
        Until(() => Find("Themes").transform.childCount == 2 && Find("Pack").GetComponent<Renderer>().material.mainTexture.width == 300);
        Transform[] packs = { Find("Themes").transform.GetChild(0), Find("Themes").transform.GetChild(1) };
        Assert.Equal("Soccer Girl", packs[0].Find("Name").GetComponent<TextMesh>().text);
        Assert.False(packs[0].Find("Lock").gameObject.activeSelf);
        Assert.True(packs[1].Find("Lock").gameObject.activeSelf);
        Do("click Pack");
        Until(() => PlayerPrefs.GetString("MeTheme") == "1");
        Assert.Equal("Soccer Girl", PlayerPrefs.GetString("MeThemeName"));
        Assert.True(File.Exists(SceneBase.storePath + "p1/s.dat"));
        Assert.Equal("Soccer Girl", Find("MyTheme").transform.Find("Name").GetComponent<TextMesh>().text);
        Assert.Equal(300, Find("MyTheme").GetComponent<Renderer>().material.mainTexture.width);

        Do("click CompTheme");
        Until(() => Find("Themes").transform.childCount == 2);
        Do("click Pack");
        Until(() => PlayerPrefs.GetString("CompTheme") == "1");

        SceneBase.gameMode = GameModes.ARCADE;
        Load("Game");
        Assert.Equal(300, Find("mesh_high").GetComponent<Renderer>().material.mainTexture.width);
        Assert.Equal(300, Find("Competitors").transform.GetChild(0).Find("Player:greece_high").GetComponent<Renderer>().material.mainTexture.width);
        Assert.True(Find("Music").GetComponent<AudioSource>().isPlaying);

        SceneBase.repoPath = "http://127.0.0.1:1/";
        Load("Profile");
        Do("click MyTheme");
        Until(() => Text("Message") == "Error Occured! Try Again Later.");
    }

    [Fact]
    public void ProPurchaseFailsUnpaidAndWhenPaidMakesTheGameProWithoutAdsAndWithAllThemes()
    {
        Load("Purchase");
        Assert.Equal("$1.99", Text("Price"));
        Do("click Purchase");
        Assert.StartsWith("Purchase Failed : ", Text("Message"));
        try
        {
            GoogleIAB.paid = true;
            Do("click Restore");
            Assert.Equal(1, PlayerPrefs.GetInt("IsPro"));
            Assert.Null(Find("Purchase"));
            Assert.Null(Find("Restore"));

            PlayerPrefs.SetInt("IsPro", 0);
            Load("Purchase");
            Do("click Purchase");
            Assert.Equal("Purchase Successful", Text("Message"));
            Assert.Contains("[AdMob] banner destroyed", output.ToString());
        }
        finally
        {
            GoogleIAB.paid = false;
        }
        int mark = output.ToString().Length;
        Load("Menu");
        Seconds(3);
        Assert.DoesNotContain("[Heyzap]", Since(mark));
        Load("Profile");
        Do("click MyTheme");
        Until(() => Find("Themes").transform.childCount == 2);
        Assert.Null(Find("Lock"));
    }

    int Ads(string config, bool pro, string level)
    {
        UnityEngine.Object.Destroy(GameObject.Find("AdsManager"));
        Frames(1);
        PlayerPrefs.SetString("AdConfig", config);
        PlayerPrefs.SetInt("IsPro", pro ? 1 : 0);
        int mark = output.ToString().Length;
        Load(level);
        Until(() => AdsManager.me != null && AdsManager.me.IsFeatureEnabled("Parsed"));
        Seconds(1);
        return mark;
    }

    [Fact]
    public void CachedAdConfigShowsTheBannerAndInterstitialsUnlessDisabledOrPro()
    {
        string config = "<Ads Enabled=\"{0}\" Parsed=\"true\" InterstitialDelay=\"0\"><Admob Pubid=\"pub-1\" Currency=\"banner-1,inter-1\" Banner=\"100\" Interstitial=\"{1}\"/><Heyzap Pubid=\"hz-1\" Interstitial=\"{2}\"/></Ads>";
        string shown = Since(Ads(string.Format(config, "true", 100, 0), false, "Purchase"));
        Assert.Contains("[AdMob] banner banner-1", shown);
        Assert.Contains("[AdMob] interstitial requested inter-1", shown);
        Assert.Contains("[AdMob] interstitial shown", shown);

        shown = Since(Ads(string.Format(config, "true", 0, 100), false, "Purchase"));
        Assert.DoesNotContain("[AdMob] interstitial", shown);
        Assert.Contains("[Heyzap] interstitial shown", shown);

        shown = Since(Ads(string.Format(config, "true", 100, 0), true, "Game"));
        Assert.DoesNotContain("[AdMob]", shown);

        int mark = Ads(string.Format(config, "false", 100, 0), false, "Purchase");
        Load("Game");
        Seconds(1);
        Assert.DoesNotContain("[AdMob]", Since(mark));
        Assert.DoesNotContain("[Heyzap]", Since(mark));
    }

    [Fact]
    public void PlayGamesSignsInFromMenuPushesTheEndScoreAndShowsTheBoard()
    {
        Load("Menu");
        Do("click Restore");
        Assert.Equal(Environment.UserName, Text("Name"));

        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        Load("Menu");
        Do("click Multiplayer");
        Do("click Facebook");
        Until(() => Levels.current == "Game");
        Assert.Equal(GameModes.MULTIPLAYER, SceneBase.gameMode);

        SceneBase.gameMode = GameModes.TIME_ATTACK;
        Load("Game");
        Seconds(122);
        Player().Play("Base.idle");
        Seconds(2);
        Do("click Continue");
        Seconds(1.5f);
        int high = PlayerPrefs.GetInt("High_Score_TIME_ATTACK");
        Assert.Contains("[PlayGames] score " + high * 100 + " to YOUR_TIME_ATTACK_LEADERBOARD_ID", output.ToString());
        Do("click Scores");
        Assert.Contains("[PlayGames] show leaderboard YOUR_TIME_ATTACK_LEADERBOARD_ID", output.ToString());
    }
}
