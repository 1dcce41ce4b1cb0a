using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        // The target we are following
        [SerializeField]
        private Transform target;

        // The distance in the x-z plane to the target
        [SerializeField]
        private float distance = 10.0f;

        // the height we want the camera to be above the target
        [SerializeField]
        private float height = 5.0f;

        /// <summary>
        /// Per-second rate: 2 at 60 fps closes about 3% of the gap each frame; 0 leaves yaw or
        /// height unchanged.
        /// </summary>
        [SerializeField]
        private float rotationDamping;

        [SerializeField]
        private float heightDamping;

        // ReSharper disable once UnusedMember.Local
        private void Start() { }

        // ReSharper disable once UnusedMember.Local
        private void LateUpdate()
        {
            // Early out if we don't have a target
            if (!target)
            {
                return;
            }

            // LateUpdate runs after Update, so the target has already moved this frame. LerpAngle
            // takes the short way, 350 to 10 through 0.
            var wantedRotationAngle = target.eulerAngles.y;
            var wantedHeight = target.position.y + height;

            var currentRotationAngle = transform.eulerAngles.y;
            var currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle =
                Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

            // Damp the height
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            // Convert the angle into a rotation
            var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            transform.position = target.position;
            // Only yaw and height lag; the x-z position always sits distance behind the target
            // along the damped heading.
            transform.position -= currentRotation * Vector3.forward * distance;

            // Set the height of the camera
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            // Always look at the target
            transform.LookAt(target);
        }
    }
}
