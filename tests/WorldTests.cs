/*
 * Scene tests for the world behaviours: random city start, map generation, guard sight, camera
 * follow, wandering people and editor gizmos. Each test builds objects with the `SceneTest`
 * helpers or the local builders here, steps the scene with `Host.Run`, and then checks positions,
 * animator triggers, listener messages or drawn gizmo lines.
 */
using System.Linq;
using MonsterStealth;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest {
    [Fact]
    public void CityStartSwitchesOnExactlyOneTile() {
        // All four tiles start inactive, so exactly one active tile means the start switched on
        // one.
        var start = new GameObject("City").AddComponent<RandomStart>();
        var tiles = Enumerable.Range(0, 4).Select(number => new GameObject("Tile " + number)).ToArray();
        foreach (var tile in tiles) {
            tile.SetActive(false);
        }
        start.cityTile01 = tiles[0];
        start.cityTile02 = tiles[1];
        start.cityTile03 = tiles[2];
        start.cityTile04 = tiles[3];
        Host.Run(1);
        Assert.Single(tiles, tile => tile.activeSelf);
    }

    [Fact]
    public void MapBuildsCentredTilesTurnedEachWayAndTintedOnTheirOwnMaterials() {
        // With a 10 by 10 grid and tiles of scale 2, the map is 20 units wide; centred on the
        // origin, the outer tile centres sit at -9 and +9.
        var map = new GameObject("Map").AddComponent<MapGenerator>();
        map.width = map.height = 10;
        map.tilePrefabs = new[] { "Road", "Grass" }.Select(name => {
            var prefab = new GameObject(name);
            prefab.transform.localScale = new Vector3(2, 2, 1);
            prefab.AddComponent<SpriteRenderer>();
            return prefab;
        }).ToArray();
        Host.Run(1);

        // Only tiles parented under the bucket count, which leaves out the two prefabs.
        var tiles = Object.FindObjectsOfType<SpriteRenderer>().Where(tile => tile.transform.parent?.gameObject.name == "Tile Bucket").ToList();
        Assert.Equal(100, tiles.Count);
        Assert.Equal(new[] { "Grass", "Road" }, tiles.Select(tile => tile.gameObject.name).Distinct().OrderBy(name => name));
        Assert.Equal(-9f, tiles.Min(tile => tile.transform.position.x));
        Assert.Equal(9f, tiles.Max(tile => tile.transform.position.y));
        Assert.Equal(new[] { 0f, 90f, 180f, 270f }, tiles.Select(tile => tile.transform.eulerAngles.z).Distinct().OrderBy(angle => angle));
        // One hundred distinct materials means no two tiles share a material.
        Assert.Equal(100, tiles.Select(tile => tile.material).Distinct().Count());
        Assert.All(tiles, tile => Assert.InRange(tile.material.color.g, 0.25f, 0.75f));
    }

    /// <summary>
    /// The 0.3 collider is the body; the radius-5 trigger is the sight circle.
    /// </summary>
    static EnemySight Guard() {
        var guard = Body("Guard", 0, 0, 0.3f).AddComponent<EnemySight>();
        var sight = guard.gameObject.AddComponent<CircleCollider2D>();
        sight.radius = 5f;
        sight.isTrigger = true;
        return guard;
    }

    /// <summary>
    /// At (0, 3) the player is straight up from the guard and within the 5-unit circle.
    /// </summary>
    static GameObject SightPlayer() {
        var player = Body("Player", 0, 3, 0.3f);
        player.tag = "Player";
        return player;
    }

    [Fact]
    public void GuardSeesThePlayerInItsConeAndBroadcastsEachStep() {
        var guard = Guard();
        SightPlayer();
        var listener = new GameObject("Listener").AddComponent<Listener>();
        // Two steps give two sighted messages, one per step.
        Host.Run(2);
        Assert.True(guard.IsPlayerVisible);
        Assert.Equal(new[] { "OnPlayerSighted", "OnPlayerSighted" }, listener.Heard);
    }

    [Fact]
    public void AWallBetweenBlocksTheGuardsSight() {
        var guard = Guard();
        SightPlayer();
        // Halfway between the guard at the origin and the player at (0, 3).
        Body("Wall", 0, 1.5f, 0.3f);
        var listener = new GameObject("Listener").AddComponent<Listener>();
        Host.Run(2);
        Assert.False(guard.IsPlayerVisible);
        Assert.Empty(listener.Heard);
    }

    [Theory]
    [InlineData(4f, 0.5f)]
    [InlineData(0f, 8f)]
    public void APlayerLeavingTheConeOrTheCircleIsLost(float x, float y) {
        var guard = Guard();
        var player = SightPlayer();
        var listener = new GameObject("Listener").AddComponent<Listener>();
        Host.Run(1);
        player.transform.position = new Vector3(x, y, 0);
        Host.Run(1);
        Assert.False(guard.IsPlayerVisible);
        Assert.Equal(new[] { "OnPlayerSighted", "OnPlayerLost" }, listener.Heard);
    }

    static MainCameraController FollowingCamera(float targetX, float targetY) {
        var camera = new GameObject("Camera").AddComponent<MainCameraController>();
        camera.transform.position = new Vector3(0, 0, -10);
        camera.targetTransform = new GameObject("Target").transform;
        camera.targetTransform.position = new Vector3(targetX, targetY, 0);
        return camera;
    }

    [Fact]
    public void CameraFollowsATargetOutsideTheDeadZoneSmoothly() {
        // After one step the camera has moved toward the target but not reached it. After 200
        // steps it is close to the target, and it has not moved on y or z.
        var camera = FollowingCamera(5, 0);
        Host.Run(1);
        Assert.InRange(camera.transform.position.x, 0.01f, 1f);
        Host.Run(200);
        Assert.InRange(camera.transform.position.x, 3f, 5f);
        Assert.Equal(0f, camera.transform.position.y);
        Assert.Equal(-10f, camera.transform.position.z);
    }

    [Fact]
    public void CameraStaysStillWhileTheTargetIsInsideTheDeadZone() {
        // (1.5, 1) lies within the 2 by 1.5 half-extents that the gizmo test draws for the dead
        // zone.
        var camera = FollowingCamera(1.5f, 1f);
        Host.Run(10);
        Assert.Equal(new Vector3(0, 0, -10), camera.transform.position);
    }

    static Animator WanderingPerson(float maxWalkStraightTime, params (float x, float y)[] walls) {
        var wanderer = Body("Person", 0, 0, 0.2f).AddComponent<Wanderer>();
        // Fixed state times of 0.1 make the idle and walk changes come on a set schedule.
        wanderer.minStateTime = wanderer.maxStateTime = 0.1f;
        wanderer.turnDistance = 0.5f;
        wanderer.turnWidth = 0.3f;
        wanderer.minWalkStraightTime = wanderer.maxWalkStraightTime = maxWalkStraightTime;
        foreach (var (x, y) in walls) {
            Body("Wall", x, y, 0.2f);
        }
        return wanderer.gameObject.AddComponent<Animator>();
    }

    [Fact]
    public void WandererIdlesAndWalksInTurns() {
        var animator = WanderingPerson(10f);
        Host.Run(30);
        Assert.Equal(new[] { "WalkUp", "Idle", "WalkUp" }, animator.Triggers.Take(3));
    }

    [Theory]
    [InlineData(false, "WalkRight")]
    [InlineData(true, "WalkDown")]
    public void WandererTurnsAwayFromABlockedSideAndBackWhenBothAreBlocked(bool rightBlocked, string turn) {
        // Walls above, left and right of the person. Taking two leaves only the right side open,
        // so the person turns right; with all three blocked, it walks down.
        var walls = new[] { (0f, 0.6f), (-0.6f, 0f), (0.6f, 0f) };
        var animator = WanderingPerson(10f, walls.Take(rightBlocked ? 3 : 2).ToArray());
        Host.Run(10);
        Assert.Equal(new[] { "WalkUp", turn }, animator.Triggers.Take(2));
    }

    [Fact]
    public void WandererWalkingStraightTooLongTurns() {
        // A walk-straight limit of 0.03 forces a turn soon after the first walk starts.
        var animator = WanderingPerson(0.03f);
        Host.Run(10);
        Assert.Contains(animator.Triggers[1], new[] { "WalkLeft", "WalkRight" });
    }

    [Fact]
    public void EditorGizmosShowTheGuardsConeEdgesAndTheCamerasDeadZone() {
        Guard();
        var camera = FollowingCamera(0, 0);
        Host.DrawGizmos(camera.gameObject);

        // The first two lines are the guard's cone edges; the last four are the dead-zone corners.
        var lines = Gizmos.Lines.Select(line => (line.to.x, line.to.y)).ToArray();
        // A 45° edge on the radius-5 sight circle ends at 5/√2 ≈ 3.536 on both axes.
        float edge = 5f / System.MathF.Sqrt(2);
        Assert.Equal(6, lines.Length);
        Assert.Equal(edge, lines[0].x, 3);
        Assert.Equal(-edge, lines[1].x, 3);
        Assert.Equal(edge, lines[1].y, 3);
        Assert.Equal(new[] { (2f, 1.5f), (2f, -1.5f), (-2f, -1.5f), (-2f, 1.5f) }, lines.Skip(2));
        Assert.All(Gizmos.Lines.Skip(2), line => Assert.Equal(Color.blue, line.color));
    }
}
