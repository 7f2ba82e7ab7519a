using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Theory]
    [InlineData("Arcade", "Game", GameModes.ARCADE)]
    [InlineData("TimeAttack", "Game", GameModes.TIME_ATTACK)]
    [InlineData("Freekick", "Game", GameModes.FREEKICK)]
    [InlineData("Level5", "Game", GameModes.TARGET)]
    [InlineData("Profile", "Profile", GameModes.NONE)]
    [InlineData("Pro", "Purchase", GameModes.NONE)]
    public void MenuOpensAsGuestAndItsButtonsLoadTheirLevel(string button, string level, GameModes mode)
    {
        Load("Menu");
        Assert.Equal("Guest", Text("Name"));
        Assert.NotNull(Find("SoundFx"));
        if (button == "Level5") Do("click Tournament");
        Do("click " + button);
        Frames(2);
        Assert.Equal(level, Levels.current);
        Assert.Equal(mode, SceneBase.gameMode);
        if (mode == GameModes.TARGET) Assert.Equal(5, SceneBase.levelNo);
    }

    [Fact]
    public void SoundButtonSwitchesTheMusicAndSavesSoundFx()
    {
        Load("Menu");
        Seconds(2);
        AudioSource music = Scene<Menu>().menuMusic;
        Assert.True(music.isPlaying);
        Do("click SoundFx");
        Assert.Equal(0, PlayerPrefs.GetInt("SoundFx", 1));
        Assert.False(music.isPlaying);
        Assert.Equal(0f, Find("SoundFx").GetComponent<Renderer>().material.mainTextureOffset.y);
        Do("click SoundFx");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundFx", 0));
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void BackKeyClosesTheTournamentPanel()
    {
        Load("Menu");
        Do("click Tournament");
        Assert.NotNull(Find("Tournaments"));
        Do("back");
        Assert.Null(Find("Tournaments"));
        Seconds(0.5f);
        Assert.Equal("Menu", Levels.current);
    }

    [Theory]
    [InlineData("click Arcade", "Game", "back;back")]
    [InlineData("click Profile", "Profile", "back")]
    [InlineData("click Pro", "Purchase", "click BackButton")]
    [InlineData("click Multiplayer;click Guest", "Game", "back")]
    public void EachLevelOpensFromMenuAndComesBack(string open, string level, string close)
    {
        Load("Menu");
        foreach (string line in open.Split(';')) Do(line);
        Until(() => Levels.current == level);
        Frames(2);
        foreach (string line in close.Split(';')) Do(line);
        Until(() => Levels.current == "Menu");
    }
}
