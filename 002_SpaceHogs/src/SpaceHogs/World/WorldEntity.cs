/*
 * Abstract base for objects in the game world. Each entity holds its GameWorld and a physics actor
 * and is driven through the abstract Update and Render methods. An entity can also place a chase
 * camera behind its actor and start an explosion sized by its collision radius.
 */
using System;
using Symbiosis.Physics;
using Microsoft.Xna.Framework;

namespace SpaceHogs.World
{
	public abstract class WorldEntity: IDisposable
	{

		public PhysicsActor actor;
		public bool visible;

		public int missiledamage;

		public int monsterowndamage;

		public int posmos;

		public int superhoming;

		public int monstersuperhoming;

		public int laserdamage;

		public int tbeamhitmonstermissile;

        protected float explosionKeepAliveTimer;

		public abstract void Update(float delta);
		public abstract void Render(ref Matrix viewProj);

		protected WorldEntity(GameWorld parent)
		{
			world = parent;
		}

		public virtual void Release()
		{
			Dispose();
		}

		public void ChaseCam(out Matrix viewMatrix)
		{
			Vector3 desiredCameraPos = actor.objPosition;
			// Subtracting (0, -3, 14) puts the camera 3 units above and 14 units behind the actor.
			// An actor at (0, 0, 100) gives a camera at (0, 3, 86) looking along +Z.
			desiredCameraPos -= new Vector3(0.0f, -3.0f, 14.0f);
			viewMatrix = Matrix.CreateLookAt(desiredCameraPos, desiredCameraPos + Vector3.UnitZ, Vector3.Up);
			world.cameraPos = desiredCameraPos;
			world.cameraDir = Vector3.UnitZ;
		}

        public virtual void Explode()
        {
			exploding = true;
			explosionSystem = new Explosion(world);
            // The explosion scales with the collision radius: radius 5 gives a velocity scale of
            // 20 and a size scale of 0.5.
            explosionSystem.ParticleVelocityScale = actor.objCollisionSphereRadius * 4.0f;
            explosionSystem.ParticleSizeScale = actor.objCollisionSphereRadius / 10.0f;
            explosionSystem.Spawn(actor.objPosition, actor.objVelocity);
            explosionKeepAliveTimer = 0.0f;
		}

		/// <summary>
		/// Only removes the entity from the world; the actor stays in the physics scene.
		/// </summary>
		public void Dispose()
		{
			world.RemoveEntity(this);
		}

		protected GameWorld world;
		protected bool exploding;
        protected Explosion explosionSystem;

	}

}
