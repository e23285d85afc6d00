/*
 * Drives the game through typed commands sent to Program.Run, which returns null for a command it
 * knows and a message otherwise, then reads the results back through the static Scenes fields.
 * Each test rebuilds its starting point by calling OpenMenu, optionally followed by OpenGame and
 * StartRound, instead of relying on shared setup. Many expected positions follow one rule seen in
 * the movement tests: a held key moves a player 0.02 times its speed per frame, and the first
 * frame adds nothing.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of the scripts, driven through the example's scenes and commands, then the
/// rules those jobs rest on. The stand-in's state is static, so they run one at a time in this class.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Expression-bodied properties re-read Scenes on every access, so after a scene reload they
    /// reach the new players rather than stale ones.
    /// </summary>
    static PlayerScript P1 => Scenes.gm.player1;
    static PlayerScript P2 => Scenes.gm.player2;
    static Upgrades Points => Scenes.manager.upgradesScript;

    /// <summary>
    /// Typed commands as the example runs them; each must be known.
    /// </summary>
    static void Run(params string[] _lines)
    {
        // Assert.Null throws on the first unknown command, so the lines after it never run.
        foreach (string _line in _lines)
            Assert.Null(Program.Run(_line));
    }

    static void OpenMenu()
    {
        // The pause test leaves timeScale at 0, and this static value carries over into the next
        // test unless it is reset here.
        Time.timeScale = 1;
        Engine.quit = false;
        Program.Start();
    }

    /// <summary>
    /// The game as a key on the menu opens it, on the upgrade screen.
    /// </summary>
    static void OpenGame()
    {
        OpenMenu();
        // Space is the menu key that starts the game, as the first test checks; a click does not.
        Run("Space", "wait 2");
    }

    static void StartRound()
    {
        OpenGame();
        Run("button start");
    }

    [Fact]
    public void MainMenuStartsTheGameWithAKeyButNotAClick()
    {
        OpenMenu();
        Run("click");
        Assert.Equal("Main menu", Engine.scene);
        Run("Space");
        Assert.Equal("Game", Engine.scene);
    }

    [Fact]
    public void CreditsAndBackSwapThePanels()
    {
        OpenMenu();
        Run("button credits");
        Assert.False(Scenes.mainMenu.mainMenuPanel.activeSelf);
        Assert.True(Scenes.mainMenu.creditsPanel.activeSelf);
        Run("button voltar");
        Assert.True(Scenes.mainMenu.mainMenuPanel.activeSelf);
        Assert.False(Scenes.mainMenu.creditsPanel.activeSelf);
    }

    [Fact]
    public void QuitQuitsTheApplication()
    {
        OpenMenu();
        Run("button quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TheGameOpensOnTheUpgradeScreenWithBothPlayersFrozen()
    {
        OpenGame();
        // Without a slider change, a game lasts three rounds.
        Assert.Equal("Ronda 1 de 3", Scenes.gm.roundCount.text);
        foreach (PlayerScript _player in new[] { P1, P2 })
        {
            Assert.False(_player.canMove);
            Assert.Equal(RigidbodyConstraints2D.FreezeAll, _player.rb.constraints);
            Assert.Equal(Scenes.manager.upgradesPanel.transform, _player.transform.parent);
            // On the upgrade screen, players are shown as children of the panel at scale 500;
            // starting a round detaches them and scales them back to 1.
            Assert.Equal(500, _player.transform.localScale.x);
        }
    }

    [Fact]
    public void StartRoundPutsBothPlayersIntoTheArenaForTheChosenRounds()
    {
        OpenGame();
        // Moving the slider to 5 changes both the round count and the start button's label.
        Run("slider 5", "wait 2");
        Assert.Equal("Começar ronda 1/5", Scenes.manager.comecar_ronda_text.text);
        Run("button start");
        // The two spawn points are 6 units apart, so their midpoint is x = 0.5, which the camera
        // test expects.
        Assert.Equal(new Vector3(-2.5f, 0.15f, 0), P1.transform.position);
        Assert.Equal(new Vector3(3.5f, 0.15f, 0), P2.transform.position);
        foreach (PlayerScript _player in new[] { P1, P2 })
        {
            Assert.Null(_player.transform.parent);
            Assert.Equal(1, _player.transform.localScale.x);
            Assert.True(_player.canMove);
            Assert.Equal(RigidbodyConstraints2D.None, _player.rb.constraints);
        }
        Assert.False(Scenes.manager.slider.activeSelf);
        Assert.True(Scenes.manager.map.activeSelf);
    }

    [Fact]
    public void TheUKeyEndsTheRoundAndAfterTheLastTheMenuLoads()
    {
        StartRound();
        // Ending a round gives each player one upgrade point; after rounds 2 and 3 also end, the
        // menu loads.
        Run("U", "wait");
        Assert.Equal(1, Points.p1_points_available);
        Assert.Equal(1, Points.p2_points_available);
        Assert.True(Scenes.manager.upgradesPanel.activeSelf);
        Assert.False(P1.canMove);
        Assert.Equal("Começar ronda 2/3", Scenes.manager.comecar_ronda_text.text);
        Run("U", "wait", "U");
        Assert.Equal("Main menu", Engine.scene);
    }

    [Fact]
    public void SetupFollowsStrengthAgilityAndEndurance()
    {
        OpenGame();
        Assert.Equal("antler0", P1.antlerLeft.sprite.name);
        Assert.Equal("body0", P1.body.sprite.name);
        // The speed of 2 here and P2's 2.66 are the factors used in the movement arithmetic below.
        Assert.Equal(2, P1.speed);
        Assert.Equal("antler3", P2.antlerRight.sprite.name);
        Assert.Equal("head1", P2.head.sprite.name);
        Assert.All(P2.bottomLegs, _leg => Assert.Equal("bottomLeg2", _leg.sprite.name));
        Assert.All(P2.topLegs, _leg => Assert.Equal("topLeg2", _leg.sprite.name));
        Assert.Equal(P2._color, P2.wingRight.color);
        Assert.Equal(2.66, P2.speed, 0.001);
        Assert.Equal(7, P2.max_stamina);
        Assert.Equal(new Vector2(0, 0.37f), P2.antlerCollider.offset);
        Assert.Equal(new Vector2(0.5f, 0.4f), P2.antlerCollider.size);
    }

    [Fact]
    public void WasdMovesPlayerOneAndTheArrowsPlayerTwoEachTurningTowardItsWay()
    {
        StartRound();
        // With 26 frames at speed 2, P1 moves 25 × 0.02 × 2 = 1 unit, from -2.5 to -1.5.
        Run("D 26");
        Assert.Equal(-1.5, P1.transform.position.x, 0.01);
        // After moving along +x, P1's right axis points along -x, so facing is checked against the
        // negative right axis.
        Assert.Equal(-1, P1.transform.right.x, 0.01);
        Assert.Equal(3.5, P2.transform.position.x, 0.01);
        Run("UpArrow 26");
        // 0.15 + 25 × 0.02 × 2.66 = 1.48.
        Assert.Equal(0.15 + 25 * 0.02 * 2.66, P2.transform.position.y, 0.01);
        Assert.Equal(-1, P2.transform.right.y, 0.01);
    }

    [Fact]
    public void DashSpendsStaminaGoesFurtherThanWalkingAndRefills()
    {
        StartRound();
        // Shift with no direction key does not dash, so stamina stays at its full 6.
        Run("LeftShift", "wait");
        Assert.Equal(6, P1.stamina);
        float _x = P1.transform.position.x;
        Run("D+LeftShift", "D 15");
        Assert.Equal(5, P1.stamina);
        // One dash costs one stamina point, and the dash frame plus 15 walking frames cover
        // exactly 3 units.
        Assert.Equal(_x + 3, P1.transform.position.x, 0.01);
        // The stamina bar shows stamina divided by maximum, here 5 / 6.
        Assert.Equal(5 / 6f, Scenes.gm.P1_Health.value, 0.001);
        // Within 170 frames, stamina refills to 6 and stops there.
        Run("wait 170");
        Assert.Equal(6, P1.stamina);
        Assert.Equal(1, Scenes.gm.P1_Health.value, 0.02);
        // Below 1 stamina a dash is refused.
        P1.stamina = 0.9f;
        Run("D+LeftShift");
        Assert.False(P1.dashing);
    }

    [Fact]
    public void HeadAgainstHeadRepelsAlongTheRightAxisOrStopsADash()
    {
        StartRound();
        Run("enter p1.antler p2.head", "wait 7");
        Assert.True(P1.repelling);
        Assert.False(P1.canMove);
        // The enter frame plus 7 waits give 8 steps at rate 4: -2.5 + 0.64 = -1.86, with input
        // locked.
        Assert.Equal(-2.5 + 8 * 0.02 * 4, P1.transform.position.x, 0.01);
        // The push ends after 15 frames in all, and movement returns.
        Run("wait 8");
        Assert.False(P1.repelling);
        Assert.True(P1.canMove);
        // A dashing player who hits the head simply stops, with no push.
        Run("A+LeftShift", "enter p1.antler p2.head");
        float _x = P1.transform.position.x;
        Run("wait 5");
        Assert.Equal(_x, P1.transform.position.x);
        Assert.False(P1.repelling);
    }

    [Fact]
    public void AntlersOnTheBodyHoldTheRivalUntilItShakesFreeRightFirst()
    {
        StartRound();
        // A bite parents P2 to P1's grab point, places it there, and shows P2's shakedown bar.
        Run("enter p1.antler p2.body");
        Assert.True(P1.biting);
        Assert.True(P2.bitten);
        Assert.Equal(P1.grabPoint, P2.transform.parent);
        Assert.Equal(P1.grabPoint.position, P2.transform.position);
        Assert.True(Scenes.gm.P2_Shakedown.gameObject.activeSelf);
        // At 6 of 7 stamina it takes 4 + round(1.5) = 6 presses; the left press first does not count,
        // and a held rival cannot dash.
        Run("LeftArrow", "RightArrow+Space", "LeftArrow", "RightArrow", "LeftArrow", "RightArrow", "wait");
        Assert.True(P2.bitten);
        Assert.False(P2.dashing);
        // This sixth counted press frees P2.
        Run("LeftArrow", "wait");
        Assert.False(P2.bitten);
        Assert.False(P1.biting);
        Assert.Null(P2.transform.parent);
        Assert.False(Scenes.gm.P2_Shakedown.gameObject.activeSelf);
        // After the release, both players are pushed apart.
        Assert.True(P1.repelling && P2.repelling);
        // Contact right after a release does not bite again.
        Run("enter p1.antler p2.body");
        Assert.False(P2.bitten);
    }

    [Fact]
    public void LeavingTheMapFallsAfterTheCoyoteTimeAndEndsTheRound()
    {
        StartRound();
        // A fall restores stamina to the maximum of 6 and fills the bar, whatever the level
        // beforehand.
        P1.stamina = 3;
        // 60 waited frames outlast the grace time before a fall counts.
        Run("exit p1.body map", "wait 60");
        Assert.Equal(1, P1.numOfDeaths);
        Assert.Equal(6, P1.stamina);
        Assert.Equal(1, Scenes.gm.P1_Health.value);
        Assert.Equal("Ronda 2 de 3", Scenes.gm.roundCount.text);
        Assert.True(Scenes.manager.upgradesPanel.activeSelf);
        Assert.Equal(1, Points.p1_points_available);
        // Both leaving within the grace time fall, each on its own timer.
        Run("button start", "exit p1.body map", "exit p2.body map", "wait 60");
        Assert.Equal(2, P1.numOfDeaths);
        Assert.Equal(1, P2.numOfDeaths);
    }

    [Fact]
    public void SteppingBackInTimeOrBeingHeldIsNoFall()
    {
        StartRound();
        // Re-entering after 3 frames cancels the pending fall.
        Run("exit p1.body map", "wait 3", "enter p1.body map", "wait 80");
        Assert.Equal(0, P1.numOfDeaths);
        // While held by P2, P1 leaving the map does not fall.
        Run("enter p2.antler p1.body", "exit p1.body map", "wait 80");
        Assert.Equal(0, P1.numOfDeaths);
    }

    [Fact]
    public void TheBitersHeadLeavingTheMapThrowsTheHeldRival()
    {
        StartRound();
        // The release happens at once on exit; only the thrown rival falls 60 frames later.
        Run("enter p1.antler p2.body", "exit p1.head map");
        Assert.False(P1.biting);
        Assert.Null(P2.transform.parent);
        Run("wait 60");
        Assert.Equal(1, P2.numOfDeaths);
        Assert.Equal(0, P1.numOfDeaths);
    }

    [Fact]
    public void PastTheLastRoundBothPlayersFreezeAndTheLabelKeepsTheLastRound()
    {
        StartRound();
        // NextRound is called directly here, without the U key.
        Scenes.gm.NextRound();
        Scenes.gm.NextRound();
        Assert.True(P1.canMove);
        Scenes.gm.NextRound();
        Assert.False(P1.canMove || P2.canMove);
        Assert.Equal("Ronda 3 de 3", Scenes.gm.roundCount.text);
    }

    [Fact]
    public void TheCameraFollowsTheMidpointZoomsOutAsTheySpreadAndFollowsTheBiter()
    {
        StartRound();
        // After 300 frames, the camera rests on the spawn midpoint of 0.5.
        Run("wait 300");
        Assert.Equal(0.5, Scenes.cameraBehaviour.transform.position.x, 0.05);
        float _size = Scenes.cameraBehaviour._camera.orthographicSize;
        // Moving the players apart in opposite directions grows the orthographic size by more than
        // 1.
        Run("A+RightArrow 300");
        Assert.True(Scenes.cameraBehaviour._camera.orthographicSize > _size + 1);
        // While P1 holds P2, the camera tracks P1's x.
        Run("enter p1.antler p2.body", "wait 300");
        Assert.Equal(P1.transform.position.x, Scenes.cameraBehaviour.transform.position.x, 0.05);
    }

    [Fact]
    public void PauseTogglesThePanelAndTimeAndLeaveLoadsTheMenu()
    {
        StartRound();
        Run("P");
        Assert.True(Scenes.pauseMenu.pauseMenu.activeSelf);
        // With timeScale at 0, ten frames of D leave P1 where it was.
        Assert.Equal(0, Time.timeScale);
        Vector3 _position = P1.transform.position;
        Run("D 10");
        Assert.Equal(_position, P1.transform.position);
        Run("Escape");
        Assert.False(Scenes.pauseMenu.pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Run("P", "button leave");
        Assert.Equal("Main menu", Engine.scene);
    }

    [Fact]
    public void UnknownCommandsAndNamesAreSaidAndChangeNothing()
    {
        OpenGame();
        // "button credits" names a menu button, so it is unknown in the game scene.
        Assert.NotNull(Program.Run("jump"));
        Assert.NotNull(Program.Run("enter p1.tail map"));
        Assert.NotNull(Program.Run("button credits"));
        Assert.Equal("Game", Engine.scene);
    }
}
