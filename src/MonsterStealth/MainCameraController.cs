/*
 * Moves the camera after a target with a dead zone. The target can wander inside a rectangle of
 * targetFollowOffsetWidth by targetFollowOffsetHeight, centred on the camera, without moving it.
 * Once the target crosses an edge, Update sets the goal half a rectangle toward that side.
 * SmoothDamp then eases the camera there and keeps its z.
 */
using UnityEngine;

namespace MonsterStealth {
    public class MainCameraController : MonoBehaviour {
        public Transform targetTransform;
        public float targetFollowOffsetWidth = 4f;
        public float targetFollowOffsetHeight = 3f;
        public float smoothSpeed = 0.3f;

        /// <summary>
        /// SmoothDamp's running velocity; it must persist across frames for the easing to stay
        /// continuous.
        /// </summary>
        Vector3 velocity = Vector3.zero;

        void Start() {
        }

        void Update() {
            Vector3 newPosition = transform.position;

            // The goal is the camera's edge, not the target. With width 4, camera x 0 and target x
            // 3, newPosition.x becomes 2, so each frame the goal is at most half the width away
            // from the camera.
            if (targetTransform.position.x > transform.position.x + targetFollowOffsetWidth / 2) {
                newPosition.x = transform.position.x + targetFollowOffsetWidth / 2;
            } else if (targetTransform.position.x < transform.position.x - targetFollowOffsetWidth / 2) {
                newPosition.x = transform.position.x - targetFollowOffsetWidth / 2;
            }

            if (targetTransform.position.y > transform.position.y + targetFollowOffsetHeight / 2) {
                newPosition.y = transform.position.y + targetFollowOffsetHeight / 2;
            } else if (targetTransform.position.y < transform.position.y - targetFollowOffsetHeight / 2) {
                newPosition.y = transform.position.y - targetFollowOffsetHeight / 2;
            }

            // smoothSpeed is passed as SmoothDamp's smooth time, so larger values make the camera
            // lag more rather than move faster.
            transform.position = Vector3.SmoothDamp(transform.position, newPosition, ref velocity, smoothSpeed);
        }

        void OnDrawGizmosSelected() {
            // Draws a blue rectangle showing the follow area around the camera
            Vector3 topLeftPoint = new Vector3(transform.position.x - targetFollowOffsetWidth / 2, transform.position.y + targetFollowOffsetHeight / 2, 0);
            Vector3 topRightPoint = new Vector3(transform.position.x + targetFollowOffsetWidth / 2, transform.position.y + targetFollowOffsetHeight / 2, 0);
            Vector3 bottomLeftPoint = new Vector3(transform.position.x - targetFollowOffsetWidth / 2, transform.position.y - targetFollowOffsetHeight / 2, 0);
            Vector3 bottomRightPoint = new Vector3(transform.position.x + targetFollowOffsetWidth / 2, transform.position.y - targetFollowOffsetHeight / 2, 0);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(topLeftPoint, topRightPoint);
            Gizmos.DrawLine(topRightPoint, bottomRightPoint);
            Gizmos.DrawLine(bottomRightPoint, bottomLeftPoint);
            Gizmos.DrawLine(bottomLeftPoint, topLeftPoint);
        }
    }
}
