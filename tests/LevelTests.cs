/*
 * Plays level scenes frame by frame and checks hero movement, combat, enemies, coins and potions,
 * the shop, pausing, death, the timer and moving between levels. Each test prepares save records
 * with Play.NewGame and enters a level. It then drives frames with Engine.Run while keys are held,
 * moves the hero with Play.Teleport, clicks with Engine.Click, and reads positions, visibility and
 * text through Play's helpers. The stub clock gives 0.02 s per frame, so 50 unscaled frames are
 * one second of game time. Text widgets print their text in double quotes, so Split('"')[1] gives
 * the bare counter value.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Builds the Player1 save record with the given potion counts; lives is stored as hp, the
    /// number of hearts the hero starts the level with.
    /// </summary>
    private static PlayerInfo WithPotions(int speed = 0, int jump = 0, int attack = 0, int hp = 0, int lives = 5)
    {
        var saved = Play.Saved("Player1");
        (saved.potionSpeed, saved.potionJump, saved.potionAttack, saved.potionHP, saved.hp) = (speed, jump, attack, hp, lives);
        return saved;
    }

    [Fact]
    public void TheHeroRunsTurnsJumpsOnlyFromTheGroundAndTheCameraFollows()
    {
        Play.NewGame();
        Play.EnterLevel();
        float start = Play.X("Samurai");
        Engine.Run(50, KeyCode.D);
        // 50 frames of 0.02 s are one second, so a gain of 4 units checks a running speed of 4
        // units per second.
        Assert.Equal(start + 4, Play.X("Samurai"), 0.05);
        Assert.DoesNotContain("flipped", Play.Part("Samurai", "Sprite"));
        Engine.Run(1, KeyCode.A);
        Assert.Contains("flipped", Play.Part("Samurai", "Sprite"));
        Engine.Run(1, KeyCode.W);
        Engine.Run(5);
        // This second W comes five frames into the first jump, while the hero is in mid-air; the
        // height range after 12 more frames holds only if that press added no lift.
        Engine.Run(1, KeyCode.W);
        Engine.Run(12);
        Assert.InRange(Play.Y("Samurai"), 1.5, 1.8);
        // 100 idle frames give gravity time to bring the hero back down to ground level at y 0.
        Engine.Run(100);
        Assert.Equal(0, Play.Y("Samurai"), 0.01);
        Assert.Equal(Play.X("Samurai"), Play.X("Camera"), 0.05);
    }

    [Fact]
    public void TheSamuraiSwingHitsEnemiesInRangeThenWaitsASecond()
    {
        Play.NewGame();
        Play.EnterLevel();
        // 20 frames with F and 40 more make 1.2 s, longer than the one-second wait, so the later
        // swing is allowed.
        Assert.Contains("(sound: Miss Sound)", Play.Output(() => Engine.Run(20, KeyCode.F)));
        Engine.Run(40);
        Play.Teleport(36.5f);
        Engine.Run(90);
        // 12 frames at 4 units per second move the hero about 0.96 units further right before the
        // swing.
        Engine.Run(12, KeyCode.D);
        string swing = Play.Output(() => { Engine.Run(1, KeyCode.F); Engine.Run(19); });
        Assert.Contains("(sound: Sword Sound)", swing);
        // The stub renderer adds "red" when the sprite's green channel is below 1, which is how
        // the hit on the ghost shows.
        Assert.Contains("red", Play.Part("Ghost", "Sprite"));
        Assert.Contains("\"1\"", Play.Line("Coins"));
        // The F press comes 35 frames (0.7 s) after the swing, inside the one-second wait. Hit
        // Sound is removed from the captured text, so only another sound, such as a second swing,
        // fails the check.
        Assert.DoesNotContain("Sound", Play.Output(() => { Engine.Run(15); Engine.Run(1, KeyCode.F); Engine.Run(20); }).Replace("Hit Sound", ""));
    }

    [Fact]
    public void TheArcherShootsAnArrowThatExplodesOnAnEnemyOrVanishes()
    {
        Play.NewGame(Play.Saved("Player1", character: "archer"));
        Play.EnterLevel();
        // With the archer save, the samurai object stays hidden.
        Assert.False(Play.Shown("Samurai"));
        Assert.Contains("(sound: Bow Sound)", Play.Output(() => Engine.Run(20, KeyCode.F)));
        // 20 frames after firing, the arrow is checked while still in flight; 50 frames later,
        // with no enemy in its way, it is gone.
        Assert.InRange(Play.X("Arrow"), 1.5, 3);
        Engine.Run(50);
        Assert.False(Play.Shown("Arrow"));
        Play.Teleport(34);
        Engine.Run(60);
        Engine.Run(1, KeyCode.F);
        Engine.Run(55);
        // "state 3" is the ghost's animator parameter as the stub Animator prints it, and the
        // single coin counts the ghost as beaten.
        Assert.Contains("state 3", Play.Line("Ghost"));
        Assert.Contains("\"1\"", Play.Line("Coins"));
    }

    [Fact]
    public void PotionsSpeedJumpAttackAndHealOncePerPotion()
    {
        // Four lives leave room for the HP potion to heal one.
        Play.NewGame(WithPotions(1, 1, 1, 1, lives: 4));
        Play.EnterLevel();
        Assert.Equal(4, Play.Count("alive heart"));
        foreach (var key in new[] { KeyCode.Q, KeyCode.E, KeyCode.R, KeyCode.T }) Engine.Run(1, key);
        Assert.Equal(5, Play.Count("alive heart"));
        Assert.Equal(new[] { "0", "0", "0", "0" }, new[] { "Speed Potions", "Jump Potions", "Attack Potions", "HP Potions" }.Select(n => Play.Line(n).Split('"')[1]));
        float start = Play.X("Samurai");
        Engine.Run(50, KeyCode.D);
        // 8 units in 50 frames is twice the normal 4 units per second.
        Assert.Equal(start + 8, Play.X("Samurai"), 0.05);
        Engine.Run(1, KeyCode.W);
        Engine.Run(24);
        // A height of 3.5 to 4 after 25 frames is well above the plain jump checked in the first
        // test.
        Assert.InRange(Play.Y("Samurai"), 3.5, 4);
        Engine.Run(100);
        Play.Teleport(119.5f);
        // L at the level's end moves to the next level; the speed there is back to 4 units per
        // second, so the potion's effect ends with the level.
        Engine.Run(1, KeyCode.L);
        Engine.Run(2);
        start = Play.X("Samurai");
        Engine.Run(50, KeyCode.D);
        Assert.Equal(start + 4, Play.X("Samurai"), 0.05);
    }

    [Fact]
    public void PotionsDoNotStackAndHealingStopsAtFiveLives()
    {
        Play.NewGame(WithPotions(speed: 2, jump: 2, hp: 1));
        Play.EnterLevel();
        // Each key is pressed twice, but only one speed and one jump potion are used, and the HP
        // potion is kept because the hero already has five lives.
        foreach (var key in new[] { KeyCode.Q, KeyCode.E, KeyCode.T, KeyCode.Q, KeyCode.E, KeyCode.T }) Engine.Run(1, key);
        Assert.Equal(new[] { "1", "1", "1" }, new[] { "Speed Potions", "Jump Potions", "HP Potions" }.Select(n => Play.Line(n).Split('"')[1]));
        float start = Play.X("Samurai");
        Engine.Run(50, KeyCode.D);
        Assert.Equal(start + 8, Play.X("Samurai"), 0.05);
    }

    [Fact]
    public void CoinsAreTakenOnTouchAndTheHudShowsCoinsPotionsAndHearts()
    {
        Play.NewGame();
        Play.EnterLevel();
        // The level starts with 15 coin objects, and 230 frames running right (about 18.4 units)
        // pick up every one.
        Assert.Equal(15, Play.Count("Coin ("));
        Engine.Run(230, KeyCode.D);
        Assert.Equal(0, Play.Count("Coin ("));
        Assert.Contains("\"15\"", Play.Line("Coins"));
        // These are the same counts the refusal test finds untouched, so walking the level adds no
        // potions.
        Assert.Equal(new[] { "1", "0", "0", "1" }, new[] { "Speed Potions", "Jump Potions", "Attack Potions", "HP Potions" }.Select(n => Play.Line(n).Split('"')[1]));
        Assert.Equal(5, Play.Count("alive heart"));
        Play.Teleport(36.5f);
        // Standing at x 36.5 for 100 frames costs one of the five hearts.
        Engine.Run(100);
        Assert.Equal((4, 1), (Play.Count("alive heart"), Play.Count("dead heart")));
    }

    [Fact]
    public void TheShopFreezesTimeAndSellsPotionsForFiveCoins()
    {
        Play.NewGame();
        Play.EnterLevel();
        // 260 frames at 4 units per second (about 20.8 units) bring the hero near x 21, the spot
        // the refusal test reaches with Teleport(21).
        Engine.Run(260, KeyCode.D);
        Assert.True(Play.Shown("Shop Hint"));
        Engine.Run(1, KeyCode.B);
        string time = Play.Line("Timer");
        Engine.Run(100);
        // Under the stub clock, game time stands still only while Time.timeScale is 0, since
        // deltaTime is 0.02 × timeScale.
        Assert.Equal(time, Play.Line("Timer"));
        Assert.False(Play.Shown("Shop Hint"));
        Assert.True(Play.Shown("Buy Archer"));
        Assert.False(Play.Shown("Buy Samurai"));
        Engine.Click("Speed Potion");
        Assert.Contains("\"You bought a potion of speed\"", Play.Line("Purchase Info"));
        // 15 coins minus the price of 5 leave 10, and the speed potions go from 1 to 2. These
        // counters are read after one more frame, while Purchase Info is read straight after the
        // click.
        Engine.Run(1);
        Assert.Contains("\"10\"", Play.Line("Coins"));
        Assert.Contains("\"2\"", Play.Line("Speed Potions"));
        Engine.Run(1, KeyCode.B);
        Assert.False(Play.Shown("Shop Window"));
        Engine.Run(50);
        Assert.NotEqual(time, Play.Line("Timer"));
    }

    [Fact]
    public void TheShopRefusesWithoutEnoughCoins()
    {
        Play.NewGame();
        Play.EnterLevel();
        // Teleporting skips the coins on the way, so the shop opens with a balance of 0.
        Play.Teleport(21);
        Engine.Run(1, KeyCode.B);
        foreach (var button in new[] { "Speed Potion", "Jump Potion", "Attack Potion", "HP Potion", "Buy Archer" })
        {
            Engine.Click(button);
            // The stub text widget prints a newline as " | ", so this message has two lines.
            Assert.Contains("\"Don't enough money. | Current balance: 0\"", Play.Line("Purchase Info"));
        }
        Engine.Run(2);
        Assert.True(Play.Shown("Samurai"));
        Assert.Equal(new[] { "1", "0", "0", "1" }, new[] { "Speed Potions", "Jump Potions", "Attack Potions", "HP Potions" }.Select(n => Play.Line(n).Split('"')[1]));
    }

    [Fact]
    public void BuyingTheOtherCharacterSwapsItInPlace()
    {
        Play.NewGame();
        Play.EnterLevel();
        Engine.Run(260, KeyCode.D);
        // One frame on A turns the hero left, so the flipped check on the archer shows that the
        // facing carries over.
        Engine.Run(1, KeyCode.A);
        float x = Play.X("Samurai");
        Engine.Run(1, KeyCode.B);
        Engine.Click("Buy Archer");
        Engine.Run(2);
        Assert.False(Play.Shown("Samurai"));
        Assert.Equal(x, Play.X("Archer"), 0.01);
        Assert.Contains("flipped", Play.Part("Archer", "Sprite"));
        Assert.True(Play.Shown("Buy Samurai"));
        Assert.Equal(5, Play.Count("alive heart"));
        Engine.Run(1, KeyCode.B);
        Engine.Run(1);
        Assert.True(Play.Shown("Shop Hint"));
        // After 25 frames walking left and 150 idle frames, the camera is on the archer, so it
        // follows the new hero.
        Engine.Run(25, KeyCode.A);
        Engine.Run(150);
        Assert.Equal(Play.X("Archer"), Play.X("Camera"), 0.05);
    }

    [Fact]
    public void TheFlyingDemonChasesAttacksFliesHomeAndDiesInOneHit()
    {
        Play.NewGame();
        Play.EnterLevel();
        Play.Teleport(55);
        Engine.Run(60);
        // The demon starts from its home at (60, 2.5), as the check below shows. After 60 frames
        // it is close to the hero at 55, and 20 frames later a heart is lost.
        Assert.InRange(Play.X("Flying Demon"), 55.5, 57);
        Engine.Run(20);
        Assert.Equal(4, Play.Count("alive heart"));
        Play.Teleport(49);
        Engine.Run(200);
        // The exact equality means the demon stops on its home point, not merely near it.
        Assert.Equal((60f, 2.5f), (Play.X("Flying Demon"), Play.Y("Flying Demon")));
        Play.Teleport(57);
        Engine.Run(40);
        Engine.Run(1, KeyCode.F);
        Engine.Run(20);
        // One swing at x 57 gives the coin; 30 frames later the demon is hidden.
        Assert.Contains("\"1\"", Play.Line("Coins"));
        Engine.Run(30);
        Assert.False(Play.Shown("Flying Demon"));
    }

    [Fact]
    public void GhostAndGolemWalkUpStopShortAttackAndWalkHome()
    {
        var saved = Play.Saved("Player1");
        // With attack 5, the golem survives the first swing, as the coin count after that swing
        // shows.
        saved.attack = 5;
        Play.NewGame(saved);
        Play.EnterLevel();
        Play.Teleport(36);
        Engine.Run(200);
        // The ghost stops about 2 units from the hero at 36 instead of walking into it.
        Assert.InRange(Play.X("Ghost"), 37.9, 38.1);
        Assert.True(Play.Count("alive heart") < 5);
        Play.Teleport(49);
        Engine.Run(200);
        // The ghost's home is x 42, and it walks back to exactly that point with its animator
        // state back at 0.
        Assert.Equal(42, Play.X("Ghost"));
        Assert.Contains("state 0", Play.Line("Ghost"));
        Play.Teleport(78);
        Engine.Run(200);
        // The golem stops about 4 units from the hero at 78.
        Assert.InRange(Play.X("Golem"), 81.9, 82.1);
        Engine.Run(1, KeyCode.F);
        Engine.Run(60);
        Assert.Contains("\"0\"", Play.Line("Coins"));
        // This second swing comes 61 frames (1.22 s) after the first, past the one-second wait.
        Engine.Run(1, KeyCode.F);
        Engine.Run(20);
        Assert.Contains("\"1\"", Play.Line("Coins"));
    }

    [Fact]
    public void TheEnemyArcherShootsAHeroInRangeAndFallsWithItsTower()
    {
        Play.NewGame();
        Play.EnterLevel();
        Play.Teleport(100);
        // 165 frames (3.3 s) at x 100 cost no heart, though an arrow is already in flight below x
        // 105; 40 more frames let it hit.
        Engine.Run(165);
        Assert.Equal(5, Play.Count("alive heart"));
        Assert.True(Play.X("Enemy Arrow") < 105);
        Engine.Run(40);
        Assert.Equal(4, Play.Count("alive heart"));
        Play.Teleport(104);
        // A swing at x 104 beats the enemy archer. 100 frames later its tower is hidden, and no
        // further arrow has cost a heart.
        Engine.Run(1, KeyCode.F);
        Engine.Run(20);
        Assert.Contains("\"1\"", Play.Line("Coins"));
        Engine.Run(100);
        Assert.False(Play.Shown("Archer Tower"));
        Assert.Equal(4, Play.Count("alive heart"));
    }

    [Fact]
    public void AZoneWhoseDemonsAreDeadRemovesItself()
    {
        var saved = Play.Saved("Player1", character: "archer");
        // Attack 10 lets one arrow fired from x 74 beat the zone's demon, which the coin shows
        // after 80 frames.
        saved.attack = 10;
        Play.NewGame(saved);
        Play.EnterLevel();
        Play.Teleport(74);
        Engine.Run(1, KeyCode.F);
        Engine.Run(80);
        Assert.Contains("\"1\"", Play.Line("Coins"));
        Assert.True(Play.Shown("Golem Zone"));
        // The zone is still shown right after the kill and is hidden 110 frames (2.2 s) later.
        Engine.Run(110);
        Assert.False(Play.Shown("Golem Zone"));
    }

    [Fact]
    public void AtNoLivesTheDeathMenuStopsTimeAndItsMenuSavesTheDeath()
    {
        Play.NewGame(WithPotions(lives: 1));
        Play.EnterLevel();
        Play.Teleport(36.5f);
        Engine.Run(100);
        // "state 5" is the hero's animator parameter as the stub prints it; the death menu appears
        // only 50 frames later.
        Assert.Contains("state 5", Play.Line("Samurai"));
        Assert.False(Play.Shown("Death Menu"));
        Engine.Run(50);
        Assert.True(Play.Shown("Death Menu"));
        string time = Play.Line("Timer");
        Engine.Run(50);
        Assert.Equal(time, Play.Line("Timer"));
        Engine.Click("Menu");
        Engine.Run(2);
        Assert.True(Play.Shown("Main Menu"));
        var saved = Assert.Single(Play.SaveFile());
        // The save records the death with hp 0. Entering again starts with five hearts because a
        // dead save is not loaded, as the menu tests also check.
        Assert.Equal((true, 0), (saved.isDead, saved.hp));
        Play.EnterLevel();
        Assert.Equal(5, Play.Count("alive heart"));
    }

    [Fact]
    public void TheTimerRunsAcrossLevelsStopsWhenPausedAndIsSaved()
    {
        Play.NewGame();
        Play.EnterLevel();
        Engine.Run(100);
        // 100 frames are 2 s, shown as 00:02.
        Assert.Contains("\"00:02\"", Play.Line("Timer"));
        Engine.Run(1, KeyCode.Escape);
        // The 200 frames between the two Escape presses do not add to the timer.
        Engine.Run(200);
        Engine.Run(1, KeyCode.Escape);
        Play.Teleport(119.5f);
        Engine.Run(1, KeyCode.L);
        Engine.Run(50);
        // 2 s before the level change plus 1 s after it give 00:03, so the timer carries over to
        // the next level.
        Assert.Contains("\"00:03\"", Play.Line("Timer"));
        Engine.Pause();
        // The save stores seconds, so 00:03 is kept as a number between 3 and 3.2.
        Assert.InRange(Assert.Single(Play.SaveFile()).time, 3, 3.2);
    }

    [Fact]
    public void EscapePausesAndResumesAndMenuSavesAndStartsAnew()
    {
        Play.NewGame();
        Play.EnterLevel();
        Engine.Run(100, KeyCode.D);
        Engine.Run(1, KeyCode.Escape);
        (float x, string time) = (Play.X("Samurai"), Play.Line("Timer"));
        Engine.Run(50, KeyCode.D);
        Assert.True(Play.Shown("Pause Menu"));
        Assert.Equal((x, time), (Play.X("Samurai"), Play.Line("Timer")));
        Engine.Run(1, KeyCode.Escape);
        Assert.False(Play.Shown("Pause Menu"));
        // Escape closes the menu; opening it again and clicking Resume checks the button route as
        // well.
        Engine.Run(1, KeyCode.Escape);
        Engine.Click("Resume");
        Engine.Run(50, KeyCode.D);
        Assert.True(Play.X("Samurai") > x + 3);
        Engine.Run(1, KeyCode.Q);
        Engine.Run(1, KeyCode.Escape);
        Engine.Click("Menu");
        Engine.Run(2);
        Assert.True(Play.Shown("Main Menu"));
        // The hero picks up 7 coins in the first 100 frames, as the menu save test also finds, and
        // 4 more after resuming.
        Assert.Equal(11, Assert.Single(Play.SaveFile()).coins);
        // A new nickname starts from nothing, with 0 coins. With the speed potion used, 50 frames
        // take the hero from x 0 to x 8.
        Play.EnterLevel("Other1");
        Assert.Contains("\"0\"", Play.Line("Coins"));
        Engine.Run(1, KeyCode.Q);
        Engine.Run(50, KeyCode.D);
        Assert.Equal(8, Play.X("Samurai"), 0.1);
    }

    [Fact]
    public void TheLevelsEndLeadsToLevelTwoWhichIsTheLast()
    {
        Play.NewGame();
        Play.EnterLevel();
        // x 119.5 is the level's end, where the hint appears.
        Play.Teleport(119.5f);
        Assert.Contains("\"Press L to go to the next level\"", Play.Line("Level Hint"));
        Engine.Run(1, KeyCode.L);
        Engine.Run(2);
        Assert.Contains("\"Level 2\"", Play.Line("Level"));
        Play.Teleport(119.5f);
        // Level 2 is the last one: its hint differs, and L there hides the hint instead of loading
        // another level.
        Assert.Contains("\"This is last level     Press L to pass\"", Play.Line("Level Hint"));
        Engine.Run(1, KeyCode.L);
        Assert.False(Play.Shown("Level Hint"));
        Engine.Run(1, KeyCode.Escape);
        Engine.Click("Menu");
        // Passing the last level saves level 3; the menu tests show that a level-3 save loads as
        // level 2.
        Assert.Equal(3, Assert.Single(Play.SaveFile()).level);
    }
}
