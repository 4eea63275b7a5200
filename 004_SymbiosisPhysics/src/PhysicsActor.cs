/*
 * Holds the state of one rigid body in a PhysicsScene: mass, moment, position, orientation,
 * velocities, a collision sphere radius and an optional triangle mesh. Forces and torques applied
 * between frames add up in netForce and netTorque. The scene's worker thread reads these fields
 * directly, integrates them into velocity and position, and then zeroes them at the end of the
 * frame. Dispose and Release remove the actor from the scene that created it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Symbiosis.Physics
{
    public sealed class PhysicsActor : IDisposable
    {
        /// <summary>
        /// At zero, which is the default, the scene applies no forces, gravity or movement to this
        /// actor.
        /// </summary>
        public float objMass;
        /// <summary>
        /// The scene divides frame torque by this value, so it must stay nonzero; it defaults to 1.
        /// </summary>
        public float objMoment;
        public Vector3 objPosition;
        public Quaternion objOrientation;
        public Vector3 objVelocity;
        public Vector3 objAngularVelocity;
        /// <summary>
        /// Starts false, so a new actor takes no part in collisions or integration until it is
        /// activated.
        /// </summary>
        public Boolean objActive;

        /// <summary>
        /// This is the broad-phase radius: a pair goes on to narrow testing only when the distance
        /// between centres is at most the sum of both radii.
        /// </summary>
        public float objCollisionSphereRadius;
        
        public PhysicsTriMesh objCollisionMesh;

        public Boolean objIsDestructive;
        /// <summary>
        /// Surreal actors get no collision push, force or gravity, yet they still move with their
        /// current velocity.
        /// </summary>
        public Boolean objIsSurreal;

        /// <summary>
        /// Scales the push this actor receives from mesh-against-mesh contacts.
        /// </summary>
        public float objElasticity;

        public delegate void ActorCollisionDelegate(PhysicsActor actor, ActorCollisionEventType eventType);
        /// <summary>
        /// Called on the physics thread, not the caller's thread.
        /// </summary>
        public ActorCollisionDelegate objCollisionDelegate;

        public Vector3 netForce;
        public Vector3 netTorque;

        private PhysicsScene scene;

        public PhysicsActor(PhysicsScene owner, Model collisionModel)
        {
            objMass = 0;
            objMoment = 1;
            objPosition = Vector3.Zero;
            objOrientation = Quaternion.Identity;
            objVelocity = Vector3.Zero;
            objAngularVelocity = Vector3.Zero;
            objActive = false;

            objCollisionSphereRadius = 0;

            objCollisionMesh = null;

            objIsDestructive = false;
            objIsSurreal = false;

            objElasticity = 0.5f;

            netForce = Vector3.Zero;
            netTorque = Vector3.Zero;

            scene = owner;
            if (collisionModel != null)
            {
                // Only a Tag that is already a PhysicsTriMesh is accepted; a null or other Tag
                // throws.
                if(collisionModel.Tag==null || !(collisionModel.Tag is PhysicsTriMesh))
                    throw new System.Exception("If a collision model is assigned to an actor, it must be processed with the Symbiosis TriMesh Processor");
                
                objCollisionMesh = (PhysicsTriMesh)collisionModel.Tag;

                // Only the first mesh's bounding sphere sets the radius.
                objCollisionSphereRadius = collisionModel.Meshes[0].BoundingSphere.Radius;
            }
        }

        public void ApplyForce(Vector3 force, Vector3 point)
        {
            ApplyForceCenterOfMass(force);
        }

        public void ApplyForceCenterOfMass(Vector3 force)
        {
            // Adds up until the scene integrates it for the frame and then zeroes it.
            FrameForce += force;
        }

        public void ApplyTorque(Vector3 torque)
        {
            FrameTorque += torque;
        }

        public void Release()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Removes the actor from the scene's list, which must not change while a frame is
            // running. Repeating the call does nothing, because List.Remove ignores items that are
            // not present.
            scene.RemoveActor(this);
        }

        public float Mass
        {
            get { return objMass; }
            set { objMass = value; }
        }

        public float Moment
        {
            get { return objMoment; }
            set { objMoment = value; }
        }

        public Vector3 Position
        {
            get { return objPosition; }
            set { objPosition = value; }
        }

        public Quaternion Orientation
        {
            get { return objOrientation; }
            set { objOrientation = value; }
        }

        public Vector3 Velocity
        {
            get { return objVelocity; }
            set { objVelocity = value; }
        }

        public Vector3 AngularVelocity
        {
            get { return objAngularVelocity; }
            set { objAngularVelocity = value; }
        }

        public Boolean Active
        {
            get { return objActive; }
            set { objActive = value; }
        }

        public ActorCollisionDelegate CollisionDelegate
        {
            get { return objCollisionDelegate; }
            set { objCollisionDelegate = value; }
        }

        public float CollisionSphereRadius
        {
            get { return objCollisionSphereRadius; }
            set { objCollisionSphereRadius = value; }
        }

        /// <summary>
        /// The total force applied to the actor in the current timeframe that has yet to be processed.
        /// </summary>
        public Vector3 FrameForce
        {
            get { return netForce; }
            set { netForce = value; }
        }

        /// <summary>
        /// The total torque applied to the actor in the current timeframe that has yet to be processed.
        /// </summary>
        public Vector3 FrameTorque
        {
            get { return netTorque; }
            set { netTorque = value; }
        }
    }
}
