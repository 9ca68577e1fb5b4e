// Does the host's part that Unity plays: loads the scene "Game", runs its frames and passes the
// keys that a player types, a line at a time from standard input. No game logic.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each frame runs for a fixed 1/60 second times Time.timeScale, so at a timeScale of 0 a frame
/// moves nothing and no timer falls due.
/// </summary>
public static class Host
{
    public static void Main()
    {
        // The scene must be registered before LoadScene, which throws for a name it does not know.
        // Loading outside a frame builds the scene at once. The frame that follows gives the new
        // behaviours Awake and Start before the first status line reads from them.
        GameScene.register();
        SceneManager.LoadScene("Game");
        Engine.runFrame();
        Console.WriteLine(status());
        string line;

        // quitCalled is tested before ReadLine, so no line is read after a quit. The loop also
        // ends at the end of input, where ReadLine gives null.
        while (!Engine.quitCalled && (line = Console.ReadLine()) != null)
        {
            play(line);
            Console.WriteLine(status());
        }

        if (Engine.quitCalled)
        {
            Console.WriteLine("Application.Quit was called: the game ends.");
        }
    }

    // +Key presses a key, -Key releases it, a number runs that many frames, quit and resume are the
    // quit dialog's buttons
    public static void play(string line)
    {
        // Words run in order, and a press or release only counts during the next frame that runs.
        // So "+Space 1 -Space" gives Space down in one frame, while "+Space -Space 1" makes Space
        // both down and up in the same frame.
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            KeyCode key;

            // "0" runs no frame. A negative number is not a frame count and falls through to the
            // tests below.
            if (int.TryParse(word, out int frames) && frames >= 0)
            {
                for (int i = 0; i < frames; i++)
                {
                    Engine.runFrame();
                }
            }

            else if (word.Length > 1 && "+-".Contains(word[0]) && Enum.TryParse(word.Substring(1), out key) && Enum.IsDefined(key))
            {
                // Reached only for a + or - followed by a KeyCode name or value that the enum
                // defines, since Enum.IsDefined rejects parsed numbers outside it.
                if (word[0] == '+')
                {
                    Engine.press(key);
                }

                else
                {
                    Engine.release(key);
                }
            }

            else if ((word == "quit" || word == "resume") && !GameManager.instance.quitDialog.activeSelf)
            {
                // This check comes before the two branches that act, so quit and resume do nothing
                // unless the dialog is showing.
                Console.WriteLine("The quit dialog is not shown: " + word + " skipped.");
            }

            else if (word == "quit")
            {
                GameManager.instance.quitGame();
            }

            else if (word == "resume")
            {
                GameManager.instance.setPaused(false);
                // Hiding the dialog here means a later quit or resume is skipped until Escape
                // shows the dialog again.
                GameManager.instance.quitDialog.SetActive(false);
            }

            else
            {
                Console.WriteLine("Unknown word skipped: " + word);
            }
        }
    }

    private static string status()
    {
        GameManager manager = GameManager.instance;
        Player player = Player.instance;
        List<string> shown = new List<string>();

        foreach (GameObject panel in new[] { manager.objectivePanel, manager.successPanel, manager.failurePanel, manager.quitDialog, player.successMessage })
        {
            // The != goes through the engine's Object operator, so a panel that has been destroyed
            // compares equal to null and is left out.
            if (panel != null && panel.activeSelf)
            {
                shown.Add(panel.name);
            }
        }

        // Invariant formatting keeps a '.' as the decimal point in the time under any culture.
        // GameScene.objects holds every name that the scene's build placed, so the Guard and
        // ZombieWolf lookups find their objects once the scene is built.
        return FormattableString.Invariant($"time {Time.time:0.00} | player {player.transform.position} facing {player.transform.right} | {manager.textLives.text} | shown: {(shown.Count == 0 ? "none" : string.Join(", ", shown))}")
            + " | key: " + (player.hasKey() ? "yes" : "no") + ", document: " + (player.hasDocument() ? "yes" : "no")
            + " | guard " + GameScene.objects["Guard"].transform.position + " | wolf " + GameScene.objects["ZombieWolf"].transform.position;
    }
}
