// The start, doing Unity's part in a terminal. GameScene builds the scene in code (Unity reads it
// from a scene file, not in the repository); the tests load it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    public static GameObject enemy1, powerUp, charExpansion;

    // Starts the game: prefabs made once, kept out of the scene, then the scene loaded.
    public static void Start()
    {
        if (enemy1 == null)
        {
            enemy1 = Make("enemy1", tag: "EnemyHit", sizeX: 1);
            powerUp = Make("powerUp", tag: "RestorePowerUp", sizeX: 1);
            charExpansion = Make("charExpansion");
            // Spans the four wires ahead of the player.
            GameObject blast = Make("Blast", charExpansion.transform, -5, 25, 31, "Untagged", 30, 2, 60);
            TimedDestruction timed = blast.AddComponent<TimedDestruction>();
            timed.delay = 0.5f;
            timed.explosionFX = new AudioClip("explosionFX");
            blast.AddComponent<SpecialPowerController>();
        }
        Engine.Start("Main", Build);
    }

    // The player runs at y 0, on the ground at y -5.
    static float WireX(int index) => -6 + 4 * index;

    static void Build()
    {
        GameObject camera = Make("Main Camera", null, 0, 6, -12, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        CameraMode shake = camera.AddComponent<CameraMode>();
        shake.shakeAmount = 0.3f;
        shake.decreaseFactor = 1.5f;
        Make("GM").AddComponent<GM>();
        Transform[] wires = new Transform[4];
        for (int i = 0; i < 4; i++)
            wires[i] = Make("Space" + (i + 1), null, WireX(i), 5, 0).transform;
        GameObject counter = Make("SpecialCounter");
        for (int i = 0; i < 3; i++)
            Make("Charge", counter.transform).AddComponent<Image>();

        GameObject player = Make("Player");
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        GameObject body = Make("Body", player.transform, WireX(0), 0, 0, "Untagged", 1);
        body.AddComponent<AudioSource>();
        PlayerMovement movement = body.AddComponent<PlayerMovement>();
        movement.spaces = wires;
        movement.delayPosition = 10f;
        movement.charExpansion = charExpansion;
        movement.electricFX = new AudioClip("electricFX");
        movement.powerUp = new AudioClip("powerUp");

        GameObject canvas = Make("Canvas");
        Scores scores = canvas.AddComponent<Scores>();
        scores.scoreText = Make("Score", canvas.transform).AddComponent<Text>();
        scores.endGamePanel = Make("EndGamePanel", canvas.transform);
        scores.ScoreBoard = Make("ScoreBoard", scores.endGamePanel.transform).AddComponent<Text>();

        // On the ground behind the player: only the segments reach it.
        Make("PassAhead", null, 0, -5, -25, "passAhead", 40, 1, 1);
        // One meets passAhead at z -4.5, when the last is at 75.5.
        for (int s = 0; s < 3; s++)
        {
            GameObject segment = Make("Segment", null, 0, -5, 30 + 40 * s, "Untagged", 16, 1, 40);
            segment.AddComponent<Rigidbody>();
            SceneryMovement scenery = segment.AddComponent<SceneryMovement>();
            scenery.groundSpeed = 600f;
            scenery.thirdZposition = 115f;
            scenery.enemy1 = enemy1;
            scenery.powerUp = powerUp;
            // Variant 0 blocks wires 1 and 3, variant 1 wires 2 and 4.
            for (int v = 0; v < 2; v++)
            {
                GameObject variant = Make("Obstacles", segment.transform, 0, 5, -6);
                for (int w = v; w < 4; w += 2)
                    Make("Obstacle", variant.transform, WireX(w), 0, 0, "Hit", 1);
                variant.SetActive(v == s % 2);
            }
            Make("UpDown", segment.transform, 0, 5, -12, "upDownMovement", 16, 1, 1);
        }
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", float sizeX = 0, float sizeY = 1, float sizeZ = 1)
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y, z);
        if (sizeX > 0)
            o.AddComponent<Collider>().size = new Vector3(sizeX, sizeY, sizeZ);
        return o;
    }
}

public static class Program
{
    // Frames of 1/60 s until q; after each, a line when what the screen shows changes.
    public static void Main()
    {
        GameScene.Start();
        string shown = null;
        while (true)
        {
            var pressed = new List<KeyCode>();
            while (Console.KeyAvailable)
            {
                ConsoleKey key = Console.ReadKey(true).Key;
                Scores scores = UnityEngine.Object.FindObjectOfType<Scores>();
                if (key == ConsoleKey.Q)
                    return;
                // r stands in for the end panel's button.
                if (key == ConsoleKey.R && scores.endGamePanel.activeInHierarchy)
                    Engine.Click(scores.RestartGame);
                string name = key == ConsoleKey.Spacebar ? "Space" : key.ToString();
                if (Enum.IsDefined(typeof(KeyCode), name))
                    pressed.Add(Enum.Parse<KeyCode>(name));
            }
            Engine.Frame(1f / 60, pressed.ToArray());
            float x = UnityEngine.Object.FindObjectOfType<PlayerMovement>().transform.position.x;
            int wire = Enumerable.Range(1, 4).OrderBy(n => Math.Abs(GameObject.Find("Space" + n).transform.position.x - x)).First();
            var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => t.text.Replace('\n', ' '));
            string screen = "wire " + wire + " | " + string.Join(" | ", texts);
            if (screen != shown)
                Console.WriteLine(shown = screen);
            Thread.Sleep(1000 / 60);
        }
    }
}
