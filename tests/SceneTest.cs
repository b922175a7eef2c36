/*
 * Shared base for the xUnit scene tests: its constructor clears `Host` before each test, and its
 * static helpers build the objects that tests place into the fresh scene. `Body` is the building
 * block: `Player` and the tests in `WorldTests` build their guards, walls and people on it.
 * Assembly-wide parallelization is disabled because tests share static state such as `Host`,
 * `InputManager.KeysHeld` and `Gizmos.Lines`.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using MonsterStealth;
using MonsterStealth.Services;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds its small scene on a cleared one, as the engine would load it.
/// </summary>
public abstract class SceneTest {
    /// <summary>
    /// xUnit creates a new instance for every test, so this clear runs before each test.
    /// </summary>
    protected SceneTest() {
        Host.Clear();
    }

    /// <summary>
    /// Places a circle collider of the given radius at (x, y, 0).
    /// </summary>
    protected static GameObject Body(string name, float x, float y, float radius) {
        var body = new GameObject(name);
        body.transform.position = new Vector3(x, y, 0);
        body.AddComponent<CircleCollider2D>().radius = radius;
        return body;
    }

    /// <summary>
    /// Gives the player an energy bar, an aim arrow child, named sound clips and a camera tagged
    /// MainCamera.
    /// </summary>
    protected static PlayerController Player(int energy = 100, int maxEnergy = 100) {
        var player = Body("Player", 0, 0, 0.5f).AddComponent<PlayerController>();
        player.tag = "Player";
        player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<Animator>();
        player.aimArrowObject = new GameObject("Aim Arrow");
        player.aimArrowObject.transform.parent = player.transform;
        player.energyBar = player.gameObject.AddComponent<EnergyBar>();
        player.energyBar.valueCurrent = energy;
        player.energyBar.valueMax = maxEnergy;
        player.corruptRadius = 0.3f;
        player.corruptDistance = 3f;
        player._transformToHuman = new AudioClip { name = "human" };
        player._transformToMonster = new AudioClip { name = "monster" };
        player._contaminate = new AudioClip { name = "contaminate" };
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        return player;
    }

    /// <summary>
    /// Replaces the whole held set, so keys from an earlier call don't stay held.
    /// </summary>
    protected static void Hold(params Key[] keys) {
        InputManager.KeysHeld.Clear();
        InputManager.KeysHeld.UnionWith(keys);
    }

    /// <summary>
    /// Lists the names of all clips played, grouped by audio source and in play order within each
    /// source.
    /// </summary>
    protected static IEnumerable<string> Sounds() => Object.FindObjectsOfType<AudioSource>().SelectMany(source => source.Played).Select(clip => clip.name);

    /// <summary>
    /// Records the messages it receives; `OnCorrupted` also records the name of the object in the
    /// message.
    /// </summary>
    protected class Listener : MonoBehaviour {
        public List<string> Heard { get; } = new List<string>();

        void OnPlayerSighted(MessageEventArgs args) => Heard.Add("OnPlayerSighted");
        void OnPlayerLost(MessageEventArgs args) => Heard.Add("OnPlayerLost");
        void OnCorrupted(MessageEventArgs args) => Heard.Add("OnCorrupted " + args.GameObject.name);
    }
}
