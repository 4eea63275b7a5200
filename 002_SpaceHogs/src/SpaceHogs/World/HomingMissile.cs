using System;
using Symbiosis.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs.Game;

namespace SpaceHogs.World
{
    /// <summary>
    /// A missile parked at a slot on the player that, once fired, flies a 0.25 second launch arc
    /// and then steers straight at its target until it hits or times out.
    /// </summary>
    public class HomingMissile : WorldEntity
    {
        //How long have I been alive
        float aliveTime;
        /// <summary>
        /// Seconds after firing before the missile gives up; the timeout counts from the start of
        /// the launch phase.
        /// </summary>
        float timeToLive;
        
        //The model loaded from the content manager
        Model model;
        //Effect to draw just this model with during this pass.
        Effect effect;
        EffectParameter worldViewProjectionParam;
        EffectParameter missileColorParam;
        Vector4 missileColor;
        Vector3 unitZ = Vector3.UnitZ;

        Vector3 myPosition;

        Vector3 tempPosition;
        Quaternion launch;
        Vector3 up;
        Vector3 direction;
        Matrix orientation;
        
        //my current target
        WorldEntity myTarget;
        bool fired;//identifies that the missile was fired at a target
        bool active;
        /// <summary>
        /// Slot number passed back to the player when this missile collides.
        /// </summary>
        int myIndex;
        private Matrix orientMatrix;
        private Matrix worldViewProjMatrix;
        private Matrix transMatrix;
        private Matrix worldMatrix;

        #region IWorldEntity Members
        public HomingMissile(GameWorld parent,  Vector3 position, int index, float duration)
            : base(parent)
        {
            myIndex = index;
            timeToLive = duration;
            myPosition = position;

            // Load the model
            model = SpaceHogsGame.Instance.Content.Load<Model>("Data\\Models\\missile");

            // Get effect
            effect = SpaceHogsGame.Instance.Content.Load<Effect>("Data\\Shaders\\Objects\\Missile");
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshpart in mesh.MeshParts)
                {
                    meshpart.Effect = effect;
                }
            }

            // Get effect parameters
            worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            missileColorParam = effect.Parameters.GetParameterBySemantic("MISSILE_COLOR");

            actor = world.Physics.CreateActor(null);
            // The actor starts inactive and is switched on only after the launch arc, so the
            // missile does not collide with the ship it leaves.
            actor.objActive = false;

            actor.objMass = 5.0f;
            // Uses only the first mesh's bounding sphere, so the model must have at least one
            // mesh.
            actor.objCollisionSphereRadius = model.Meshes[0].BoundingSphere.Radius;
            actor.CollisionDelegate += HomingMissileCollisionDelegate;

