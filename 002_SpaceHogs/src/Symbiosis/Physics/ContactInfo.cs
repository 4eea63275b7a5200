using System.Runtime;
using Microsoft.Xna.Framework;

namespace Symbiosis.Physics
{
    /// <summary>
    /// This simple triangle structure simply defines a triangle as the specified
    /// points of the triangle.
    /// </summary>
    public struct PhysicsTriangle
    {
        public Vector3 v0;
        public Vector3 v1;
        public Vector3 v2;
    }

    /// <summary>
    /// An enum that defines the check conditions for registering a collision event with
    /// actors in the physical scene.
    /// </summary>
    public enum ActorCollisionEventType
    {
        /// <summary>
        /// Begin fires when two actors start touching, End when they separate.
        /// </summary>
        Begin   = 0, // Collision operation has begun.
        End     = 1, // Collision operation has ended.
    };
}
