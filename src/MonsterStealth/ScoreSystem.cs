/*
 * An empty component with no fields or methods; an object can only hold it.
 */
using UnityEngine;

namespace MonsterStealth {
    public class ScoreSystem : MonoBehaviour {
    }
}
