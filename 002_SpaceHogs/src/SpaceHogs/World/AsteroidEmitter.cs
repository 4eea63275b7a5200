using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using SpaceHogs.Renderer;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceHogs.World
{
    /// <summary>
    /// Interface for emitting asteroids to the world.
    /// A mainly passive object, updated during the world update,
    /// which monitors the Player status (distance from emitter, current
    /// physics, etc) and emits asteroids as needed.  This relies on not only
    /// its own power-of-two settings, but a combination based off the player
    /// obviously, and possibly other factors.
    /// </summary>
    public class AsteroidEmitter
    {
        #region Private Data
        private float spawnUpdateTime;
        private int targetNumAsteroids;
        private float maxDistance;
        private float velocityScale;
        private bool psychoLevel;

        private List<Asteroid> activeAsteroids;
        private List<Asteroid> recycledAsteroids;
        private List<Asteroid> transitionAsteroids;
        private GameWorld world;
        private Player player;
        private Random random;
        #endregion Private Data

        #region Init/Load/Content
        /// <summary>
        /// Initialize Asteroid Emitter, set intial positions for asteroids
        /// around the player, bias towards the direction of the player's
        /// velocity (which should be ~0 at the start of a level).
        /// </summary>
        /// <param name="parent">GameWorld instance where this operates.</param>
        /// <param name="player">Player walking around the world emitter.</param>
        public AsteroidEmitter(GameWorld parent, Player player)
        {
            this.psychoLevel = false;

            this.world = parent;
            this.player = player;

            activeAsteroids = new List<Asteroid>();
            recycledAsteroids = new List<Asteroid>();
            transitionAsteroids = new List<Asteroid>();
            spawnUpdateTime = 0;

            targetNumAsteroids = 55;
            maxDistance = 10000f;
            velocityScale = 150f;

            random = new Random();

            // Runs targetNumAsteroids times, so the level starts full and the first Update has
            // nothing to top up.
            for (int i = 0; i < targetNumAsteroids; i++)
            {
                Asteroid spawn = new Asteroid(world);

                spawn.actor.objPosition.Z = (float)random.NextDouble() * maxDistance * 0.9f;
                spawn.actor.objPosition.X = ((float)random.NextDouble() - 0.5f) * 4000.0f;
                spawn.actor.objPosition.Y = ((float)random.NextDouble() - 0.5f) * 4000.0f;
                spawn.actor.objPosition.Z += player.actor.objPosition.Z;
                // Velocity is sideways only: random X and Y, normalized to length 1, then scaled,
                // so every asteroid drifts at exactly velocityScale units per second with no
                // motion along Z.
                spawn.actor.objVelocity.X = ((float)random.NextDouble() - 0.5f);
                spawn.actor.objVelocity.Y = ((float)random.NextDouble() - 0.5f);
                spawn.actor.objVelocity.Z = 0;
                spawn.actor.objVelocity.Normalize();
                spawn.actor.objVelocity *= velocityScale;

                spawn.actor.objActive = true;

                spawn.LoadModel();
                activeAsteroids.Add(spawn);
                world.InsertEntity(spawn);
            }

            recycledAsteroids.Clear();
            transitionAsteroids.Clear();

            // The initial wave is placed 0 to 90% of maxDistance ahead of the player, spread over
            // a 4000 by 4000 square in X and Y, so the first frames are not empty.
            Update(1);
        }
        #endregion Init/Load/Content

        #region Update/Render
        /// <summary>
        /// Updates this instance, using the frame delta to determine
        /// if asteroids need to be spawned...  
        /// Asteroids are not actually spawned until the spawning interval
        /// passes...  which balances out the hit in adding them to the world
        /// and providing the minimum satisfactory number of asteroids.
        /// </summary>
        /// <param name="delta">Frame Delta.</param>
        public void Update(float delta)
        {
            spawnUpdateTime += delta;

            // Spawning work runs at most about every 0.2 seconds of accumulated delta rather than
            // every frame, spreading the cost of inserting entities.
            if (spawnUpdateTime > 0.2f)
            {
                UpdateAsteroids();
                spawnUpdateTime = 0;
            }
        }

        /// <summary>
        /// Actually remove/spawn asteroids to replenish the active count.
        /// </summary>
        public void UpdateAsteroids()
        {
            Asteroid spawn = null;
            Vector3 distance;
            float length;

            //Move Asteroids which have been passed by player
            //back to try to replenish space in front of the player.
            int currentAsteroidCount = 0;
            for (int i = 0; i < activeAsteroids.Count; i++)
            {
                spawn = activeAsteroids[i];

                distance = spawn.actor.objPosition - player.actor.objPosition;
                length = distance.Length();

                //Remove asteroids which should not exist anymore.
                if ((spawn.actor.objPosition.Z - player.actor.objPosition.Z) <= -5.0f ||
                    length > (maxDistance * 2))
                {
                        world.RemoveEntity(spawn);
                }
                else if (!transitionAsteroids.Contains(spawn))
                {
                    // Asteroids already handed to RemoveAsteroid are not counted.
                    currentAsteroidCount++;
                }
            }

            // Asteroids handed to RemoveAsteroid are only moved to the recycle bucket here, after
            // the counting loop, so activeAsteroids is never changed while it is being iterated.
            for (int i = 0; i < transitionAsteroids.Count; i++)
            {
                activeAsteroids.Remove(transitionAsteroids[i]);
                recycledAsteroids.Add(transitionAsteroids[i]);
                transitionAsteroids[i].actor.objActive = false;
            }
            transitionAsteroids.Clear();

            // Tops up from the current count toward the target, reusing recycled asteroids first
            // and allocating only when the bucket is empty.
            for (int j = currentAsteroidCount; j < targetNumAsteroids; j++)
            {
                if (recycledAsteroids.Count == 0)
                {
                    spawn = new Asteroid(world);
                }
                else
                {
                    spawn = recycledAsteroids[0];
                    recycledAsteroids.RemoveAt(0);
                }

                // Replacements all appear at 90% of maxDistance ahead of the player (9000 with the
                // defaults), unlike the initial spread.
                spawn.actor.objPosition.Z = maxDistance * 0.9f;
                spawn.actor.objPosition.X = ((float)random.NextDouble() - 0.5f) * 4000.0f;
                spawn.actor.objPosition.Y = ((float)random.NextDouble() - 0.5f) * 4000.0f;
                spawn.actor.objPosition.Z += player.actor.objPosition.Z;
                spawn.actor.objVelocity.X = ((float)random.NextDouble() - 0.5f);
                spawn.actor.objVelocity.Y = ((float)random.NextDouble() - 0.5f);
                spawn.actor.objVelocity.Z = 0;
                spawn.actor.objVelocity.Normalize();
                spawn.actor.objVelocity *= velocityScale;

                spawn.actor.objActive = true;
                spawn.psychoLevel = psychoLevel;

                spawn.LoadModel();
                activeAsteroids.Add(spawn);
                world.InsertEntity(spawn);

                // Caps a pass at six spawns (j runs from currentAsteroidCount to
                // currentAsteroidCount + 5), so a large shortfall is refilled over several passes.
                if (j - currentAsteroidCount > 4)
                    break;
            }
        }

        /// <summary>
        /// Go through current set of active asteroids and adjust their direction.        
        /// Needed as change in speed is rapid.
        /// </summary>
        public void UpdateVelocity()
        {
            for (int i = 0; i < activeAsteroids.Count; i++)
            {
            }
        }
        #endregion Update/Render

        #region Extended Methods
        /// <summary>
        /// Instead of deleting and re-creating asteroids
        /// forever (in-game garbage collection thrashes)
        /// We enable movement back to a "bucket" and the next
        /// round of spawn candidates will refresh position/direction.
        /// </summary>
        /// <param name="ast">Asteroid to recycle later.</param>
        public void RemoveAsteroid(Asteroid ast)
        {
            // The asteroid is deactivated now but stays in activeAsteroids until the next
            // UpdateAsteroids pass moves it to the recycle list.
            transitionAsteroids.Add(ast);
            ast.actor.objActive = false;
        }

        /// <summary>
        /// Only asteroids spawned after this call take the new setting; ones already active keep
        /// theirs.
        /// </summary>
        public void SetPsychoLevel(bool enable)
        {
            psychoLevel = enable;
        }
        #endregion Extended Methods

        #region Properties
        public float VelocityScale
        {
            get { return velocityScale; }
            set
            {
                velocityScale = value;
                UpdateVelocity();
            }
        }

        /// <summary>
        /// A new target is only reached gradually, at up to six spawns per pass; lowering it
        /// removes nothing already active.
        /// </summary>
        public int TargetNumAsteroids
        {
            get { return targetNumAsteroids; }
            set
            {
                targetNumAsteroids = value;
            }
        }
        #endregion
    }
}
