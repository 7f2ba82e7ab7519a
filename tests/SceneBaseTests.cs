using System;
using UnityEngine;
using Xunit;

public class SceneBaseTests : Play
{
    [Fact]
    public void GetMouseColliderAnswersNothingTheTagUnderThePointerOrTheBackKeysAction()
    {
        Load("Purchase");
        Do("click");
        Assert.Equal("Products loaded. You can purchase now.", Text("Message"));
        Do("click Purchase");
        Assert.StartsWith("Purchase Failed : ", Text("Message"));
        Do("back");
        Seconds(0.5f);
        Assert.Equal("Menu", Levels.current);
    }

    [Fact]
    public void RequestAsyncHandsTheCommandAndAnswerOnAndAFailedRequestNowhere()
    {
        Load("Menu");
        Do("click Multiplayer");
        Do("click Guest");
        Until(() => Levels.current == "Game");
        Assert.Equal(GameModes.MULTIPLAYER, SceneBase.gameMode);
        Assert.Equal(300, SceneBase.gameDuration);
        Assert.InRange(SceneBase.stadCode, 1, 4);
        Assert.InRange((SceneBase.timeToStart - DateTime.Now).TotalSeconds, -1, 301);

        SceneBase.serverPath = "http://127.0.0.1:1/";
        Load("Menu");
        Do("click Multiplayer");
        Do("click Guest");
        Until(() => Find("Busy") == null);
        Seconds(0.5f);
        Assert.Equal("Menu", Levels.current);
        Assert.Equal(GameModes.NONE, SceneBase.gameMode);
    }

    [Fact]
    public void SettleGOAlignsEdgesKeepsAspectOrTakesBothSizes()
    {
        Load("Purchase");
        Transform back = Find("Back").transform, restore = Find("Restore").transform;
        Assert.Equal(-0.6f, back.position.x - back.localScale.x / 2, 3);
        Assert.Equal(2f, back.localScale.y, 3);
        Assert.Equal(0.6f, back.localScale.x / back.localScale.y, 3);
        Assert.Equal(0.576f, restore.position.x + restore.localScale.x / 2, 3);
        Assert.Equal(1f, restore.position.y + restore.localScale.y / 2, 3);

        Load("Menu");
        Vector3 ground = Scene<Menu>().multiMode.transform.Find("Ground").localScale;
        Assert.Equal(1.212f, ground.x, 3);
        Assert.Equal(0.6f, ground.y, 3);
    }

    [Fact]
    public void StartReadsPrefsArrangesBeforeShowingAndKeepsOneManagerOfEach()
    {
        PlayerPrefs.SetInt("IsPro", 1);
        PlayerPrefs.SetInt("SoundFx", 0);
        Load("Purchase");
        Assert.True(SceneBase.isPro);
        Assert.False(SceneBase.sounds);
        Assert.Null(Find("Restore"));
        Assert.Equal("Products loaded. You can purchase now.", Text("Message"));

        Load("Menu");
        Load("Profile");
        Load("Menu");
        Assert.Single(Host.scene, g => g.name == "AdsManager");
        Assert.Single(Host.scene, g => g.name == "MPlayManager");
    }

    [Fact]
    public void TargetAroundCirclesThePointItsRadiusBelowWhereItWasPlaced()
    {
        SceneBase.gameMode = GameModes.TARGET;
        SceneBase.levelNo = 1;
        Load("Game");
        var target = ((GameObject)UnityEngine.Object.Instantiate(Scene<Game>().targetFabs[3], new Vector3(1, 3, 10), Quaternion.identity)).GetComponent<TargetAround>();
        target.r = 2;
        target.speed = -1;
        target.fluc = 85.943665f;
        Frames(30);
        float angle = 1.5f - 1;
        Assert.Equal(1 + 2 * MathF.Sin(angle), target.transform.position.x, 3);
        Assert.Equal(1 + 2 * MathF.Cos(angle), target.transform.position.y, 3);
    }

    [Fact]
    public void ScoreUpRisesGrowsToItsScaleAndGoes()
    {
        SceneBase.gameMode = GameModes.ARCADE;
        Load("Game");
        var sign = (GameObject)UnityEngine.Object.Instantiate(Scene<Game>().scoreFab, new Vector3(0, -1, 5), Quaternion.identity);
        sign.GetComponent<ScoreUp>().scale = 2;
        Seconds(0.6f);
        Assert.True(sign.transform.position.y > 0);
        Assert.Equal(2f, sign.transform.localScale.x, 3);
        Seconds(1.5f);
        Assert.True(sign == null);
    }
}
