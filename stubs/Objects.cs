// Stand-in for the Unity engine's scene objects and components (UnityEngine): only what the game's
// scripts call, plus what the host reads of what the screen would show.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// False for a missing or destroyed object, as in Unity.
        /// </summary>
        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        internal virtual Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Cloning a component copies it alone, still on the same game object, unlike Unity, which
        /// clones the whole game object and returns the matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone();

        /// <summary>
        /// The objects of active game objects, and their components, of type T.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object {
            var found = new List<T>();
            // Only each object's own active flag is checked, so an object under an inactive parent
            // is still found, unlike Unity.
            foreach (var gameObject in Host.scene.Where(item => item.activeSelf)) {
                if (gameObject is T match) {
                    found.Add(match);
                }
                found.AddRange(gameObject.components.OfType<T>());
            }
            return found.ToArray();
        }
    }

    public enum SendMessageOptions { DontRequireReceiver }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject") {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.scene.Add(this);
        }

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            foreach (var script in GetComponents<MonoBehaviour>()) {
                script.Receive(methodName, value);
            }
        }

        /// <summary>
        /// The copy keeps the original's parent and leaves its children behind, unlike Unity's
        /// Instantiate, which puts the copy at the root with every child.
        /// </summary>
        internal override Object Clone() {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform = (Transform)transform.Clone();
            copy.transform.gameObject = copy;
            foreach (var component in components) {
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public string tag {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class MonoBehaviour : Component {
        /// <summary>
        /// Calls this script's method of that name, private ones too, if it has one.
        /// </summary>
        internal void Receive(string methodName, object value) {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    /// <summary>
    /// A child keeps its offset from its parent; rotation is its own.
    /// </summary>
    public class Transform : Component {
        Vector3 localPosition;
        Transform parentTransform;

        public Vector3 position {
            // A parent's rotation and scale do not move the child here, unlike Unity, where the
            // offset turns and scales with its parent.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent {
            get => parentTransform;
            set {
                var kept = position;
                parentTransform = value;
                position = kept;
            }
        }

        public Quaternion rotation { get; set; }
        public Vector3 eulerAngles => new Vector3(0, 0, (rotation.angle % 360f + 360f) % 360f);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// Only zAngle is used; unlike Unity's Rotate, xAngle and yAngle are ignored.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = new Quaternion { angle = rotation.angle + zAngle };
    }

    public class Animator : Component {
        public Dictionary<string, float> Floats { get; } = new Dictionary<string, float>();
        public List<string> Triggers { get; } = new List<string>();

        public void SetFloat(string name, float value) => Floats[name] = value;
        public void SetTrigger(string name) => Triggers.Add(name);
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        public List<AudioClip> Played { get; } = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => Played.Add(clip);
    }

    public class Material : Object {
        internal SpriteRenderer owner;

        public Color color { get; set; }
    }

    public class SpriteRenderer : Component {
        Material ownMaterial;

        /// <summary>
        /// Each renderer gets its own copy the first time it reads its material, clones included.
        /// </summary>
        public Material material {
            get {
                if (ownMaterial?.owner != this) {
                    ownMaterial = new Material { owner = this, color = ownMaterial?.color ?? default };
                }
                return ownMaterial;
            }
        }
    }

    public static class Input {
        public static Vector3 mousePosition { get; set; }
    }

    /// <summary>
    /// An orthographic camera 800 by 600 pixels showing 10 world units high, centred on its position.
    /// </summary>
    public class Camera : Component {
        const float PixelsPerUnit = 60f;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera");

        public Vector3 WorldToScreenPoint(Vector3 position) {
            var offset = position - transform.position;
            return new Vector3(offset.x * PixelsPerUnit + 400f, offset.y * PixelsPerUnit + 300f, offset.z);
        }
    }

    public static class Gizmos {
        public static Color color { get; set; }
        public static List<(Vector3 from, Vector3 to, Color color)> Lines { get; } = new List<(Vector3, Vector3, Color)>();

        public static void DrawRay(Vector3 from, Vector3 direction) => DrawLine(from, from + direction);
        public static void DrawLine(Vector3 from, Vector3 to) => Lines.Add((from, to, color));
    }
}
