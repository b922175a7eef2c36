/*
 * Detects a Player-tagged object inside the enemy's trigger circle and broadcasts sighting
 * messages. Start picks the first trigger CircleCollider2D, and its radius limits both the
 * line-of-sight raycast and the drawn view cone. On each physics frame that the player stays in
 * the trigger, OnTriggerStay2D tests the view angle and then line of sight. It sends
 * OnPlayerSighted while the player is seen and sends every loss through PlayerLost.
 */
using UnityEngine;
using MonsterStealth.Services;

public class EnemySight : MonoBehaviour 
{	
	public bool IsPlayerVisible { get; private set; }
	public float _fov = 90f;

    private CircleCollider2D _detectionCollider;

	/// <summary>
	/// Start has to run before OnTriggerStay2D because the raycast length reads
	/// _detectionCollider.radius; if there are several trigger circles, the first one wins.
	/// </summary>
	private void Start () {
        var colliders = GetComponents<CircleCollider2D>();

        foreach (var item in colliders) {
            if (item.isTrigger == true) {
                _detectionCollider = item;
                break;
            }
        }
	}

	void OnTriggerStay2D(Collider2D collider) {
        if (collider.tag == "Player") {
			Vector3 playerTargetDirection = collider.transform.position - transform.position;
			// Vector2.Angle is unsigned (0 to 180), so with _fov 90 a player up to 45 degrees
			// either side of transform.up passes the check below.
			float angle = Vector2.Angle (playerTargetDirection, transform.up);

			if (angle < _fov * 0.5f) {
				RaycastHit2D hit = Physics2D.Raycast (transform.position, playerTargetDirection, _detectionCollider.radius);
                if (hit.collider != null && hit.collider.tag == "Player") {
                    IsPlayerVisible = true;
                    // Sent on every stay callback while the player is in sight, not only on the
                    // first sighting.
                    MessageSystem.Broadcast("OnPlayerSighted", new MessageEventArgs(this, hit.collider.gameObject));
                } else {
                    if (IsPlayerVisible) {
                        PlayerLost();
                    }
                }
			} else if (IsPlayerVisible) {
                PlayerLost();
            }
		} 
	}

    /// <summary>
    /// Leaving the trigger broadcasts OnPlayerLost even when the player was never seen.
    /// </summary>
    void OnTriggerExit2D(Collider2D collider) {
        if (collider.tag == "Player") {
            PlayerLost();
        }
    }

    void PlayerLost() {
        IsPlayerVisible = false;
        MessageSystem.Broadcast("OnPlayerLost", null);
    }

	void OnDrawGizmos() {
		float halfFOV = _fov * 0.5f;
		// Stays 0, drawing zero-length rays, if no trigger CircleCollider2D exists.
		float range = 0f;
        var colliders = GetComponents<CircleCollider2D>();

        foreach (var item in colliders) {
            if (item.isTrigger == true) {
                range = item.radius;
                break;
            }
        }

        Quaternion leftRayRotation = Quaternion.AngleAxis (- halfFOV, Vector3.forward);
		Quaternion rightRayRotation = Quaternion.AngleAxis (halfFOV, Vector3.forward);
		Vector3 leftRayDirection = leftRayRotation * transform.up;
		Vector3 rightRayDirection = rightRayRotation * transform.up;
		Gizmos.DrawRay (transform.position, leftRayDirection * range);
		Gizmos.DrawRay (transform.position, rightRayDirection * range);
	}
}
