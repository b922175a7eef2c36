/*
 * Drives a player through the stub engine: each test builds the scene with the base class's
 * helpers, sets held keys, the mouse or a gamepad, runs frames with Host.Run and checks the body's
 * speed, the aim arrow's angle, the energy bar, transformation, sounds and corruption. Assertions
 * read the stub's records, such as Animator floats and triggers and the clips played, rather than
 * anything drawn.
 */
using System.Linq;
using InControl;
using MonsterStealth;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest {
    /// <summary>
    /// Reads the arrow's angle as eulerAngles gives it, folded into 0 to 360.
    /// </summary>
    static float ArrowAngle(PlayerController player) => player.aimArrowObject.transform.eulerAngles.z;

    [Fact]
    public void MoveKeyPushesTheBodyUpToTheCapAndNoInputHalvesItsSpeed() {
        var player = Player();
        var body = player.GetComponent<Rigidbody2D>();
        Hold(Key.D);
        Host.Run(30);
        Assert.Equal(player.maxWalkSpeed, body.velocity.x);
        Assert.True(player.transform.position.x > 2f);
        Assert.Equal(1f, player.GetComponent<Animator>().Floats["xVelocity"]);

        Hold();
        Host.Run(1);
        // The first frame after release is the baseline, so only the halving from one frame to the
        // next is checked.
        float slowed = body.velocity.x;
        Host.Run(1);
        Assert.Equal(slowed / 2, body.velocity.x, 4);
    }

    [Fact]
    public void WithoutAGamepadTheArrowPointsAtTheMouse() {
        var player = Player();
        // (400, 500) lies 200 pixels above the screen centre (400, 300) and is expected as 0
        // degrees; (700, 300), 300 pixels to its right, as 270.
        Input.mousePosition = new Vector3(400, 500, 0);
        Host.Run(1);
        Assert.Equal(0f, ArrowAngle(player), 3);
        Input.mousePosition = new Vector3(700, 300, 0);
        Host.Run(1);
        Assert.Equal(270f, ArrowAngle(player), 3);
    }

    [Fact]
    public void WithAGamepadTheRightStickTurnsTheArrowAndReleasingItKeepsTheDirection() {
        var gamepad = new InputDevice();
        InputManager.Devices.Add(gamepad);
        var player = Player();
        Input.mousePosition = new Vector3(700, 300, 0);
        // Stick up is expected to win over the mouse, which alone gave 270 in the test above.
        gamepad.Controls[InputControlType.RightStickUp] = 1f;
        Host.Run(2);
        Assert.Equal(0f, ArrowAngle(player), 3);
        gamepad.Controls[InputControlType.RightStickUp] = 0f;
        Host.Run(1);
        Assert.Equal(0f, ArrowAngle(player), 3);
    }

    [Fact]
    public void HoldingTransformKeepsTheMonsterHumanWhileEnergyDrainsAndReleaseTurnsItBack() {
        var player = Player();
        Hold(Key.J);
        Host.Run(11);
        Assert.True(player.TransformedIntoHuman);
        Assert.Equal(91, player.energyBar.valueCurrent);

        Hold();
        Host.Run(1);
        Assert.False(player.TransformedIntoHuman);
        Assert.Equal(new[] { "Transform", "Transform" }, player.GetComponent<Animator>().Triggers);
        Assert.Equal(new[] { "human", "monster" }, Sounds());
        // Twenty frames as a monster are expected to win back the 9 points lost.
        Host.Run(20);
        Assert.Equal(100, player.energyBar.valueCurrent);
    }

    [Fact]
    public void TransformIsRefusedAtMinimumEnergy() {
        var player = Player(energy: 0, maxEnergy: 0);
        Hold(Key.J);
        Host.Run(3);
        Assert.False(player.TransformedIntoHuman);
        Assert.Empty(Sounds());
    }

    [Fact]
    public void EmptyEnergyTurnsTheMonsterBackOnTheNextStep() {
        var player = Player(energy: 3);
        Hold(Key.J);
        Host.Run(2);
        Assert.True(player.TransformedIntoHuman);
        // Steps one frame at a time, at most 10, until the bar reads 0; the player is still human
        // on that frame and changes back only on the next.
        for (int step = 0; step < 10 && player.energyBar.valueCurrent > 0; step++) {
            Host.Run(1);
        }
        Assert.True(player.TransformedIntoHuman);
        Host.Run(1);
        Assert.False(player.TransformedIntoHuman);
        Assert.Equal(0, player.energyBar.valueCurrent);
    }

    [Fact]
    public void EnergyRefillsWhileAMonsterAndIsClampedBackAboveTheMaximum() {
        var player = Player(energy: 150);
        // 150 is above the maximum of 100, and one frame clamps it; from 50, one frame refills 1.
        Host.Run(1);
        Assert.Equal(100, player.energyBar.valueCurrent);
        player.energyBar.valueCurrent = 50;
        Host.Run(1);
        Assert.Equal(51, player.energyBar.valueCurrent);
    }

    [Fact]
    public void CorruptCorruptsThePersonInTheAimAndPlaysTheSound() {
        Player();
        // The person at (0, 2) sits where the mouse at (400, 500) is expected to aim; the first
        // frame only aims, and K is held on the second.
        var person = Body("Person", 0, 2, 0.5f).AddComponent<Corruption>();
        var listener = new GameObject("Listener").AddComponent<Listener>();
        Input.mousePosition = new Vector3(400, 500, 0);
        Host.Run(1);
        Hold(Key.K);
        Host.Run(1);
        Assert.True(person.IsCorrupted);
        Assert.Equal(new[] { "contaminate" }, Sounds());
        Assert.Equal(new[] { "OnCorrupted Person" }, listener.Heard);
    }

    [Fact]
    public void CorruptHittingSomethingWithoutCorruptionFirstChangesNothing() {
        Player();
        // The crate at y = 1.5 lies on the same line before the person at 2.5, so it is expected
        // to stop the shot before the person is reached.
        Body("Crate", 0, 1.5f, 0.3f);
        var person = Body("Person", 0, 2.5f, 0.3f).AddComponent<Corruption>();
        Input.mousePosition = new Vector3(400, 500, 0);
        Host.Run(1);
        Hold(Key.K);
        Host.Run(1);
        Assert.False(person.IsCorrupted);
        Assert.Empty(Sounds());
    }
}
