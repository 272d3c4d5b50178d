// Stand-in for Fusion's NetworkRigidbody3D add-on (the networking engine): the networked side of the object's
// Rigidbody, which can be stopped and teleported.
using UnityEngine;

namespace Fusion.Addons.Physics
{
    public class NetworkRigidbody3D : NetworkBehaviour
    {
        public void ResetRigidbody()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }

        public void Teleport(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }
    }
}
