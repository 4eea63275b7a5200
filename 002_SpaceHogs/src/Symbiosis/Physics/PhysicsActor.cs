/*
 * Holds the state that the physics scene reads and writes for one body: mass, moment, pose,
 * velocities, a collision sphere with an optional triangle mesh, flags, and a per-frame force and
 * torque. Forces applied between frames add up in netForce and netTorque until the scene's step
 * uses and clears them. The properties simply read and write the public fields.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Symbiosis.Physics
{
	public sealed class PhysicsActor : IDisposable
	{

		/// <summary>
		/// With a mass of zero or less, the scene does not integrate this actor's motion.
		/// </summary>
		public float objMass;
		public float objMoment = 1.0f;
		/// <summary>
		/// Defaults to false, so a new actor is left out of collisions and integration until this
		/// is set.
		/// </summary>
		public bool objActive;
		public Vector3 objPosition = Vector3.Zero;
		public Quaternion objOrientation = Quaternion.Identity;
		public Vector3 objVelocity = Vector3.Zero;
		public Vector3 objAngularVelocity = Vector3.Zero;
		public float objCollisionSphereRadius;
		public PhysicsTriMesh objCollisionMesh;
		public bool objIsDestructive;
		/// <summary>
		/// The scene never changes a surreal actor's velocity through collisions, forces or
		/// gravity, but it still moves the actor by its velocity.
		/// </summary>
		public bool objIsSurreal;

		public ActorCollisionDelegate objCollisionDelegate;

		public float objElasticity = 0.5f;

		public Vector3 netForce = Vector3.Zero;
		public Vector3 netTorque = Vector3.Zero;

		PhysicsScene scene;

		public delegate void ActorCollisionDelegate(PhysicsActor actor, ActorCollisionEventType eventType);

		/// <summary>
		/// A non-null collision model must carry a PhysicsTriMesh in its Tag, or the constructor
		/// throws. The first mesh's bounding sphere then gives the broad-phase radius. A null model
		/// leaves no mesh and a radius of 0.
		/// </summary>
		public PhysicsActor(PhysicsScene owner, Model collisionModel)
		{
			scene = owner;
			if (collisionModel!=null)			
			{
				if(collisionModel.Tag==null || !(collisionModel.Tag is PhysicsTriMesh))
					throw new System.Exception("If a collision model is assigned to an actor, it must be processed with the Symbiosis TriMesh Processor");
				objCollisionMesh = collisionModel.Tag as PhysicsTriMesh;
                objCollisionSphereRadius = collisionModel.Meshes[0].BoundingSphere.Radius;
			}
		}

		/// <summary>
		/// The point is ignored: the whole force acts through the centre of mass and produces no
		/// torque.
		/// </summary>
		public void ApplyForce(Vector3 force, Vector3 point)
		{
			ApplyForceCenterOfMass(force);
		}

		public void ApplyForceCenterOfMass(Vector3 force)
		{
			// Adds rather than replaces, so several calls within one frame sum together.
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

		/// <summary>
		/// Removes the actor from the scene's list, so later steps no longer see it.
		/// </summary>
		public void Dispose()
		{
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
		public bool Active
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
		public Vector3 FrameForce
		{
			get { return netForce; }
			set { netForce = value; }
		}

		public Vector3 FrameTorque
		{
			get { return netTorque; }
			set { netTorque = value; }
		}
	}
}
