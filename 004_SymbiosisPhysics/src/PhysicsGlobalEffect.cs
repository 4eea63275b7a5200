using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Symbiosis.Physics
{
    /// <summary>
    /// A global force.
    /// </summary>
    public sealed class PhysicsGlobalEffect
    {
        // Private member variables
        private Vector3 effectForce = Vector3.Zero;                                 // Global external force to apply
        /// <summary>
        /// Starts at the origin.
        /// </summary>
        private Vector3 effectPosition = Vector3.Zero;                              // Position of the effect
        /// <summary>
        /// Defaults to GlobalForce, so a new effect counts as scene-wide until another attenuation
        /// is set.
        /// </summary>
        private DistanceAttenuation effectAttenuation = DistanceAttenuation.GlobalForce;
        private PhysicsScene scene = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public PhysicsGlobalEffect(PhysicsScene owner)
        {
            scene = owner;
        }

        /// <summary>
        /// Remove this effect from the scene
        /// </summary>
        public void Release()
        {
            // Same as Dispose; both only ask the scene to drop this effect and clear none of its
            // fields.
            Dispose();
        }
        #region IDisposable Members

        /// <summary>
        /// Always leaves this effect's own scene, never another. The class does not implement
        /// IDisposable, so a using block cannot call this. A null owner passed to the constructor
        /// throws here, not at construction.
        /// </summary>
        public void Dispose()
        {
            scene.RemoveGlobalEffect(this);
        }

        #endregion

        /// <summary>
        /// Strength of this effect
        /// </summary>
        public Vector3 Force
        {
            get { return effectForce; }
            set { effectForce = value; }
        }

        /// <summary>
        /// The effect position
        /// </summary>
        public Vector3 Position
        {
            get { return effectPosition; }
            set { effectPosition = value; }
        }

        public DistanceAttenuation Attenuation
        {
            get { return effectAttenuation; }
            set { effectAttenuation = value; }
        }
    }
}
