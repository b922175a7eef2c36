// Stand-in for the Unity engine's player loop (UnityEngine): what the engine and the editor would
// call. The host runs frames, draws gizmos and clears the scene.
using System.Collections.Generic;
using System.Linq;
using InControl;

namespace UnityEngine {
    public static class Host {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        /// <summary>
        /// Each frame, to the scripts of active objects: Awake and Start once each, FixedUpdate,
        /// the physics step, then Update. InControl's actions are read first.
        /// </summary>
        public static void Run(int frames) {
            for (int i = 0; i < frames; i++) {
                InputManager.Update();
                foreach (var script in Scripts().Where(awoken.Add)) {
                    script.Receive("Awake", null);
                }
                foreach (var script in Scripts().Where(started.Add)) {
                    script.Receive("Start", null);
                }
                Send("FixedUpdate");
                Physics2D.Step();
                Send("Update");
            }
        }

        /// <summary>
        /// What the editor does on a repaint: every script's OnDrawGizmos, then the selected
        /// object's OnDrawGizmosSelected.
        /// </summary>
        public static void DrawGizmos(GameObject selected) {
            Send("OnDrawGizmos");
            selected.SendMessage("OnDrawGizmosSelected", null, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Destroys every object and forgets all input, mouse, gizmo and physics state.
        /// </summary>
        public static void Clear() {
            foreach (var gameObject in scene) {
                gameObject.destroyed = true;
                gameObject.components.ForEach(component => component.destroyed = true);
            }
            scene.Clear();
            awoken.Clear();
            started.Clear();
            Physics2D.Clear();
            InputManager.Clear();
            Gizmos.Lines.Clear();
            Input.mousePosition = Vector3.zero;
        }

        static MonoBehaviour[] Scripts() => Object.FindObjectsOfType<MonoBehaviour>();

        static void Send(string methodName) {
            foreach (var script in Scripts()) {
                script.Receive(methodName, null);
            }
        }
    }
}
