// Stand-in for the InControl input library: keys, gamepad controls and the actions the game binds
// to them. The host holds keys and moves a gamepad's controls; the engine's frame reads the actions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl {
    public enum Key { A, D, S, W, J, K, LeftArrow, RightArrow, UpArrow, DownArrow }

    public enum InputControlType {
        DPadLeft, DPadRight, DPadUp, DPadDown,
        LeftStickLeft, LeftStickRight, LeftStickUp, LeftStickDown,
        RightStickLeft, RightStickRight, RightStickUp, RightStickDown,
        Action1, Action2
    }

    /// <summary>
    /// A gamepad: each control's value, 0 at rest and up to 1.
    /// </summary>
    public class InputDevice {
        public Dictionary<InputControlType, float> Controls { get; } = new Dictionary<InputControlType, float>();
    }

    public static class InputManager {
        static readonly List<PlayerAction> actions = new List<PlayerAction>();

        public static List<InputDevice> Devices { get; } = new List<InputDevice>();
        public static HashSet<Key> KeysHeld { get; } = new HashSet<Key>();

        internal static void Add(PlayerAction action) => actions.Add(action);

        internal static void Update() => actions.ForEach(action => action.Update());

        internal static void Clear() {
            actions.Clear();
            Devices.Clear();
            KeysHeld.Clear();
        }
    }

    public class PlayerAction {
        readonly List<Key> keys = new List<Key>();
        readonly List<InputControlType> controls = new List<InputControlType>();
        bool wasDown;
        bool isDown;

        internal float Value { get; private set; }

        public bool WasPressed => isDown && !wasDown;
        public bool WasReleased => wasDown && !isDown;

        public void AddDefaultBinding(Key key) => keys.Add(key);
        public void AddDefaultBinding(InputControlType control) => controls.Add(control);

        /// <summary>
        /// The strongest of its bindings this frame: 1 for a held key, else the control's value.
        /// </summary>
        internal void Update() {
            float pushed = 0f;
            foreach (var device in InputManager.Devices) {
                foreach (var control in controls) {
                    pushed = System.Math.Max(pushed, device.Controls.GetValueOrDefault(control));
                }
            }
            Value = keys.Any(InputManager.KeysHeld.Contains) ? 1f : pushed;
            wasDown = isDown;
            isDown = Value > 0f;
        }
    }

    public class PlayerTwoAxisAction {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY) {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        public Vector2 Value => new Vector2(positiveX.Value - negativeX.Value, positiveY.Value - negativeY.Value);
    }

    public abstract class PlayerActionSet {
        /// <summary>
        /// The name is dropped here, unlike InControl, which keeps it as the action's Name.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name) {
            var action = new PlayerAction();
            InputManager.Add(action);
            return action;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY) {
            return new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
        }
    }
}
