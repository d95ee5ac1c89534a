/*
 * Drives the main menu: nickname entry and its checks, the Play, Levels, Rating, Help and Exit
 * buttons, the menu music and the save file they read and write. Each test prepares save records
 * with Play.NewGame, accepts a nickname or enters a level, clicks through Engine.Click, then reads
 * screen lines or the parsed save file. Button lines end in "button", plus "disabled" or "not
 * interactable" as the UI stub prints them. Text widgets print their text in quotes, with each
 * newline shown as " | ".
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    private const string LengthError = "Nickname must be between 4 and 15 characters.";
    private const string CharacterError = "Nickname must contains only latin letters and digits.";

    [Fact]
    public void AGoodNicknameEnablesPlayAndLoadsItsProgress()
    {
        var saved = Play.Saved("Player1");
        saved.coins = 9;
        Play.NewGame(saved);
        // The short name is tried first, so the test also shows that a good name clears the error.
        Play.Accept("ab");
        Play.Accept("Player1");
        Assert.False(Play.Shown("Error"));
        // The exact line has neither "disabled" nor "not interactable", so both buttons are
        // usable.
        Assert.Equal("  Play (0, 0) button", Play.Line("Play"));
        Assert.Equal("  Levels (0, 0) button", Play.Line("Levels"));
        Engine.Click("Play");
        Engine.Run(2);
        // The 9 coins come from the prepared save, so Play loads this nickname's progress.
        Assert.Contains("\"9\"", Play.Line("Coins"));
    }

    [Fact]
    public void NicknameChecksTheLengthThenTheCharacters()
    {
        Play.NewGame();
        // "abc" has 3 characters and the 16-letter name one too many. "_abc" and "ab-cd" have a
        // valid length but contain a sign that is not a Latin letter or digit.
        foreach (var (nickname, error) in new[] { ("abc", LengthError), ("abcdefghijklmnop", LengthError), ("_abc", CharacterError), ("ab-cd", CharacterError) })
        {
            Play.Accept(nickname);
            Assert.Contains(error, Play.Line("Error"));
            Assert.Contains("disabled", Play.Line("Play"));
        }
    }

    [Fact]
    public void TheApplicationPauseMessageSavesTheProgress()
    {
        Play.NewGame();
        Play.EnterLevel();
        Engine.Run(100, KeyCode.D);
        Engine.Pause();
        var saved = Assert.Single(Play.SaveFile());
        // 100 frames running right pick up 7 coins on level 1.
        Assert.Equal(("Player1", 7, 1, false), (saved.nickname, saved.coins, saved.level, saved.isDead));
    }

    [Fact]
    public void ASaveAppendsANewNicknameAndRewritesAKnownOne()
    {
        Play.NewGame();
        Play.EnterLevel("First1");
        Engine.Pause();
        Assert.Single(Play.SaveFile());
        Play.NewGame(Play.SaveFile());
        Play.EnterLevel("Second2");
        Engine.Pause();
        Assert.Equal(new[] { "First1", "Second2" }, Play.SaveFile().Select(p => p.nickname).ToArray());
        Play.NewGame(Play.SaveFile());
        Play.EnterLevel("First1");
        Engine.Run(100, KeyCode.D);
        Engine.Pause();
        // Saving a known nickname removes its old record and appends the new one, so First1 moves
        // behind Second2 with its 7 coins.
        Assert.Equal(new[] { ("Second2", 0), ("First1", 7) }, Play.SaveFile().Select(p => (p.nickname, p.coins)).ToArray());
    }

    [Fact]
    public void ADeadSaveIsNotLoadedAndLevelThreeLoadsAsTwo()
    {
        var dead = Play.Saved("Dead1", level: 2);
        dead.isDead = true;
        Play.NewGame(dead, Play.Saved("Done1", level: 3));
        Play.EnterLevel("Dead1");
        // The dead save at level 2 is ignored and play starts at level 1, while a save at level 3
        // loads level 2.
        Assert.Contains("\"Level 1\"", Play.Line("Level"));
        Play.NewGame(Play.SaveFile());
        Play.EnterLevel("Done1");
        Assert.Contains("\"Level 2\"", Play.Line("Level"));
    }

    [Fact]
    public void RatingListsPlayersByLevelThenTime()
    {
        var saved = Play.Saved("Slow1", time: 65);
        saved.currentCharacter = "archer";
        Play.NewGame(saved, Play.Saved("Best1", level: 2, time: 200));
        Engine.Click("Rating");
        // Best1 comes first because its level is higher, despite the longer time. Times are shown
        // as minutes:seconds (200 s as 03:20, 65 s as 01:05), and character names are capitalized.
        Assert.Contains("\"Nickname | Best1 | Slow1\"", Play.Line("Nickname Column"));
        Assert.Contains("\"Character | Samurai | Archer\"", Play.Line("Character Column"));
        Assert.Contains("\"Level | 2 | 1\"", Play.Line("Level Column"));
        Assert.Contains("\"Time | 03:20 | 01:05\"", Play.Line("Time Column"));
        Engine.Click("Close Rating");
        Assert.False(Play.Shown("Rating Panel"));
    }

    [Fact]
    public void RatingShowsTenRowsWithShorterTimesFirst()
    {
        Play.NewGame(Enumerable.Range(0, 12).Select(i => Play.Saved($"Player{i:00}", time: 100 - i)).ToArray());
        Engine.Click("Rating");
        // Times run from 100 s for Player00 down to 89 s for Player11. The ten shortest are
        // Player11 down to Player02, so the two slowest players are left out.
        var shown = Enumerable.Range(2, 10).Reverse().Select(i => $"Player{i:00}");
        Assert.Equal($"    Nickname Column (0, 0) \"Nickname | {string.Join(" | ", shown)}\"", Play.Line("Nickname Column"));
    }

    [Fact]
    public void HelpOpensAtStartAndShowsOneTabAtATime()
    {
        Play.NewGame();
        // At start the help menu is open and its close button reads Play; opened later from Help,
        // it reads Close.
        Assert.Contains("\"Play\"", Play.Line("Close"));
        Assert.True(Play.Shown("Start Page"));
        foreach (var tab in new[] { "Controls", "Characters", "Enemies", "Shop", "Pause", "Start" })
        {
            Engine.Click(tab);
            // Each tab click must leave exactly one line containing " Page (", and that line's
            // prefix must be the tab's name.
            Assert.Equal(tab, Assert.Single(Play.Screen().Where(l => l.Contains(" Page (")).Select(l => l.Trim().Split(" Page")[0])));
        }
        Engine.Click("Close");
        Engine.Run(1);
        Assert.False(Play.Shown("Help Menu"));
        Engine.Click("Help");
        Engine.Run(1);
        Assert.Contains("\"Close\"", Play.Line("Close"));
    }

    [Fact]
    public void ALevelButtonLoadsItsLevelAndStopsTheMenuMusic()
    {
        Play.NewGame();
        Play.Accept("Player1");
        Engine.Click("Levels");
        Engine.Run(1);
        Assert.True(Play.Shown("Levels List"));
        Engine.Click("Level 1");
        Engine.Run(2);
        Assert.Contains("\"Level 1\"", Play.Line("Level"));
        Assert.False(Play.Shown("Menu Theme"));
    }

    [Fact]
    public void ALevelButtonPastTheReachedLevelCannotBeClicked()
    {
        Play.NewGame();
        Play.Accept("Player1");
        Engine.Click("Levels");
        Engine.Run(1);
        // Level 2 is past the reached level 1, so its button is not interactable and the click
        // prints only the nothing-happens line.
        Assert.Contains("not interactable", Play.Line("Level 2"));
        Assert.Equal("Level 2: nothing happens.", Play.Output(() => Engine.Click("Level 2")).Trim());
        Play.NewGame(Play.Saved("Player1", level: 2));
        Play.Accept("Player1");
        Engine.Click("Levels");
        Engine.Run(1);
        Engine.Click("Level 2");
        Engine.Run(2);
        Assert.Contains("\"Level 2\"", Play.Line("Level"));
    }

    [Fact]
    public void PlayLoadsTheCurrentLevelAndStopsTheMenuMusic()
    {
        Play.NewGame(Play.Saved("Player1", level: 2));
        Play.EnterLevel();
        Assert.Contains("\"Level 2\"", Play.Line("Level"));
        Assert.False(Play.Shown("Menu Theme"));
    }

    [Fact]
    public void ExitSavesOnlyAfterANicknameThenQuits()
    {
        Play.NewGame();
        Engine.Click("Exit");
        Assert.True(Engine.quitting);
        // Exit before any nickname quits without writing a save; after a nickname is accepted, it
        // writes that player's record.
        Assert.Empty(Play.SaveFile());
        Play.NewGame();
        Play.Accept("Player1");
        Engine.Click("Exit");
        Assert.True(Engine.quitting);
        Assert.Equal("Player1", Assert.Single(Play.SaveFile()).nickname);
    }

    [Fact]
    public void OneMenuThemeKeepsPlayingAcrossSceneLoads()
    {
        Play.NewGame();
        var music = GameObject.Find("Menu Theme");
        Play.Accept("Player1");
        Engine.Click("Levels");
        Engine.Run(1);
        SceneManager.LoadScene(0);
        Engine.Run(1);
        // Reloading scene 0 must not add a second menu theme: one line starts with "Menu Theme (",
        // and Find returns the same object as before.
        Assert.Equal(1, Play.Count("Menu Theme ("));
        Assert.Same(music, GameObject.Find("Menu Theme"));
    }
}
