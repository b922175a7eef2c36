/*
 * Reads player input through an InControl action set and drives a 2D monster character. It handles
 * movement by forces, an aim arrow, a hold-to-transform human form and a corruption attack. Start
 * builds the action set, binds keys and gamepad controls, and caches the Animator and Rigidbody2D,
 * so it must run before Update. Update then handles transform, corrupt, aim and move in that order
 * each frame, while FixedUpdate drains or refills the shared energy bar.
 */
using MonsterStealth.Services;
using UnityEngine;
using InControl;

namespace MonsterStealth {
    /// <summary>
    /// Groups the named actions; the four direction pairs are also combined into the Move and Aim
    /// two-axis values.
    /// </summary>
    public class PlayerCharacterActions : PlayerActionSet {
        public PlayerAction Left;
        public PlayerAction Right;
        public PlayerAction Up;
        public PlayerAction Down;
        public PlayerAction AimLeft;
        public PlayerAction AimRight;
        public PlayerAction AimUp;
        public PlayerAction AimDown;
        public PlayerAction TransformAction;
        public PlayerAction CorruptAction;
        public PlayerTwoAxisAction Move;
        public PlayerTwoAxisAction Aim;

        public PlayerCharacterActions() {
            // Move
            Left = CreatePlayerAction("Move Left");
            Right = CreatePlayerAction("Move Right");
            Up = CreatePlayerAction("Move Up");
            Down = CreatePlayerAction("Move Down");
            // Aim
            AimLeft = CreatePlayerAction("Aim Left");
            AimRight = CreatePlayerAction("Aim Right");
            AimUp = CreatePlayerAction("Aim Up");
            AimDown = CreatePlayerAction("Aim Down");
            // Transform
            TransformAction = CreatePlayerAction("Transform Action");
            // Corrupt
            CorruptAction = CreatePlayerAction("Corrupt Action");

            // Argument order is negative x, positive x, negative y, positive y, so Left yields
            // negative x and Down yields negative y.
            Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
            Aim = CreateTwoAxisPlayerAction(AimLeft, AimRight, AimDown, AimUp);
        }
    }

    public class PlayerController : MonoBehaviour {
        PlayerCharacterActions characterActions;

        private Animator _animator;
        private Rigidbody2D _rigidbody;
        public float walkSpeed = 30f;
        public float maxWalkSpeed = 5f;

        public GameObject aimArrowObject;
        public EnergyBar energyBar;
        public ScoreSystem scoreSystem;

        // Corrupt Attributes
        public float corruptRadius;
        public float corruptDistance;

        private bool isGamepadConnected;

        private Vector2 _rotationVector;

        public AudioClip _transformToHuman;
        public AudioClip _transformToMonster;
        public AudioClip _contaminate;

        private bool _transformedIntoHuman;

        public bool TransformedIntoHuman {
            get { return _transformedIntoHuman; }
            set { _transformedIntoHuman = value; }
        }

        void Start () {
            characterActions = new PlayerCharacterActions ();

            // Checked only once here, so a gamepad connected later does not switch aiming away
            // from the mouse.
            if (InputManager.Devices.Count > 0) {
                isGamepadConnected = true;
            } else {
                isGamepadConnected = false;
            }

            characterActions.Left.AddDefaultBinding (Key.LeftArrow);
            characterActions.Left.AddDefaultBinding (Key.A);
            characterActions.Left.AddDefaultBinding (InputControlType.DPadLeft);
            characterActions.Left.AddDefaultBinding (InputControlType.LeftStickLeft);

            characterActions.Right.AddDefaultBinding (Key.RightArrow);
            characterActions.Right.AddDefaultBinding (Key.D);
            characterActions.Right.AddDefaultBinding (InputControlType.DPadRight);
            characterActions.Right.AddDefaultBinding (InputControlType.LeftStickRight);

            characterActions.Down.AddDefaultBinding (Key.DownArrow);
            characterActions.Down.AddDefaultBinding (Key.S);
            characterActions.Down.AddDefaultBinding (InputControlType.DPadDown);
            characterActions.Down.AddDefaultBinding (InputControlType.LeftStickDown);

            characterActions.Up.AddDefaultBinding (Key.UpArrow);
            characterActions.Up.AddDefaultBinding (Key.W);
            characterActions.Up.AddDefaultBinding (InputControlType.DPadUp);
            characterActions.Up.AddDefaultBinding (InputControlType.LeftStickUp);

            characterActions.AimLeft.AddDefaultBinding (InputControlType.RightStickLeft);
            characterActions.AimRight.AddDefaultBinding (InputControlType.RightStickRight);
            characterActions.AimDown.AddDefaultBinding (InputControlType.RightStickDown);
            characterActions.AimUp.AddDefaultBinding (InputControlType.RightStickUp);

            characterActions.TransformAction.AddDefaultBinding (Key.J);
            characterActions.TransformAction.AddDefaultBinding (InputControlType.Action1);

            characterActions.CorruptAction.AddDefaultBinding (Key.K);
            characterActions.CorruptAction.AddDefaultBinding (InputControlType.Action2);

            _animator = GetComponent<Animator> ();
            _rigidbody = GetComponent<Rigidbody2D> ();

            _rotationVector = Vector2.zero;

            // Play starts in monster form, so the energy bar refills on each physics step.
            _transformedIntoHuman = false;
        }

