/*
 * Drives the game through Engine.Frame in steps of 1/60 s and checks what the scripts do by
 * reading the scene's objects, its Text and Image components and GM.controller. The constructor
 * rebuilds the scene with GameScene.Start and plays one frame, so every script has had Start
 * before a test begins. Helpers drop prefab copies at the player's position so that a trigger
 * fires on the next frame. Play stops early once Time.timeScale is 0, because game time no longer
 * advances after that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state: the tests stay in one class, so they run one at a time.
public class GameTests
{
    const float Frame = 1f / 60;
    readonly PlayerMovement player;
    readonly Scores scores;

    public GameTests()
    {
        // GM.controller is static and carries over between tests unless cleared, while
        // Engine.Start removes every object, kept ones too.
        GM.controller = null;
        GameScene.Start();
        Engine.Frame(Frame);
        player = Object.FindObjectOfType<PlayerMovement>();
        scores = Object.FindObjectOfType<Scores>();
    }

    // Plays frames while time runs.
    static void Play(int frames, params KeyCode[] keys)
    {
        // At timeScale 0, deltaTime is 0, so coroutines and timed destroys would never come due.
        for (int i = 0; i < frames && Time.timeScale != 0; i++)
            Engine.Frame(Frame, keys);
    }

    static bool Lit(int icon) => GameObject.Find("SpecialCounter").transform.GetChild(icon).GetComponent<Image>().enabled;
    static int LitIcons() => Enumerable.Range(0, 3).Count(Lit);

    /// <summary>
    /// The copy's box sits on the body's box at once, gap 0 against room 1, so its trigger fires in
    /// the next Engine.Frame.
    /// </summary>
    GameObject Drop(GameObject original) => Object.Instantiate(original, player.transform.position, Quaternion.identity);

    void Crash()
    {
        Drop(GameScene.enemy1);
        Engine.Frame(Frame);
    }

    [Fact]
    public void KeysSteerBetweenTheWiresAndNotPastThem()
    {
        Engine.Frame(Frame, KeyCode.A);
        float x = player.transform.position.x;
        Engine.Frame(Frame, KeyCode.D);
        // t is 1/60 × delayPosition 10, so one D frame covers a sixth of the gap from x to Space2.
        Assert.Equal(Mathf.Lerp(x, GameObject.Find("Space2").transform.position.x, Time.deltaTime * player.delayPosition), player.transform.position.x);
        Play(4, KeyCode.RightArrow);
        Engine.Frame(Frame, KeyCode.LeftArrow);
        Engine.Frame(Frame, KeyCode.A);
        // More presses go right than there are wires, so this value holds only if the presses past
        // the last wire are ignored.
        Assert.Equal(2, player.inPostion);
    }

    [Fact]
    public void SpaceFiresAChargeThatClearsEnemiesAhead()
    {
        GameObject enemy = Object.Instantiate(GameScene.enemy1, new Vector3(6, 0, 20), Quaternion.identity);
        Engine.Frame(Frame, KeyCode.Space);
        Assert.True(Lit(0) && Lit(1) && !Lit(2));
        Transform blast = player.transform.parent.GetChild(1);
        Assert.Equal(player.transform.position + new Vector3(5, -25, 0), blast.position);
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        Engine.Frame(Frame);
        // The blast is made during Updates, after that frame's trigger pass, so its hit only
        // counts one frame later.
        Assert.True(!enemy.activeInHierarchy && GM.controller.score == 100 && Camera.main.GetComponent<AudioSource>().isPlaying);
        Play(30);
        // 30 frames make 0.5 s, the TimedDestruction delay set in GameScene.
        Assert.False(blast.gameObject.activeInHierarchy);
    }

    [Fact]
    public void UpDownTriggerScores15AndTheScoreShowsInFiveDigits()
    {
        // Segments move 10 units a second, so the first UpDown box, at z 18, reaches the body
        // after about 102 frames. The obstacle on wire 1, at z 24, only arrives after about 138
        // frames, so 120 frames score the UpDown alone.
        Play(120);
        Assert.Equal("00015", scores.scoreText.text);
        Assert.Contains("upDownMovement", player.transform.parent.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void RestorePowerUpRelightsAllChargesAndNoneFiresPastThem()
    {
        Engine.Frame(Frame, KeyCode.Space);
        GameObject pickUp = Drop(GameScene.powerUp);
        Engine.Frame(Frame);
        Assert.Equal(3, LitIcons());
        Assert.True(!pickUp.activeInHierarchy && GM.controller.score == 40 && player.transform.parent.GetComponent<AudioSource>().isPlaying);
        Play(4, KeyCode.Space);
        Assert.Equal(0, LitIcons());
        Assert.Equal(4, Object.FindObjectsOfType<TimedDestruction>().Length);
    }

    [Fact]
    public void CrashingIntoAnObstacleEndsTheRoundAndNothingCountsAfter()
    {
        Camera cam = Camera.main;
        for (int i = 0; i < 200 && cam.fieldOfView == 60; i++)
            Engine.Frame(Frame);
        Assert.All(Object.FindObjectsOfType<SceneryMovement>(), s => Assert.False(s.enabled));
        Assert.True(!scores.scoreText.enabled && scores.endGamePanel.activeInHierarchy);
        Assert.Equal("YOUR SCORE\n15\n\n\n1 - 15\n2 - 0\n3 - 0", scores.ScoreBoard.text);
        // No trigger counts and no charge fires until time stops, nor after.
        GameObject pickUp = Drop(GameScene.powerUp);
        Drop(GameObject.Find("UpDown"));
        Play(178, KeyCode.Space);
        Assert.True(GM.controller.score == 15 && pickUp.activeInHierarchy);
        Assert.Equal(0.5f, Time.timeScale);
        Play(4);
        Engine.Frame(Frame, KeyCode.Space);
        Assert.True(Time.timeScale == 0 && cam.fieldOfView < 5 && LitIcons() == 3);
        Vector3 toPlayer = player.transform.position - cam.transform.position;
        // LookAt only stores the target minus the position, so camera and body face each other
        // along opposite vectors.
        Assert.Equal((toPlayer, toPlayer * -1), (cam.transform.forward, player.transform.forward));
    }

    [Fact]
    public void SegmentsComeOnAndStartAgainBehindTheLast()
    {
        SceneryMovement segment = Object.FindObjectOfType<SceneryMovement>();
        Transform at = segment.transform;
        // -600 × 1/60 gives -10 a second, which is 1/6 of a unit per frame.
        Assert.Equal(-segment.groundSpeed * Time.deltaTime, segment.GetComponent<Rigidbody>().velocity.z);
        for (int i = 0; i < 100; i++)
        {
            // At z -10, the 40-long segment overlaps PassAhead at z -25, with gap 15 against room
            // 20.5, so the next frame's trigger moves it.
            at.position = new Vector3(0, -5, -10);
            Engine.Frame(Frame);
            Assert.Equal(new Vector3(0, -5, segment.thirdZposition), at.position);
            // Exactly one of the two obstacle variants is active after each refill.
            Assert.NotEqual(at.GetChild(0).gameObject.activeInHierarchy, at.GetChild(1).gameObject.activeInHierarchy);
            // A frame away from passAhead, so the next meeting is a new one.
            Engine.Frame(Frame);
        }
        // Of 100 refills about half bring an enemy and a tenth a power-up, on a wire at the segment's z.
        Transform[] spawns = Enumerable.Range(3, at.childCount - 3).Select(at.GetChild).ToArray();
        Assert.InRange(spawns.Count(s => s.gameObject.CompareTag("EnemyHit")), 25, 75);
        Assert.InRange(spawns.Count(s => s.gameObject.CompareTag("RestorePowerUp")), 1, 30);
        float[] wires = Enumerable.Range(1, 4).Select(n => GameObject.Find("Space" + n).transform.position.x).ToArray();
        // Single also fails when a spawn's x matches no wire.
        Assert.All(spawns, s => Assert.Equal(new Vector3(wires.Single(x => x == s.position.x), 0, at.position.z), s.position));
    }

    [Fact]
    public void CameraShakesThenComesBackToRest()
    {
        Transform cam = Camera.main.transform;
        CameraMode mode = cam.GetComponent<CameraMode>();
        Vector3 rest = cam.localPosition;
        Crash();
        Assert.NotEqual(rest, cam.localPosition);
        float shake = mode.shakeDuration;
        Engine.Frame(Frame);
        // The drop is deltaTime × decreaseFactor, which is 1.5 times that frame's game time.
        Assert.Equal(shake - Time.deltaTime * mode.decreaseFactor, mode.shakeDuration);
        Play(400);
        Assert.Equal(rest, cam.localPosition);
    }

    [Theory]
    [InlineData(20, "50\n2 - 30\n3 - 20")]
    [InlineData(40, "50\n2 - 40\n3 - 30")]
    [InlineData(60, "60\n2 - 50\n3 - 30")]
    [InlineData(30, "50\n2 - 30\n3 - 10")]
    public void PlayerDeadRanksTheScoreAmongTheBestThree(int score, string board)
    {
        // With records 50, 30 and 10, a score of 40 takes second and pushes 30 down, dropping 10.
        // A score of 30 ties and leaves the board as it was.
        GM.controller.records = new() { 50, 30, 10 };
        GM.controller.score = score;
        scores.PlayerDead();
        Assert.Equal("YOUR SCORE\n" + score + "\n\n\n1 - " + board, scores.ScoreBoard.text);
    }

    [Fact]
    public void RestartLoadsAFreshRoundAndKeepsGM()
    {
        GM gm = GM.controller;
        gm.score = 40;
        Crash();
        Play(400);
        Engine.Click(scores.RestartGame);
        Engine.Frame(Frame);
        // records[0] of 40 shows the crashed round's score was recorded before the score was reset
        // to 0.
        Assert.True(Time.timeScale == 1 && gm.score == 0 && gm.records[0] == 40);
        Engine.Frame(Frame);
        Assert.NotSame(scores, Object.FindObjectOfType<Scores>());
        // Single fails if the reloaded scene left a second GM live beside the kept one.
        Assert.Same(gm, Object.FindObjectsOfType<GM>().Single());
    }
}
