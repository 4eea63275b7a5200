/*
 * Holds the three corner points of one triangle as a value type.
 */
using Microsoft.Xna.Framework;

namespace Symbiosis.Physics
{
    public struct PhysicsTriangle
    {
        public Vector3 v0;
        public Vector3 v1;
        public Vector3 v2;
    }
}
