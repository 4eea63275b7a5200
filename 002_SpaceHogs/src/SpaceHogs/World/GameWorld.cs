/*
 * Holds and drives the play field: one entity list, a physics scene on its own thread, the player,
 * an asteroid emitter and a ring (power-up) manager. The constructor builds the player and these
 * helpers and preloads content, and DestroyWorld must be called to stop the physics thread. Each
 * Update checks monster-missile hits, waits for one physics frame, reads keyboard and gamepad one
 * to fire weapons and steer, then updates every entity, the emitter and the ring manager. Render
 * draws everything with one view-projection matrix. Ray picking, area damage and global forces all
 * walk the same entity list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Symbiosis.Physics;
using SpaceHogs.Game;

namespace SpaceHogs.World
{
	public class GameWorld
	{
		public Random RandomNumbers = new Random();
		/// <summary>
		/// Incremented by SpawnMonster; SpawnBoss does not count.
		/// </summary>
		public int monstercount=0;
		public int monsterkilled=0;
		/// <summary>
		/// When set, Update runs monsterKillTimer and clears the flag again after half a second.
		/// </summary>
		public bool monsterExploding = false; 
		private float monsterKillTimer = 0.0f;
		
		/// <summary>
		/// Used by MonsterMissUpdate as a per-missile hit flag; it is put back to 0 after each hit
		/// missile is removed.
		/// </summary>
		public int monsterhit=0;
		/// <summary>
		/// Holds the last distance that MonsterMissUpdate measured.
		/// </summary>
		public float distancemiss=0f;
		
		Symbiosis.Physics.PhysicsScene symScene;
		List<WorldEntity> entities = null;
		
		
		
		List<WorldEntity> monsterguy = null;
		Vector4 worldSunDir = new Vector4(0.0f, -1.0f, 1.0f, 0.0f);
		/// <summary>
		/// The constructor replaces this with (1, 1, 0.8, 1), so this white value is never seen.
		/// </summary>
		Vector4 worldSunColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
        public Vector4 viewPosition = Vector4.Zero; 
		
		Player player = null;
		public BossLifeBar bossLifeBarRef = null;
		/// <summary>
		/// While this is 1, each UpdateMonster call inserts another boss.
		/// </summary>
		public int bosson=1;
		public Vector3 cameraPos;
		public Vector3 cameraDir;
		
		public RingManager powerupManager;
		/// <summary>
		/// UpdateMonster culls monster missiles beyond twice this value, which is 600 units from
		/// the player.
		/// </summary>
		float monstermissileMaxDistance = 300f;
		
		private AsteroidEmitter asteroidEmitter;

        /// <summary>
        /// Smoothed steering inputs: slerpDeltaX follows the stick's Y axis and drives pitch, while
        /// slerpDeltaY follows the stick's X axis and drives roll about Z.
        /// </summary>
        float slerpDeltaX = 0f;
        float slerpDeltaY = 0f;

        /// <summary>
        /// Recomputed on every Update; the fields only keep the latest values.
        /// </summary>
        Quaternion newOrientX = Quaternion.Identity;
        Quaternion newOrientY = Quaternion.Identity;
        Quaternion finalOrientX = Quaternion.Identity;
        Quaternion finalOrientY = Quaternion.Identity;
	
		public GameWorld(string playerModel)
		{
			
			entities = new List<WorldEntity>();
			monsterguy =new List<WorldEntity>();
			
			// Set up our Symbiosis physics
			symScene = new PhysicsScene();
			// Physics runs on its own thread from here on, until DestroyWorld stops it.
			symScene.StartProcessingThread();
			
			// Set up our sun
			worldSunColor = new Vector4(1.0f, 1.0f, 0.8f, 1.0f);
			
			// Set up player ship and add to entity list
			player = new Player(this);
			player.LoadModel(playerModel);
			player.RechargeMissiles(false);
			
			// Show the missiles at the start
			player.ShowMissiles();

			// Clear laser charge
			player.laserLife = 0.0f;

			// Clear tbeam charge
			player.tbeamLife = 0.0f;

			// Clear gravity
			player.gravityChargeCount = 0;

			// Velocity is cleared and then given only a forward Z speed of 30. Its length later
			// scales how far steering moves the ship sideways.
			player.actor.objVelocity = Vector3.Zero;
			
			// Start with a small velocity
			player.actor.objVelocity.Z = 30.0f;
			
			// The emitter and ring manager take the player, so they must be built after it.
			asteroidEmitter = new AsteroidEmitter(this, player);
			
			powerupManager = new RingManager(this, player);
			
			// Make the asteroids a little faster
			powerupManager.VelocityScale = 25.0f;
			// Rings drift with a scale of 25 and asteroids with 150.
			asteroidEmitter.VelocityScale = 150.0f;
		
			// pre-load all models so we don't have to during gameplay
			SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/particles");
			SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/monster4");
			SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/boss");
			
			SpaceHogsGame.Instance.Content.Load<Texture>("Data/Textures/monsterColor");
			SpaceHogsGame.Instance.Content.Load<Texture>("Data/Textures/monsterNormal");
			SpaceHogsGame.Instance.Content.Load<Texture>("Data/Textures/boss");
			SpaceHogsGame.Instance.Content.Load<Texture>("Data/Textures/bossNormal");
			
			// precache assets
			Asteroid.PrecacheAssets();
			Explosion.PrecacheAssets();
			RingManager.PrecacheAssets();
			GravityCharge.PrecacheAssets();
			
			BossMonster.PrecacheAssets();
			Monster.PrecacheAssets();
			Monstermissile.PrecacheAssets();

			// Need to reset the new state
			InputHelper.Reset();
			

		}
		
		public void DestroyWorld()
		{
			symScene.StopProcessingThread();
		}

    	
		/// <summary>
		/// Adding an entity that is already present throws. The check is a linear search, so its
		/// cost grows with the number of entities.
		/// </summary>
		public void InsertEntity(WorldEntity ent)
		{	
			
			if (!entities.Contains(ent))
			{
				entities.Add(ent);
			}
			else
			{
				throw new Exception("GameWorld: Attempt to add an already existing WorldEntity object into the world!");
			}
			
		}
		
		/// <summary>
		/// Removing an entity that is not in the list does nothing. Asteroids are also dropped from
		/// the emitter so that the emitter and the world list stay in step.
		/// </summary>
		public void RemoveEntity(WorldEntity ent)
		{
			if (entities.Contains(ent))
			{
				entities.Remove(ent);
				// notify emitter to remove from emitter list
				if (ent is Asteroid)
					asteroidEmitter.RemoveAsteroid(ent as Asteroid);
			}
		}
		
		/// <summary>
		/// Any type other than the four handled here only plays the pickup sound.
		/// </summary>
		public void CollectPowerup(PowerUpType type)
		{
			// Play powerup sound
			SpaceHogsGame.Instance.PlayCue("weapon_pickup_alt_retro");
			
			if (type == PowerUpType.TractorBeam)
			{
				player.PickupTractorBeamRing();						
			}
			else if (type == PowerUpType.LaserBeam)
			{
				player.PickupLaserRing();						
			}
			else if (type == PowerUpType.Missile)
			{
				player.RechargeMissiles(true);
				
				// Show missile on HUD
				player.ShowMissiles();
			}
			else if (type == PowerUpType.GravityCharge)
			{
				player.PickupGravityCharge();
			}
		}
		
		/// <summary>
		/// Plays the two expiry cues and changes no game state.
		/// </summary>
		public void RemovePowerup()
		{
			SpaceHogsGame.Instance.PlayCue("countdown_expire");
			SpaceHogsGame.Instance.PlayCue("phase_expire_alt"); 
		}
		

		
		
		// Update the world by a fixed time interval
		public void Update(float delta)
		{
			// monsters still draw after they explode, so wait a bit before removing them so everyone is 'exploded' properly
		
			if (monsterExploding)
			{
				// Time is added in seconds. At a delta of 1/60 it takes about 30 updates to pass
				// 0.5.
				monsterKillTimer += delta;
				if (monsterKillTimer > 0.5f)
				{
					monsterExploding = false;
					monsterKillTimer = 0.0f;
				}
			}			
				
				// Runs before the physics sync, so missile hits are tested on positions from
				// before this step.
				MonsterMissUpdate();
			
            // NOTE: The Symbiosis physics engine object is fixed at the
            //       moment. PHYSICS PROCESSING RATE is assumed to be 60fps
            //       (resolved at compile time)
            
            Microsoft.Xna.Framework.Input.KeyboardState state
                = Microsoft.Xna.Framework.Input.Keyboard.GetState();

            Microsoft.Xna.Framework.Input.GamePadState gamePadState;

            gamePadState = GamePad.GetState(PlayerIndex.One);


            // NOTE: Currently we only sync the physics with our requested rate.
            //       This shouldn't ever cause variable timestepping, however,
            //       in case it did, then we should not move the entities with
            //       with their StartStep/EndStep's and instead just have it
            //       with the command list (which would keep us from trying
            //       to update entities between frames (which is bad))
            
            // Sync physics
            symScene.StartPhysicsFrame(delta);
            // Blocks until the frame just started has finished, so the entity updates below read
            // completed physics state.
            symScene.WaitForPhysicsFrame(-1);
            
            
            Matrix look = Matrix.CreateFromQuaternion(player.actor.Orientation);
            
            Vector2 jz;
            
            float fdel_velocity;
            int i;
            
  
            
            // Left shoulder or LeftShift calls ActivateTractorbeam(true), and right shoulder or
            // LeftControl calls it with false. If both are held, both calls run in the same frame,
            // with the false one last.
            if (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed || state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.LeftShift))
            {
                player.ActivateTractorbeam(true, delta);
            }
                
            if (gamePadState.Buttons.RightShoulder == ButtonState.Pressed || state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.LeftControl))
            {
                player.ActivateTractorbeam(false, delta);
            }
                
            // The beam is switched off only when all four inputs are released.
            if (gamePadState.Buttons.RightShoulder == ButtonState.Released &&
                gamePadState.Buttons.LeftShoulder == ButtonState.Released &&
                state.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.LeftShift) &&
                state.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.LeftControl))
            {
                player.DeactivateTractorbeam();
            }

            
            if (gamePadState.Buttons.X == ButtonState.Pressed || state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.X)) 
            {
                player.ActivateLaser(delta);
            }
                
            if (gamePadState.Buttons.X == ButtonState.Released && state.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.X))
            {
                player.DeactivateLaser();
            }

            
            // Missiles are requested on every frame that fire is held, not once per press.
            if (state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Space) || gamePadState.Buttons.B == ButtonState.Pressed)
            {
                player.FireMissiles();
            }

            // Gravity charges use press detection, so one press asks for one charge.
            if (InputHelper.WasKeyPressed(Microsoft.Xna.Framework.Input.Keys.G) || InputHelper.WasButtonPressed(InputHelper.GamePadButtonState.Y))
            {
                player.FireGravityCharge();
            }

            // J explodes every entity, including the player.
            if (InputHelper.WasKeyPressed(Microsoft.Xna.Framework.Input.Keys.J))
                DoomsDay();

            // Q moves the ring manager to the next level and applies its pattern again.
            if (InputHelper.WasKeyPressed(Microsoft.Xna.Framework.Input.Keys.Q))
            {
                this.powerupManager.currLevel += 1;
                this.powerupManager.SetPattern();

            }
                
                
            // Put player orient to position the ship
            jz = gamePadState.ThumbSticks.Left;
                
            // Arrow keys overwrite the stick axis with 0.75. Up wins over Down, and Left wins over
            // Right.
            if (state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Up))
            {
                jz.Y = 0.75f;
            }
            else if (state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Down))
            {
                jz.Y = -0.75f;
            }
                
            if (state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Left))
            {
                jz.X = -0.75f;
            }
            else if (state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Right))
            {
                jz.X = 0.75f;
            }
            
            fdel_velocity = player.actor.objVelocity.Length();
            
            // Exponential smoothing moves each value by delta × 2 of the gap to its target. From 0
            // toward 0.75 at delta 1/60, the first step is 0.025.
            slerpDeltaX+=((jz.Y-slerpDeltaX)*delta*2f);
            slerpDeltaY+=((jz.X-slerpDeltaY)*delta*2f);
            
            // Both tilts are fixed at 30 degrees, and the smoothed value picks the fraction. A
            // full stick of 1 gives 30 degrees, while the keyboard's 0.75 settles at 22.5 degrees.
            newOrientX = Quaternion.CreateFromAxisAngle(Vector3.UnitX, (float)(30 * Math.PI / 180));
            newOrientY = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, (float)(30 * Math.PI / 180));
            
            
            
            finalOrientX = Quaternion.Slerp(Quaternion.Identity, newOrientX, slerpDeltaX);
            finalOrientX.Normalize();
            
            finalOrientY = Quaternion.Slerp(Quaternion.Identity, newOrientY, slerpDeltaY);
            finalOrientY.Normalize();
            
                
            // The orientation is rebuilt from the two tilts on every frame, so it always replaces
            // what the actor held before.
            player.actor.objOrientation = finalOrientX*finalOrientY;
            player.actor.objOrientation.Normalize();
            
            // Sideways motion is applied straight to the position, scaled by current speed. At
            // speed 30, slerpDeltaY 0.75 and delta 1/60, X moves by −0.375 on each update.
            player.actor.objPosition.X += (-slerpDeltaY*delta*fdel_velocity);
            player.actor.objPosition.Y += (-slerpDeltaX*delta*fdel_velocity);
            
     
			//for every entity
			for (i = 0; i < entities.Count; i++)
			{
				// Count is read again on every pass, so entities appended during this loop are
				// updated in the same frame.
				entities[i].Update(delta);
			}
				
			asteroidEmitter.Update(delta);

			powerupManager.Update(delta);
								    	
		}
		
		private void MonsterMissUpdate()
		{
			for( int i=0; i<entities.Count; i++){
				if(entities[i] is Monstermissile){
					for(int j=0; j<entities.Count; j++){
						Vector3 calcodist= entities[j].actor.objPosition-entities[i].actor.objPosition;
						if(j!=i){
							distancemiss = calcodist.Length();	
							// Two collision spheres touch when the centre distance is at most the
							// sum of their radii. For example, radii 2 and 3 touch at a distance
							// of 5.
							if(distancemiss <=entities[j].actor.objCollisionSphereRadius + entities[i].actor.objCollisionSphereRadius)
							{
								// Active entities that are neither the player nor the boss are
								// switched off and exploded. The boss only gets its damage flag
								// set.
								if(entities[j].actor.objActive && !(entities[j] is Player) && !(entities[j] is BossMonster)){
									entities[j].actor.objActive=false;
									entities[j].Explode();
								}
								if(entities[j] is BossMonster){
									entities[j].monsterowndamage = 1;
								}
								if(entities[j] is Player){
									// The player loses 0.2 life for each overlapping missile on
									// each update.
									player.life-=0.2f;
								}
								// Any overlap at all, even with an inactive entity, uses up the
								// missile.
								monsterhit=1;
							}	
						}
					}
				if(monsterhit==1){
					entities[i].actor.objActive=false;
					// Removal shifts later entities down one place, so the same index is looked at
					// again for the entity right after the removed missile.
					RemoveEntity(entities[i]);
					i--;
					monsterhit=0;
				}
				}	
			}
			
		}
		
	

		
		/// <summary>
		/// Entities are drawn first, then the monsterguy list, then the rings.
		/// </summary>
		public void Render(ref Matrix viewProj)
		{
			for (int i = 0; i < entities.Count; i++)
			{
				entities[i].Render(ref viewProj);
			}
			
			for (int i = 0; i < monsterguy.Count; i++)
			{
				monsterguy[i].Render(ref viewProj);
			}

			powerupManager.Render(ref viewProj);
		}
		
        public void RenderPostProcess()
        {
        	powerupManager.RenderPostProcess();
        }
		
		/// <summary>
		/// Returns the nearest active entity whose collision sphere is hit by pos + t·dir for some
		/// t ≥ 0, or null if there is none. Because t is measured in lengths of dir, dir does not
		/// need to be normalized.
		/// </summary>
		public WorldEntity RayIntersect(ref Vector3 pos, ref Vector3 dir)
		{
			float closestT = float.MaxValue;
			WorldEntity closestEntity = null;
			
			for (int i = 0; i < entities.Count; i++)
			{
                
				WorldEntity ent = entities[i];
				if (ent.actor.objActive)
				{

					Vector3 relative;
					// With relative = pos − centre, solving |relative + t·dir|² = r² gives a
					// quadratic in t.
					Vector3.Subtract(ref pos, ref ent.actor.objPosition, out relative);

					float a;
					Vector3.Dot(ref dir, ref relative, out a);
					// d will serve as temp var to save flops 
					float d = a * a;
					Vector3.Dot(ref dir, ref dir, out a);
					Vector3 negDir = -dir;
		
					float c;
				    Vector3.Dot(ref relative, ref relative, out c);
    				// d is the quarter-discriminant (dir·rel)² − (dir·dir)(rel·rel − r²). If it is
    				// negative, the ray line misses the sphere.
    				d -= a * (c - ent.actor.objCollisionSphereRadius * ent.actor.objCollisionSphereRadius);

                    if (d < 0.0f)
                        continue;
										
					d = (float)System.Math.Sqrt(d);
					
					// Find our t!
                    Vector3.Dot(ref negDir, ref relative, out a);
	                a += d;
	                Vector3.Dot(ref dir, ref dir, out c);
	                
	                // Here t = (−dir·rel ± √d) / (dir·dir). Example: pos (0,0,−10), dir (0,0,1)
	                // and a sphere at the origin with radius 2 give d = 100 − 96 = 4, so t1 = 12
	                // and t2 = 8.
	                float t1 = a / c;
	                
                    Vector3.Dot(ref negDir, ref relative, out a);
	                a -= d;
	                
	                float t2 = a / c;
	                
				
					// We didn't hit
					if (t1 < 0 && t2 < 0)
						continue;
				
					// pick the smallest > 0 t	
					float t;
					
					if (t1 < 0)
					{
						if (t2 < 0)
							continue;
						
						t = t2;
					}
					else if (t2 < 0)
					{
						if (t1 < 0)
							continue;
						
						t = t1;
					}
					else
					{	
						// The smaller of two positive roots is the near surface, t = 8 in the
						// example, which is z = −2. If pos is inside the sphere, only the exit
						// root is positive, and that one is taken.
						t = t1 < t2 ? t1 : t2;
					}
					
					if (t < closestT)
					{
						closestT = t;
						closestEntity = ent;
					}	
				}
			}
			return closestEntity;
			
		}
		
		
		/// <summary>
		/// A monster is placed relative to the player at +posm along Z, +100 along X and −100 along
		/// Y. With the player at the origin and posm 200, it lands at (100, −100, 200).
		/// </summary>
		public void SpawnMonster(int posm)
		{
			WorldEntity ml = null;
            // Create the new monster
            ml = new Monster(this);  //  monster
            ml.actor.objPosition = player.actor.objPosition;
            ml.actor.objPosition.Z += posm;
            ml.actor.objPosition.X += 100f;
            ml.actor.objPosition.Y -= 100f;
            ml.posmos = posm;
            ml.actor.objActive = true;
			InsertEntity(ml);
			monstercount++;
		}
		
		/// <summary>
		/// Placed like SpawnMonster but only offset along Z, and it does not change monstercount.
		/// </summary>
		public void SpawnBoss(int posm)
		{
			WorldEntity bm = null;
            // Create the new boss
            bm = new BossMonster(this);  // boss monster
            bm.actor.objPosition = player.actor.objPosition;
            bm.actor.objPosition.Z += posm;
            bm.posmos = posm;
            bm.actor.objActive = true;
			InsertEntity(bm);
		}
		
		/// <summary>
		/// Asks each monster missile to release itself, without exploding it.
		/// </summary>
		public void RemoveAllMonsterMissile()
		{
			for( int i=0; i<entities.Count; i++){
				if(entities[i] is Monstermissile){
					entities[i].Release();
				}
			}

		}
		
		public void RemoveAllMonster()
		{
			for( int i=0; i<entities.Count; i++){
				if(entities[i] is Monster){
					entities[i].Release();
				}
			}
		
		}
		
		/// <summary>
		/// Explodes the monsters instead of releasing them, unlike RemoveAllMonster.
		/// </summary>
		public void DestroyAllMonster()
		{
			// make it explode instead
			for (int i=0; i<entities.Count; i++) {
				if (entities[i] is Monster) {
					entities[i].Explode();
				}
			}
		}
		

		// Very simple Spawn Pone
		private void UpdateMonster()
		{
			WorldEntity ml = null;
			
		    // A new boss is inserted 125 units ahead of the player along Z on every call while
		    // bosson is 1.
		    if(bosson==1){
		        ml= new BossMonster(this);
		        ml.actor.objActive = true; 
		        ml.actor.Position = player.actor.Position + new Vector3(0.0f, 0.0f, 125.0f);
		        InsertEntity(ml);
		    }
		    
			WorldEntity current = null;
			// Find and cull monster missiles out of range
			for( int i=0; i<entities.Count; i++)
			{
				if ( entities[i] is Monstermissile )
				{
				current = entities[i];
				
				Vector3 calcodist= current.actor.objPosition-player.actor.objPosition;
				// This local hides the field of the same name, so the field keeps the value set by
				// MonsterMissUpdate.
				float distancemiss= calcodist.Length();

			// A missile is released once it is at or behind Z = −5, or more than 600 units from
			// the player.
			if( current.actor.objPosition.Z <= -5.0f || distancemiss > monstermissileMaxDistance*2f )
				current.Release();
			}
			}
		}
	

		
        public void ApplyGlobalForce(Vector3 source, float magnitude)
        {
            Vector3 dir;
            WorldEntity ent;

            for (int i = 0; i < entities.Count; i++)
            {
                ent = entities[i];

                // Is it a physics entity
                if (ent.actor != null)
                {
                    // The direction runs from the entity toward the source, so a positive
                    // magnitude pulls entities in and a negative one pushes them away. After
                    // normalising, the magnitude is the size of the force.
                    Vector3.Subtract(ref source, ref entities[i].actor.objPosition, out dir);
                    dir.Normalize();
                    Vector3.Multiply(ref dir, magnitude, out dir);

                    ent.actor.ApplyForceCenterOfMass(dir);
                }
            }
		}

        public void DestroyEntitiesInRange(Vector3 source, float maxDistance)
        {
            Vector3 dir;
            WorldEntity ent;

            for (int i = 0; i < entities.Count; i++)
            {
                ent = entities[i];

                Vector3.Subtract(ref source, ref ent.actor.objPosition, out dir);

                // The test is strict, so an entity exactly at maxDistance survives.
                if (dir.Length() < maxDistance)
                {
                    ent.Explode();
                }
            }
        }

		public void DoomsDay()
		{
			WorldEntity ent;
			for( int i=0; i<entities.Count; i++)
			{
				ent = entities[ i ];
				ent.Explode();
			}
		}
		
		/// <summary>
		/// Passes the setting on to both the player and the asteroid emitter.
		/// </summary>
		public void SetPsychoLevel(bool enable)
		{
			player.SetPsychoLevel(enable);
			asteroidEmitter.SetPsychoLevel(enable);
		}
		
		
		
		public Symbiosis.Physics.PhysicsScene Physics
		{
		    get {
		        return symScene;
		    }
		}
		
		/// <summary>
		/// The setter only changes this reference. The emitter and ring manager keep the player
		/// they were built with.
		/// </summary>
		public Player PlayerEntity
		{
			get {
				return player;
			}
			set {
				player = value;
			}
		}
		
		public Vector4 SunDirection
		{
			get {
				return worldSunDir;
			}
			set {
				worldSunDir = value;
			}
		}
		
		public Vector4 SunColor
		{
			get {
				return worldSunColor;
			}
			set {
				worldSunColor = value;
			}
		}
	}
}
