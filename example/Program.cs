// The engine's part: builds in code the scene a Unity scene file would hold, then runs frames with
// the keys read from standard input, and prints what the screen would show after each line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InControl;
using MonsterStealth;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program {
    /// <summary>
    /// Places the new object at (x, y, 0), adds a circle collider only when radius is above 0, and
    /// returns a new T; the wall passes no radius and asks for a CircleCollider2D, so it gets just
    /// one.
    /// </summary>
    static T Add<T>(string name, float x, float y, float radius = 0f) where T : Component, new() {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0);
        if (radius > 0f) {
            gameObject.AddComponent<CircleCollider2D>().radius = radius;
        }
        return gameObject.AddComponent<T>();
    }

    static void Main() {
        var player = Add<PlayerController>("Player", 0, 0, 0.5f);
        player.tag = "Player";
        player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<Animator>();
        player.aimArrowObject = new GameObject("Aim Arrow");
        // The parent setter stores the arrow's world position (0, 0) as a zero offset from the
        // player, so the arrow moves with the player.
        player.aimArrowObject.transform.parent = player.transform;
        player.energyBar = player.gameObject.AddComponent<EnergyBar>();
        player.energyBar.valueMax = player.energyBar.valueCurrent = 100;
        player.scoreSystem = player.gameObject.AddComponent<ScoreSystem>();
        player.corruptRadius = 0.3f;
        player.corruptDistance = 3f;
        player._transformToHuman = new AudioClip { name = "transformToHuman" };
        player._transformToMonster = new AudioClip { name = "transformToMonster" };
        player._contaminate = new AudioClip { name = "contaminate" };

        var camera = Add<MainCameraController>("Main Camera", 0, 0);
        camera.transform.position = new Vector3(0, 0, -10);
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<Camera>();
        camera.targetTransform = player.transform;

        // The guard looks down at the street; the wall can stand between it and the player.
        var guard = Add<EnemySight>("Guard", 7, 5, 0.5f);
        // Euler z 180 turns transform.up from (0, 1) to (0, -1), toward y = 0.
        guard.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        // The trigger reaches another collider while the centres are closer than 7 plus that
        // collider's radius: 7.5 for the player, whose start at (0, 0) is √74 ≈ 8.6 from the
        // guard, so outside.
        var sight = guard.gameObject.AddComponent<CircleCollider2D>();
        sight.radius = 7f;
        sight.isTrigger = true;
        // The wall's centre is about 3.35 from the guard's, under 7 + 0.6, so the sight trigger
        // overlaps it from the first frame.
        Add<CircleCollider2D>("Wall", 8.5f, 2).radius = 0.6f;

        var person = Add<Wanderer>("Person", 0, 2, 0.5f);
        person.gameObject.AddComponent<Animator>();
        person.gameObject.AddComponent<Corruption>();
        person.minStateTime = 1f;
        person.maxStateTime = 3f;
        person.stateChangeChance = 0.05f;
        person.turnDistance = 0.5f;
        person.turnWidth = 0.3f;
        person.minWalkStraightTime = 1f;
        person.maxWalkStraightTime = 2f;
        person.turnChance = 0.05f;

        var city = Add<RandomStart>("City", 0, 0);
        var cityTiles = Enumerable.Range(1, 4).Select(number => new GameObject("City Tile 0" + number)).ToArray();
        // FindObjectsOfType skips inactive tiles, and the city-tile column reads 0 until a tile is
        // turned on.
        Array.ForEach(cityTiles, tile => tile.SetActive(false));
        city.cityTile01 = cityTiles[0];
        city.cityTile02 = cityTiles[1];
        city.cityTile03 = cityTiles[2];
        city.cityTile04 = cityTiles[3];

        var map = Add<MapGenerator>("Map", 0, 0);
        map.width = map.height = 4;
        // Prefabs are scene objects without a parent, so the map-tile count, which takes only
        // renderers that have one, leaves them out.
        map.tilePrefabs = new[] { "Road", "Grass" }.Select(name => {
            var prefab = new GameObject(name);
            prefab.transform.localScale = new Vector3(2, 2, 1);
            prefab.AddComponent<SpriteRenderer>();
            return prefab;
        }).ToArray();

        Add<EnvironmentalPhysicsController>("Physics", 0, 0);

        int frame = 0;
        // How many played clips were already printed; each report lists only later ones.
        int soundsShown = 0;
        string line;
        while ((line = Console.ReadLine()) != null) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames;
            var keys = new List<Key>();
            // A mouse line needs three words and invariant numbers: "mouse 400.5 300" moves the
            // mouse, while "mouse 400,5 300" falls through and is refused below, as "mouse" is no
            // key name.
            if (words.Length == 3 && words[0] == "mouse" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float mouseX) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float mouseY)) {
                // Moving the mouse takes a frame, in which the game sees it.
                Input.mousePosition = new Vector3(mouseX, mouseY, 0);
                frames = 1;
            } else if (words.Length < 2 || !int.TryParse(words[^1], out frames) || frames < 0 || !words[..^1].All(word => word == "-" || Enum.TryParse(word, true, out Key _))) {
                Console.WriteLine("cannot read \"" + line + "\": type the keys held (or -) and a number of frames, or mouse X Y");
                continue;
            } else {
                keys = words[..^1].Where(word => word != "-").Select(word => Enum.Parse<Key>(word, true)).ToList();
            }
            // Held keys are replaced each line, so a mouse line, with keys empty, releases them
            // all; a key typed twice counts once.
            InputManager.KeysHeld.Clear();
            InputManager.KeysHeld.UnionWith(keys);
            Host.Run(frames);
            frame += frames;

            var sounds = Object.FindObjectsOfType<AudioSource>().SelectMany(source => source.Played).ToList();
            var body = player.GetComponent<Rigidbody2D>();
            var personTriggers = person.GetComponent<Animator>().Triggers;
            // FindIndex gives -1 when no tile is active, so the column reads 0 rather than a tile
            // number.
            var cityTile = Array.FindIndex(cityTiles, tile => tile.activeSelf) + 1;
            var mapTiles = Object.FindObjectsOfType<SpriteRenderer>().Count(renderer => renderer.transform.parent != null);
            // Aim is the arrow's eulerAngles z, folded into 0 to 360; the person column shows only
            // its latest Animator trigger.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "frame {0} | player ({1:0.00}, {2:0.00}) speed ({3:0.00}, {4:0.00}) | {5}, energy {6} | aim {7:0} | camera ({8:0.00}, {9:0.00}) | guard sees player: {10} | person: {11}, {12} | city tile {13} on | map tiles {14} | sounds: {15}",
                frame, player.transform.position.x, player.transform.position.y, body.velocity.x, body.velocity.y,
                player.TransformedIntoHuman ? "human" : "monster", player.energyBar.valueCurrent,
                player.aimArrowObject.transform.eulerAngles.z, camera.transform.position.x, camera.transform.position.y,
                guard.IsPlayerVisible ? "yes" : "no", personTriggers.LastOrDefault() ?? "none",
                person.GetComponent<Corruption>().IsCorrupted ? "corrupted" : "not corrupted", cityTile, mapTiles,
                sounds.Count > soundsShown ? string.Join(" ", sounds.Skip(soundsShown).Select(clip => clip.name)) : "none"));
            soundsShown = sounds.Count;
        }
    }
}