        void Update () {
            // Pressing enters the human form and releasing leaves it, so the form lasts only while
            // the button is held.
            if (characterActions.TransformAction.WasPressed) {
                PerformTransform ();
            } else if (characterActions.TransformAction.WasReleased) {
                CancelTransform ();
            }

            if (characterActions.CorruptAction.WasPressed) {
                PerformCorrupt ();
            }

            PerformAim (characterActions.Aim.Value);

            PerformMove (characterActions.Move.Value);
        }

        void FixedUpdate () {
            // process energy
            ProcessEnergy (1);
        }
        
        /// <summary>
        /// Input on an axis pushes with a walkSpeed force, while no input halves that velocity
        /// component every frame, which brakes quickly.
        /// </summary>
        private void PerformMove (Vector2 value) {
            Vector2 velocity = _rigidbody.velocity;
            if (Mathf.Abs (value.x) > 0) {
                _rigidbody.AddForce (new Vector2 (walkSpeed * value.x, 0));
            } else {
                velocity.x *= 0.5f;
                _rigidbody.velocity = velocity;
            }

            if (Mathf.Abs (value.y) > 0) {
                _rigidbody.AddForce (new Vector2 (0, walkSpeed * value.y));
            } else {
                velocity.y *= 0.5f;
                _rigidbody.velocity = velocity;
            }

            // Each axis is clamped separately: with maxWalkSpeed 5 an x speed of 7 becomes 5, and
            // a diagonal can reach about 7.07.
            if (Mathf.Abs (_rigidbody.velocity.x) > maxWalkSpeed) {
                velocity.x = Mathf.Sign (_rigidbody.velocity.x) * maxWalkSpeed;
                _rigidbody.velocity = velocity;
            }

            if (Mathf.Abs (_rigidbody.velocity.y) > maxWalkSpeed) {
                velocity.y = Mathf.Sign (_rigidbody.velocity.y) * maxWalkSpeed;
                _rigidbody.velocity = velocity;
            }

            // After clamping, these parameters stay within -1 to 1.
            _animator.SetFloat ("xVelocity", _rigidbody.velocity.x / maxWalkSpeed);
            _animator.SetFloat ("yVelocity", _rigidbody.velocity.y / maxWalkSpeed);
        }

        private void PerformAim (Vector2 value) {
            if (isGamepadConnected) {
                // Only non-zero stick components are stored, so releasing the stick keeps the last
                // aim direction.
                if (Mathf.Abs (value.x) > 0) {
                    _rotationVector.x = value.x;
                }
                if (Mathf.Abs (value.y) > 0) {
                    _rotationVector.y = value.y;
                }
            } else {
                // With no gamepad, the aim is the screen-space vector from the player to the mouse
                // cursor.
                _rotationVector = Input.mousePosition - Camera.main.WorldToScreenPoint(transform.position);
            }

            Vector3 euler = aimArrowObject.transform.eulerAngles;
            float targetAngle = Mathf.Atan2 (_rotationVector.y, _rotationVector.x) * Mathf.Rad2Deg;
            // Atan2 measures from +x, but the arrow points along its local up, hence minus 90:
            // aiming right (1, 0) gives 0 and z -90.
            euler.z = targetAngle - 90;

            aimArrowObject.transform.rotation = Quaternion.Euler (euler);
        }

        private void PerformTransform () {
            // Needs energy above the minimum; pressing while already human does nothing.
            if (!_transformedIntoHuman && energyBar.ValueF > energyBar.valueMin) {
                _transformedIntoHuman = true;
                // Both form changes fire this same Transform trigger on the animator.
                _animator.SetTrigger("Transform");
                if (_transformToHuman != null) {
                    AudioManager.PlaySingleSfx (_transformToHuman);
                }
            }
        }

        private void CancelTransform () {
            // Reverting is ignored if already a monster.
            if (_transformedIntoHuman) {
                _transformedIntoHuman = false;
                _animator.SetTrigger("Transform");
                if (_transformToMonster != null) {
                    AudioManager.PlaySingleSfx (_transformToMonster);
                }
            }
        }

        private void PerformCorrupt () {
            var rotation = _rotationVector.normalized;
            // Sweeps a circle of corruptRadius from the arrow along the aim direction, up to
            // corruptDistance, and acts only on the first collider hit.
            RaycastHit2D hit = Physics2D.CircleCast (aimArrowObject.transform.position, corruptRadius, rotation, corruptDistance);

            if (hit.collider) {
                var corruption = hit.collider.gameObject.GetComponent<Corruption>();

                if (corruption) {
                    // The sound plays only when a Corruption component was found and corrupted.
                    corruption.Corrupt ();

                    if (_contaminate != null) {
                        AudioManager.PlaySingleSfx (_contaminate);
                    }
                }
            }
        }

        /// <summary>
        /// While human, energy drops by energyValue per call until valueCurrent reaches valueMin,
        /// which forces the return to monster form.
        /// </summary>
        private void ProcessEnergy(int energyValue) {
            if (_transformedIntoHuman) {
                if (energyBar.valueCurrent <= energyBar.valueMin) {
                    CancelTransform ();
                } else {
                    energyBar.valueCurrent -= energyValue;
                }
            } else {             
                // While a monster, energy above valueMax is reset to it through ValueF; below
                // valueMax, energy rises by energyValue.
                if (energyBar.valueCurrent > energyBar.valueMax) {
                    energyBar.ValueF = energyBar.valueMax;
                } else if (energyBar.valueCurrent < energyBar.valueMax) {
                    energyBar.valueCurrent += energyValue;
                }
            }
        }
    }
}