            missileColor.X = 1.0f;
            missileColor.Y = 1.0f;
            missileColor.Z = 0.0f;
            missileColor.W = 1.0f;            
        }

        /// <summary>
        /// Set the target for the missile and sets it to fired.
        /// </summary>
        /// <param name="target">The current target for the missile</param>
        public void Fire(WorldEntity target)
        {
            myTarget = target;
            fired = true;
        }

        #region IWorldEntity Members
        /// <summary>
        /// Creates the collision delegates that direct the behavior when the missile
        /// colldies with something
        /// </summary>
        /// <param name="actor">The actor for the missile</param>
        /// <param name="eventType">The type of collision</param>
        void HomingMissileCollisionDelegate(PhysicsActor actor, ActorCollisionEventType eventType)
        {
            // Any collision hands the missile back to the player through its slot index.
            world.PlayerEntity.ReleaseSingleMissile(myIndex);
        }
        #endregion
        #region IWorldEntity Members

        /// <summary>
        /// Is the missile alive and active
        /// </summary>
        /// <returns>Bool Yes/no</returns>
        public bool IsActive()
        {
            return active;
        }

        /// <summary>
        /// Makes the missile inactive
        /// </summary>
        public void MakeInactive()
        {
            // Puts the actor back at the local slot offset with no speed and clears the target and
            // the timer so the next Fire starts clean.
            actor.objVelocity = Vector3.Zero;
            actor.objPosition = myPosition;
            aliveTime = 0;
            myTarget = null;
            active = false;
            fired = false;
        }

        /// <summary>
        /// Set the missile to active
        /// </summary>
        public void MakeActive()
        {
            active = true;
            fired = false;
            // This sets Active, while the rest of this class uses objActive.
            actor.Active = false;
        }

        #endregion
        //The homing part of the missilr

        /// <summary>
        /// Swarms the missile to the target
        /// </summary>
        void SwarmToTarget()
        {
            actor.objVelocity = Vector3.Zero;
            // Steers straight at the target each frame; normalising fails if both positions are
            // equal, because the vector then has zero length.
            direction = (myTarget.actor.objPosition - actor.objPosition);
            direction.Normalize();
            // Step length follows the player's speed, not the frame time: a player moving at 100
            // gives a step of 4 units per update, and a still player leaves the missile in place.
            direction *= (world.PlayerEntity.actor.objVelocity.Length() / 25.0f);

            actor.objPosition += direction;

            float distance = (myTarget.actor.objPosition - actor.objPosition).Length();
            // Counts as a hit within three times the target's collision radius, e.g. radius 10
            // means any distance under 30.
            if (myTarget.actor.objCollisionSphereRadius * 3.0f > distance)
            {
                // Bosses take damage through missiledamage; other targets explode once, and only
                // while their actor is still active.
                if (myTarget is BossMonster)
                {
                    //hit the boss
                    myTarget.missiledamage = 1;
                    
                }
                else if (myTarget.actor.objActive == true)
                {
                    myTarget.actor.objActive = false;
                    myTarget.Explode();
                }

                world.PlayerEntity.MissilesGotHome();
                // Resetting the timer to 0 sends the next Update back into the launch phase, but
                // only if MissilesGotHome has not already changed this missile's state.
                aliveTime = 0.0f;
            }
        }

        /// <summary>
        /// Launches the missile from the player
        /// </summary>
        /// <param name="aliveTime">How long a missile has been alive during the launch state</param>
        /// <param name="launchTimeMax">The max amount of time to launch the missile before starting the lock on target</param>
        public void Launch(float aliveTime, float launchTimeMax)
        {
            // Over the launch window the missile rises up to 8 units along the player's up vector
            // and pitches up to 90 degrees about X; halfway through, at 0.125 s of 0.25, the lift
            // is 8·sin(45°) ≈ 5.7 units.
            up = world.PlayerEntity.GetUpVector();

            //calc pos
            up *= 8.0f * (float)System.Math.Sin((double)aliveTime * System.Math.PI / (2.0f * launchTimeMax));
            //calc rotation
            launch = Quaternion.CreateFromAxisAngle(Vector3.UnitX, ((float)aliveTime * (float)System.Math.PI) / (2.0f * launchTimeMax));
            //combine them
            
            //open the doors and fire kitten
            Matrix.CreateFromQuaternion(ref launch, out orientation);
            Vector3.Transform(ref myPosition, ref orientation, out tempPosition);

            tempPosition += up;
            // Adds world-space Z drift, aliveTime × 50, reaching 12.5 units at the end of a 0.25 s
            // launch.
            tempPosition.Z += aliveTime * 50;
            //do transformations to actor position
            Vector3.Add(ref world.PlayerEntity.actor.objPosition, ref tempPosition, out actor.objPosition);
        }

        /// <summary>
        /// Updates the logic and behavior of the missile
        /// </summary>
        /// <param name="delta">Time since last update</param>
        public override void Update(float delta)
        {
            if (active == true)
            {
                if (fired == true)
                {
                    aliveTime += delta;
                    float launchTimeLength = 0.25f;
                    // Three phases: the launch arc below 0.25 s, a timeout after timeToLive, and
                    // homing in between.
                    if (aliveTime < launchTimeLength)
                    {
                        Launch(aliveTime, launchTimeLength);
                    }
                    else if (aliveTime > timeToLive)
                    {
                        //Inivisible homing timeout
                        world.PlayerEntity.MissilesGotHome();
                        // Resetting the timer after a timeout lets the missile run the launch path
                        // again, unless MissilesGotHome deactivates it first.
                        aliveTime = 0.0f;
                    }
                    else
                    {
                        if (actor.objActive == false)
                        {
                            actor.objActive = true;
                            // On the first homing frame the actor picks up 1.2 times the player's
                            // velocity; SwarmToTarget then sets that velocity to zero and moves
                            // the missile by position.
                            actor.objVelocity = world.PlayerEntity.actor.objVelocity * 1.2f;
                        }
                        SwarmToTarget();
                    }
                }
                else
                {
                    // Unfired missiles ride along with the player and take no part in collisions.
                    actor.objActive = false;
                    
                    //Put them at my position by first orienting them around the player's
                    //orientation and then moving them to my position
                    Matrix.CreateFromQuaternion(ref world.PlayerEntity.actor.objOrientation, out orientation);
                    Vector3.Transform(ref myPosition, ref orientation, out tempPosition);
                    Vector3.Add(ref world.PlayerEntity.actor.objPosition, ref tempPosition, out actor.objPosition);
                }
            }
        }

        /// <summary>
        /// Set up and execute rendering pass for this model
        /// </summary>
        /// <param name="viewProj">View and projection matrices combined</param>
        public override void Render(ref Matrix viewProj)
        {
            if (active == true)
            {
                if (fired == false)
                {
                    //Put them at my position
                    Matrix.CreateFromQuaternion(ref world.PlayerEntity.actor.objOrientation, out orientation);
                    Vector3.Transform(ref myPosition, ref orientation, out tempPosition);
                    Vector3.Add(ref world.PlayerEntity.actor.objPosition, ref tempPosition, out actor.objPosition);
                }
                Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientMatrix);
                Matrix.CreateTranslation(ref actor.objPosition, out transMatrix);
                Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);

                Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);

                worldViewProjectionParam.SetValue(worldViewProjMatrix);
                missileColorParam.SetValue(missileColor);

                foreach (ModelMesh mesh in model.Meshes)
                {
                        mesh.Draw();
                }
            }
        }
        #endregion
    }
}
