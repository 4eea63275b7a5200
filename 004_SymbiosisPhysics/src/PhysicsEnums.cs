/*
 * Selects how a global effect's force fades with distance, and tags collision callbacks.
 */
using Microsoft.Xna.Framework;

namespace Symbiosis.Physics
{
    public enum DistanceAttenuation { GlobalForce, NoAttenuation, InverseDistance, InverseSquareDistance, InverseSquareRootDistance }
    public enum ActorCollisionEventType { Begin, End }
}
