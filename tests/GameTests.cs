/*
 * xUnit tests that play the scene "Game" through Host.play, the same words the console host reads,
 * and check the results. xUnit makes a new instance for each test, so the constructor reloads the
 * scene, which destroys the last test's objects and timers, and runs one frame. Console output
 * goes to a StringWriter, so sound lines and error logs can be counted. The assertions read
 * positions and facings, the lives text, panel visibility and the engine's null comparison for
 * destroyed objects. Time, quitCalled and the singletons are static and outlive each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts keep static singletons and the stand-in keeps global time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the scene "Game" that example/ builds and plays it with the host's words
public class GameTests
{
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Redirected before the scene loads, so every Debug.Log and AudioSource.Play line of this
        // test lands in this log.
        Console.SetOut(log);
        GameScene.register();
        SceneManager.LoadScene("Game");
        Engine.runFrame();
    }

    private static void play(string words)
    {
        Host.play(words);
    }

    private static GameObject find(string name)
    {
        return GameScene.objects[name];
    }

    private static Vector3 player
    {
        get { return Player.instance.transform.position; }
    }

    /// <summary>
    /// Counts only whole lines equal to the text, so "Key: sound" is not matched inside a longer
    /// line.
    /// </summary>
    private int count(string line)
    {
        return log.ToString().Split(Environment.NewLine).Count(logged => logged == line);
    }

    /// <summary>
    /// A tolerance of 0.01, far looser than Vector3's ==, which needs a distance under 0.00001.
    /// </summary>
    private static void near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// A unit vector in the xy plane, with z dropped. The two points must differ, because equal
    /// points give a length of 0 and NaN components.
    /// </summary>
    private static Vector3 direction(Vector3 from, Vector3 to)
    {
        float length = Vector3.Distance(from, to);
        return new Vector3((to.x - from.x) / length, (to.y - from.y) / length, 0);
    }

    private static void lives(int left)
    {
        // The expected text has two spaces after "Lives:".
        Assert.Equal("Lives:  " + left, GameManager.instance.textLives.text);
    }

    // The corners visited in order while the walker runs the given frames
    private static List<int> corners(string walker, string waypoint, int frames)
    {
        // Every frame in which the walker moves must find it facing the way it just stepped. A
        // corner is recorded when the walker stands on that waypoint, and is skipped when it
        // equals the last entry, so several frames on one corner count once. LastOrDefault gives 0
        // on an empty list, which is no corner.
        GameObject obj = find(walker);
        List<int> visited = new List<int>();

        for (int i = 0; i < frames; i++)
        {
            Vector3 before = obj.transform.position;
            play("1");

            if (obj.transform.position != before)
            {
                near(direction(before, obj.transform.position), obj.transform.right);
            }

            for (int corner = 1; corner <= 4; corner++)
            {
                if (obj.transform.position == find(waypoint + corner).transform.position && visited.LastOrDefault() != corner)
                {
                    visited.Add(corner);
                }
            }
        }
        return visited;
    }

    [Fact]
    public void ObjectiveScreenOpensPausedAndSpaceStarts()
    {
        // The frame run by the constructor leaves time stopped. With a timeScale of 0, deltaTime
        // is 0, so 30 frames of RightArrow leave the player at the origin.
        Assert.Equal(0, Time.timeScale);
        Assert.True(find("ObjectivePanel").activeSelf);
        lives(3);

        play("+RightArrow 30 -RightArrow 1");
        near(Vector3.zero, player);

        play("+Space 1 -Space 1");
        Assert.False(find("ObjectivePanel").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ArrowsAndWasdMoveWhileHeldAndTheCameraFollows()
    {
        // (5, 1, 0) after 60 frames right and 12 up matches 5 units a second: 60/60 × 5 = 5 and
        // 12/60 × 5 = 1. The facing is the last direction held, and the 30 idle frames let the
        // camera settle above the player.
        play("+Space 1 -Space +D 60 -D 1 +UpArrow 12 -UpArrow 1 30");

        near(new Vector3(5, 1, 0), player);
        near(new Vector3(0, 1, 0), Player.instance.transform.right);
        near(new Vector3(5, 1, -10), find("Main Camera").transform.position);
    }

    [Fact]
    public void KeyOpensTheDoorAndBothAreGoneASecondLater()
    {
        // 40 frames at 5 a second bring the player to about x 3.3, within the 1.5 reach of the
        // Door at x 4 (radius 1 + 0.5). The locked sound still plays once over the 90 frames spent
        // touching the door.
        play("+Space 1 -Space +RightArrow 40 -RightArrow 1 90");
        Assert.Equal(1, count("DoorLocked: sound"));
        Assert.True(find("Door") != null);

        // 90 frames left is 7.5 units, to about x -4.2, onto the Key at x -4.
        play("+LeftArrow 90 -LeftArrow 1");
        Assert.Equal(1, count("Key: sound"));
        Assert.True(Player.instance.hasKey());
        play("60");
        Assert.True(find("Key") == null);

        // 90 frames right returns to about x 3.3 at the door, which now uses up the key.
        play("+RightArrow 90 -RightArrow 1");
        Assert.Equal(1, count("DoorOpen: sound"));
        Assert.False(Player.instance.hasKey());
        Assert.True(find("Door") != null);
        play("60");
        Assert.True(find("Door") == null);
    }

    [Fact]
    public void DocumentShowsTheMessageAndIsGoneASecondLater()
    {
        // 90 frames right is 7.5 units, 0.5 from the Documents at x 8, within reach 1.5.
        play("+Space 1 -Space +RightArrow 90 -RightArrow 1");
        Assert.True(Player.instance.hasDocument());
        Assert.True(find("SuccessMessage").activeSelf);
        Assert.True(find("Documents") != null);

        play("60");
        Assert.True(find("Documents") == null);
        Assert.True(find("SuccessMessage") != null);
        play("240");
        Assert.True(find("SuccessMessage") == null);
    }

    [Fact]
    public void SafeZoneWinsOnlyWithTheDocument()
    {
        // The first trip to the SafeZone, without the document, must not win. The route goes back
        // to the origin, 96 frames right (8 units, onto the Documents at x 8), 96 back, then out
        // to the SafeZone again.
        play("+Space 1 -Space +LeftArrow +DownArrow 60 -LeftArrow -DownArrow 1");
        Assert.False(find("SuccessPanel").activeSelf);
        Assert.True(Player.instance.gameObject.activeSelf);

        play("+RightArrow +UpArrow 60 -RightArrow -UpArrow 1 +RightArrow 96 -RightArrow 1");
        play("+LeftArrow 96 -LeftArrow 1 +LeftArrow +DownArrow 60 -LeftArrow -DownArrow 1");
        Assert.True(find("SuccessPanel").activeSelf);
        Assert.False(Player.instance.gameObject.activeSelf);
    }

    [Fact]
    public void CheckpointBecomesTheRespawnPointAndPlaysOnlyOnAChange()
    {
        // 24 frames up is 2 units, and the Checkpoint at y 3 is reached from y 1.5.
        play("+Space 1 -Space +UpArrow 24 -UpArrow 1");
        Assert.True(Player.instance.getCheckpoint() == find("Checkpoint"));
        // Down 20 frames to about y 0.33 leaves its reach, and up 20 enters it again. That second
        // entry keeps the same checkpoint, so no second sound plays.
        play("+DownArrow 20 -DownArrow 1 +UpArrow 20 -UpArrow 1");
        Assert.Equal(1, count("Checkpoint: sound"));

        // Going down 60 frames runs into the Alarm at y -4. The lost life puts the player back at
        // the checkpoint, (0, 3), and not at the origin.
        play("+DownArrow 60 -DownArrow 1 60");
        near(new Vector3(0, 3, 0), player);
    }

    [Fact]
    public void StairsMoveThePlayerAndTheCameraToTheTarget()
    {
        // Released as it lands, so only the stairs move the camera
        play("+Space 1 -Space +W 52 -W 1");

        // 52 frames is 4.33 units, just past y 4.3, where the Stairs' reach of 1.7 (radius 1.2 +
        // 0.5) around y 6 begins.
        near(new Vector3(10, 10, 0), player);
        near(new Vector3(10, 10, -10), find("Main Camera").transform.position);
    }

    [Fact]
    public void AlarmFreezesThePlayerAndCostsALifeASecondLater()
    {
        // 32 frames down reaches y -2.67, 1.33 from the Alarm at y -4, inside reach 1.5. The alarm
        // turns to face the player above it.
        play("+Space 1 -Space +DownArrow 32 -DownArrow 1");
        Assert.Equal(1, count("Alarm: sound"));
        near(new Vector3(0, 1, 0), find("Alarm").transform.right);

        Vector3 caught = player;
        // Caught, the player stays put with the key held, and no life is lost yet.
        play("+LeftArrow 30 -LeftArrow 1");
        near(caught, player);
        lives(3);

        // 60 frames after the catch, one life is lost. With no checkpoint the player returns to
        // the origin, and the alarm turns back to face +x.
        play("30");
        lives(2);
        near(Vector3.zero, player);
        near(new Vector3(1, 0, 0), find("Alarm").transform.right);
        play("+RightArrow 12 -RightArrow 1");
        // 12 frames at 5 a second is 1 unit, which shows the player can move again.
        near(new Vector3(1, 0, 0), player);
    }

    [Fact]
    public void GuardWalksItsWaypointsInALoopEitherWay()
    {
        HashSet<int> firstSteps = new HashSet<int>();

        // The guard's first direction can differ per load, so the scene is reloaded up to 20 times
        // until both first steps have been seen.
        for (int run = 0; run < 20 && firstSteps.Count < 2; run++)
        {
            SceneManager.LoadScene("Game");
            // The loading here happens outside a frame and rebuilds at once. The first frame
            // starts the behaviours, paused, before Space starts the game.
            play("1 +Space 1 -Space");
            List<int> visited = corners("Guard", "GuardWaypoint", 390);

            // Starting on corner 1 at (8, -8), the guard goes round either way and ends back on
            // corner 1.
            Assert.Contains(visited, new[] { new List<int> { 2, 3, 4, 1 }, new List<int> { 4, 3, 2, 1 } });
            firstSteps.Add(visited[0]);
        }
        Assert.Equal(2, firstSteps.Count);
    }

    [Fact]
    public void HearingStopsAndTurnsTheGuardOnlyForAMovingPlayer()
    {
        GameObject guard = find("Guard");
        // 90 frames right and down put the player at (7.5, -7.5), 3.54 from (10, -10). That is
        // inside the GuardHearing reach of 4.5 and outside the GuardVision reach of 1.5.
        play("+Space 1 -Space +RightArrow +DownArrow 90 -RightArrow -DownArrow 1");
        Assert.Equal(1, count("GuardHearing: sound"));

        Vector3 stopped = guard.transform.position;
        Vector3 facing = guard.transform.right;
        // For these 150 frames the guard stands still and faces elsewhere than before.
        play("150");
        near(stopped, guard.transform.position);
        Assert.True(guard.transform.right != facing);

        play("60");
        Assert.True(guard.transform.position != stopped);

        // The player stands still in the zone from here on: the guard walks every frame
        for (int i = 0; i < 120; i++)
        {
            Vector3 before = guard.transform.position;
            play("1");
            Assert.True(guard.transform.position != before);
        }
    }

    [Fact]
    public void VisionMakesTheGuardTurnToThePlayerAndAttack()
    {
        GameObject guard = find("Guard");
        // 110 frames reach (9.17, -9.17), 1.18 from (10, -10), inside the vision reach of 1.5.
        play("+Space 1 -Space +RightArrow +DownArrow 110 -RightArrow -DownArrow 1");
        Assert.Equal(1, count("GuardVision: sound"));
        near(direction(guard.transform.position, player), guard.transform.right);

        Vector3 stopped = guard.transform.position;
        Vector3 caught = player;
        play("+LeftArrow 30 -LeftArrow 1");
        // The guard holds still and the caught player cannot move while the attack is pending.
        near(stopped, guard.transform.position);
        near(caught, player);

        play("30");
        lives(2);
        near(Vector3.zero, player);
        // 60 frames after the catch, a life is lost, the player is back at the origin and the
        // guard walks again.
        Assert.True(guard.transform.position != stopped);
    }

    [Fact]
    public void ZombieWolfLoopsAndLeavesAPlayerOutsideItsConeAlone()
    {
        play("+Space 1 -Space");
        // The player sits at the centre of the wolf's square, 3 units from each side, beyond the
        // 1.0 touch reach of the two 0.5 radii.
        Player.instance.transform.position = new Vector3(-17, 17, 0);

        Assert.Equal(new List<int> { 2, 3, 4, 1 }, corners("ZombieWolf", "WolfWaypoint", 500));
        lives(3);
    }

    [Fact]
    public void ZombieWolfAttacksByTouchOrInItsCone()
    {
        GameObject wolf = find("ZombieWolf");
        play("+Space 1 -Space 30");

        // Beside the wolf, touching it but outside its cone
        Vector3 ahead = wolf.transform.right;
        // 0.8 to the left of the way the wolf faces: inside the touch reach of 1.0, but 90 degrees
        // off its facing.
        Player.instance.transform.position = wolf.transform.position + new Vector3(-0.8f * ahead.y, 0.8f * ahead.x, 0);
        play("1");
        near(direction(wolf.transform.position, player), wolf.transform.right);
        // The loss comes 62 frames after the touch, counting the frame above.
        play("61");
        lives(2);
        near(Vector3.zero, player);

        // Ahead of the wolf, out of reach of its trigger
        ahead = wolf.transform.right;
        // 5 units straight ahead, beyond the touch reach of 1.0, so only the cone can see the
        // player.
        Player.instance.transform.position = wolf.transform.position + new Vector3(5 * ahead.x, 5 * ahead.y, 0);
        play("62");
        lives(1);
    }

    [Fact]
    public void EachLossShowsTheLivesAndTheLastEndsTheGame()
    {
        // Holding DownArrow runs into the Alarm at about frame 32, and each respawn walks down
        // into it again. Two more losses take the 200 frames that follow.
        play("+Space 1 -Space +DownArrow 100");
        lives(2);
        Assert.True(Player.instance.gameObject.activeSelf);

        play("200 -DownArrow 1");
        lives(0);
        Assert.True(find("FailurePanel").activeSelf);
        Assert.False(Player.instance.gameObject.activeSelf);
    }

    [Fact]
    public void SpaceAfterTheEndLoadsTheGameAgain()
    {
        // The same 300 frames of DownArrow lose all three lives.
        play("+Space 1 -Space +DownArrow 300 -DownArrow 1");
        Player lost = Player.instance;

        // Space reloads the scene at the end of its frame, and the next frame starts the new
        // behaviours. The lost Player is destroyed, so it compares equal to null.
        play("+Space 1 -Space 1");
        Assert.True(lost == null);
        Assert.True(Player.instance != null);
        Assert.True(Player.instance.gameObject.activeSelf);
        lives(3);
        Assert.True(find("ObjectivePanel").activeSelf);
        Assert.False(find("FailurePanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void SecondPlayerOrGameManagerIsDestroyed()
    {
        Player first = Player.instance;
        GameManager manager = GameManager.instance;
        // Created outside a frame, these get Awake at the next frame, where each logs an error and
        // is destroyed. The sum is checked, because the order of the two logs is not fixed.
        GameObject extraPlayer = new GameObject("Player");
        extraPlayer.AddComponent<Player>();
        GameObject extraManager = new GameObject("GameManager");
        extraManager.AddComponent<GameManager>();

        play("1");
        Assert.Equal(2, count("ERROR: An instance of Player already exists.") + count("ERROR: An instance of GameManager already exists."));
        Assert.True(extraPlayer == null && extraManager == null);
        Assert.Same(first, Player.instance);
        Assert.Same(manager, GameManager.instance);
    }

    [Fact]
    public void EscapePausesWithTheQuitDialogWhoseButtonsResumeOrQuit()
    {
        // quitCalled is static and may still be set from an earlier test.
        Engine.quitCalled = false;
        play("+Space 1 -Space 1 +Escape 1 -Escape 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(find("QuitDialog").activeSelf);

        play("resume 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(find("QuitDialog").activeSelf);
        Assert.False(Engine.quitCalled);

        // quit is accepted only because Escape has just shown the dialog again.
        play("+Escape 1 -Escape 1 quit");
        Assert.True(Engine.quitCalled);
    }

    [Fact]
    public void NothingMovesAndNoDelayedCallRunsWhilePaused()
    {
        // The Alarm catches the player at frame 32, and Escape pauses before the delayed loss
        // falls due.
        play("+Space 1 -Space +DownArrow 32 -DownArrow 1 +Escape 1 -Escape 1");
        Vector3 guard = find("Guard").transform.position;
        Vector3 wolf = find("ZombieWolf").transform.position;

        // With time stopped the clock does not advance, so nothing moves and no timer runs. The y
        // still below -2 shows the player was not put back at the origin.
        play("+RightArrow 200 -RightArrow 1");
        lives(3);
        near(guard, find("Guard").transform.position);
        near(wolf, find("ZombieWolf").transform.position);
        Assert.True(Player.instance.transform.position.y < -2);

        // Once time runs again, the pending loss happens within these 60 frames.
        play("resume 60");
        lives(2);
    }
}
