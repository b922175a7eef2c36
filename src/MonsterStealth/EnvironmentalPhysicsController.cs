/*
 * Declares a component with no fields or behaviour of its own.
 */
using UnityEngine;
using MonsterStealth.Services;

namespace MonsterStealth {
	public class EnvironmentalPhysicsController : MonoBehaviour {
	}
}
