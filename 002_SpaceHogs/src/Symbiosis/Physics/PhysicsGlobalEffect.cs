using System.Runtime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Symbiosis.Physics
{
    /// <summary>
    /// A force emitter at a position with distance falloff. It belongs to the scene that created
    /// it.
    /// </summary>
    public sealed class PhysicsGlobalEffect
    {
        // Physics scene that created this effect.
        private PhysicsScene                  scene;

        // Properties of this effect.
        private Vector3                       effectForce = Vector3.Zero;
        private Vector3                       effectPosition = Vector3.Zero;
        private DistanceAttenuation           effectAttenuation;

        public PhysicsGlobalEffect(PhysicsScene owner)
        {
            this.scene = owner;
        }

        /// <summary>
        /// Release this global effect object.
        /// </summary>
        public void Release()
        {
            this.Dispose();
        }

        /// <summary>
        /// Unregisters from the owning scene. Release and Dispose do the same thing.
        /// </summary>
        public void Dispose()
        {
            // Remove from engine object list, so that it gets released.
            scene.RemoveGlobalEffect(this);
        }

        public Vector3 Force
        {
            get { return effectForce; }
            set { this.effectForce = value; }
        }

        public Vector3 Position
        {
            get { return effectPosition; }
            set { this.effectPosition = value; }
        }

        /// <summary>
        /// Selects how the force weakens with distance from Position.
        /// </summary>
        public DistanceAttenuation Attenuation
        {
            get { return effectAttenuation; }
            set { this.effectAttenuation = value; }
        }
    }
}
