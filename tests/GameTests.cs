using System;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    static Game Start(GameModes mode, int level = 0)
    {
        SceneBase.gameMode = mode;
        SceneBase.levelNo = level;
        Load("Game");
        return Scene<Game>();
    }

    static float Digit(string pane, int i) => Find(pane).transform.GetChild(i).GetComponent<Renderer>().material.mainTextureOffset.y;
    static int Score() => (int)Math.Round((0.9f - Digit("Distance", 1)) * 10) * 10 + (int)Math.Round((0.9f - Digit("Distance", 0)) * 10);
    static int Lives() => (int)Math.Round((0.9375f - Digit("Lives", 0)) * 16);
    static void Contact(GameObject with, Transform other) => with.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    static void Foul() =>
        Contact(Find("Boy").transform.Find("Hips").gameObject, Find("Competitors").transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0));

    static void ShotShows()
    {
        for (int i = 0; i < 3000 && Find("Football").transform.localScale.x == 0; i++) Frames(1);
        Do("flick Shoot 0 300");
    }

    static void Continue()
    {
        Seconds(3.5f);
        Do("click Continue");
        Seconds(1.5f);
    }

    [Fact]
    public void ArcadeRunsFoulsShootsScoresAndSavesTheHighScore()
    {
        Start(GameModes.ARCADE);
        Seconds(15);
        Assert.InRange(Game.distance, 15, 19);
        Assert.True(Find("Competitors").transform.childCount > 3);
        Do("swipe left");
        Assert.True(Find("Boy").transform.position.x < -0.5f);
        Do("swipe up");
        Assert.True(Player().GetBool("jump"));
        Player().Play("Base.jump");
        Frames(1);
        Player().Play("Base.run");
        Do("swipe down");
        Assert.True(Player().GetBool("tackle"));

        int score = Score();
        Foul();
        Seconds(0.3f);
        Assert.Equal(2, Lives());
        Assert.InRange(Score(), score - 50, score - 48);
        Player().Play("Base.trip");
        Frames(1);
        Player().Play("Base.run");

        ShotShows();
        Assert.True(Game.distance > 40);
        GameObject ball = Find("Ball");
        Assert.NotNull(ball.GetComponent<Ball>());
        Assert.NotNull(ball.GetComponent<Rigidbody>());
        score = Score();
        Contact(ball, Find("Goal").transform);
        Frames(1);
        Assert.Equal(score * 2, Score());
        Continue();
        Assert.Equal(score * 2 + 40, PlayerPrefs.GetInt("High_Score_ARCADE"));
        Assert.Equal("High: " + (score * 2 + 40), Text("HighScore"));
    }

    [Fact]
    public void TimeAttackClockRunsDownAFoulInTheLastSecondsStartsTheFreekickAndZeroEndsIt()
    {
        Start(GameModes.TIME_ATTACK);
        Seconds(9.5f);
        Assert.Equal(0.9375f - 1 / 16f, Digit("Time", 2));
        Assert.Equal(0.9375f - 5 / 16f, Digit("Time", 1));
        Seconds(93);
        Foul();
        Frames(1);
        Assert.True(Player().GetBool("freekick"));
        int barraged = 0;
        for (int i = 0; i < Find("Competitors").transform.childCount; i++)
            if (Find("Competitors").transform.GetChild(i).GetComponent<Competitor>().intendedAction == 3) barraged++;
        Assert.True(barraged >= 5);
        Seconds(22);
        Assert.NotNull(Find("Continue"));
        Player().Play("Base.idle");
        Frames(1);
        int score = Score();
        Continue();
        Assert.Equal(score, PlayerPrefs.GetInt("High_Score_TIME_ATTACK"));
    }

    [Fact]
    public void FreekickMissCostsALifeGoalScoresSaveHoldsTheBallAndNoLivesEndsIt()
    {
        Start(GameModes.FREEKICK);
        Player().Play("Base.freewait");
        Seconds(4);
        Assert.Equal(5, Lives());
        GameObject keeper = Find("Keeper");
        ShotShows();
        Assert.False(keeper.GetComponent<Animator>().GetBool("catch"));
        Find("Ball").transform.position = new Vector3(0, 3, Find("Goal").transform.position.z - 6);
        Find("Ball").GetComponent<Rigidbody>().velocity = new Vector3(0, -8, 12);
        Frames(1);
        Assert.True(keeper.GetComponent<Animator>().GetBool("catch"));
        Seconds(6);
        Assert.Equal(4, Lives());
        Assert.True(keeper == null);
        Assert.NotNull(Find("Keeper"));

        ShotShows();
        Contact(Find("Ball"), Find("Goal").transform);
        Seconds(0.3f);
        Assert.Equal(20, Score());
        Assert.Equal(4, Lives());
        Seconds(6);

        ShotShows();
        Transform hand = Find("LeftHand").transform;
        Contact(Find("Ball"), hand);
        Frames(1);
        Assert.Same(hand, Find("Ball").transform.parent);
        Seconds(3);
        Assert.Equal(3, Lives());
        for (int miss = 0; miss < 3; miss++)
        {
            ShotShows();
            Seconds(6);
        }
        Assert.Equal(0, Lives());
        Assert.NotNull(Find("Continue"));
    }

    [Fact]
    public void TargetHitsScoreWithTheStreakAndReachingTheTargetWinsTheCup()
    {
        PlayerPrefs.SetInt("LastLevel", 10);
        Start(GameModes.TARGET, 10);
        Assert.Equal("Target :  " + string.Format("{0:N0}", 1000), Text("Target"));
        Player().Play("Base.freewait");
        Seconds(2.5f);
        int[] scores = { 20, 60, 120 };
        for (int shot = 0; Find("Continue") == null && shot < 30; shot++)
        {
            ShotShows();
            Contact(Find("Ball"), Find("Targets").transform.GetChild(0).Find("Symbol"));
            Frames(1);
            if (shot < 3) Assert.Equal(scores[shot], Score());
            Seconds(4.5f);
        }
        Assert.Equal(11, PlayerPrefs.GetInt("LastLevel"));
        Continue();
        Assert.NotNull(Find("TargetFinish"));
        Assert.NotNull(Find("CupWon"));
    }

    [Fact]
    public void ButtonPausesHelpTogglesRestoreRestartsBackLeavesAndTheBackKeyFollowsEscapeAction()
    {
        Game game = Start(GameModes.ARCADE);
        Seconds(4);
        Do("click Button");
        Assert.NotNull(Find("MenuBack"));
        Assert.Equal(0, Time.timeScale);
        Do("click Resume");
        Assert.Null(Find("MenuBack"));
        Assert.Equal(1, Time.timeScale);

        Do("click Button");
        Do("click Info");
        Assert.NotNull(Find("Help"));
        Do("back");
        Assert.Null(Find("Help"));
        Do("click Restore");
        Assert.Equal("Game", Levels.current);
        Assert.NotSame(game, Scene<Game>());
        Assert.Equal(1, Time.timeScale);

        Do("back");
        Assert.NotNull(Find("MenuBack"));
        Do("back");
        Assert.Equal("Menu", Levels.current);
    }

    [Fact]
    public void HeldMenuButtonSlidesAndBackTheShieldShimmersAndLightningFlashesWhenItRains()
    {
        Load("Menu");
        Transform button = Find("Multiplayer").transform;
        float x = button.localPosition.x;
        Program.Read("flick Multiplayer 0 0");
        Frames(5);
        Assert.True(button.localPosition.x > x + 0.08f);
        Frames(30);
        Assert.Equal(x, button.localPosition.x, 3);

        SceneBase.isRain = 1;
        SceneBase.timeToStart = DateTime.Now.AddSeconds(60);
        Start(GameModes.MULTIPLAYER);
        Transform lightning = Find("Lightning").transform;
        Material shield = Find("Shield").GetComponent<Renderer>().material;
        Vector2 offset = shield.mainTextureOffset;
        Assert.Equal(0, lightning.localScale.x);
        Until(() => lightning.localScale.x > 0);
        Vector3 at = lightning.localPosition;
        Until(() => lightning.localScale.x == 0);
        Assert.NotEqual(at, lightning.localPosition);
        Assert.NotEqual(offset, shield.mainTextureOffset);
    }
}
