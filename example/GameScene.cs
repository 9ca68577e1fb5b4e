// Does the host's part that Unity's editor does: builds the scene "Game" in code, with the
// objects, their components and the fields that the inspector would set. No game logic.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    // The scene's objects by name, for the host's status line
    public static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    public static void register()
    {
        Engine.registerScene("Game", build);
    }

    private static void build()
    {
        objects.Clear();

        GameObject successMessage = place("SuccessMessage", 0, 0);
        successMessage.SetActive(false);
        GameObject player = zone("Player", 0, 0, 0.5f);
        player.AddComponent<Player>().successMessage = successMessage;

        GameManager manager = place("GameManager", 0, 0).AddComponent<GameManager>();
        manager.mainCamera = place("Main Camera", 0, 0).AddComponent<Camera>();
        manager.mainCamera.transform.position = new Vector3(0, 0, -10);
        manager.failurePanel = place("FailurePanel", 0, 0);
        manager.objectivePanel = place("ObjectivePanel", 0, 0);
        manager.successPanel = place("SuccessPanel", 0, 0);
        manager.quitDialog = place("QuitDialog", 0, 0);
        manager.textLives = place("LivesText", 0, 0).AddComponent<Text>();

        sounding(zone("Checkpoint", 0, 3, 1)).AddComponent<Checkpoint>();
        zone("Stairs", 0, 6, 1.2f).AddComponent<Stairs>().target = place("StairsTarget", 10, 10);
        sounding(zone("Key", -4, 0, 1)).AddComponent<Key>();
        Door door = zone("Door", 4, 0, 1).AddComponent<Door>();
        door.lockedSound = place("DoorLocked", 4, 0).AddComponent<AudioSource>();
        door.openSound = place("DoorOpen", 4, 0).AddComponent<AudioSource>();
        zone("Documents", 8, 0, 1).AddComponent<Documents>();
        zone("SafeZone", -5, -5, 1).AddComponent<SafeZone>();
        sounding(zone("Alarm", 0, -4, 1)).AddComponent<Enemy>();

        // The guard walks a square; its zones stay where they are put
        GuardPatrol guard = place("Guard", 8, -8).AddComponent<GuardPatrol>();
        guard.waypoints = waypoints("GuardWaypoint", new float[] { 8, -8, 12, -8, 12, -12, 8, -12 });
        sounding(zone("GuardHearing", 10, -10, 4)).AddComponent<GuardHearing>().guard = guard.gameObject;
        sounding(zone("GuardVision", 10, -10, 1)).AddComponent<GuardVision>().guard = guard.gameObject;

        ZombieWolf wolf = zone("ZombieWolf", -14, 14, 0.5f).AddComponent<ZombieWolf>();
        wolf.waypoints = waypoints("WolfWaypoint", new float[] { -14, 14, -20, 14, -20, 20, -14, 20 });
    }

    private static GameObject place(string name, float x, float y)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, 0);
        objects[name] = obj;
        return obj;
    }

    // An object with a trigger circle of the given radius
    private static GameObject zone(string name, float x, float y, float radius)
    {
        GameObject obj = place(name, x, y);
        obj.AddComponent<Collider2D>().radius = radius;
        return obj;
    }

    private static GameObject sounding(GameObject obj)
    {
        obj.AddComponent<AudioSource>();
        return obj;
    }

    // Objects at the points given as x, y pairs
    private static GameObject[] waypoints(string name, float[] points)
    {
        GameObject[] result = new GameObject[points.Length / 2];

        for (int i = 0; i < result.Length; i++)
        {
            result[i] = place(name + (i + 1), points[2 * i], points[2 * i + 1]);
        }
        return result;
    }
}
