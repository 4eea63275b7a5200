using System;
using System.Collections.Generic;

using Symbiosis.Physics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace SpaceHogs.World
{
	/// <summary>
	/// This is a game entity for a player
	/// </summary>
	public class Player : WorldEntity
	{
		#region Graphics
		// Vectors for translating geometry

		private Vector3 unitZ = Vector3.UnitZ;

		private Vector3 missilePosition;
		private Vector3 missileLauncherPosition;

		public string shipModel;

		private Vector3 direction;
		private Matrix orientation;
		private Quaternion tempOrientation;
		private Vector3 upVector;

		/// <summary>
		/// The ship's 3d model
		/// </summary>
		private Model model;
		private Model alienModel;
		private Model glowModel;

		/// <summary>
		/// The ship's graphic effect
		/// </summary>
		private Effect effect;

		/// <summary>
		/// The textures on the ship
		/// </summary>
		private Texture texture, alienTexture;

		/// <summary>
		/// The normal map for bump mapping
		/// </summary>
		private Texture bumpTexture, alienBumpTexture;

		/// <summary>
		/// Color of the pulsing glow on the ship
		/// </summary>
		Vector4 glowColor;

		EffectParameter worldViewProjectionParam;
		EffectParameter diffuseMapParam;
		EffectParameter worldParam;
		EffectParameter sunDirParam;
		EffectParameter sunColorParam;
		EffectParameter ambientLevelParam;
		EffectParameter viewPosParam;
		EffectParameter glowColorParam;
		EffectParameter glowAmountParam;
		EffectParameter bumpMapParam;
		EffectParameter worldInvTransposeParam;

		// Background related data

		Model starfieldModel;
		Texture starfieldTexture;
		Effect starfieldEffect;

		EffectParameter worldViewProjectionStarFieldParam;
		EffectParameter diffuseMapStarFieldParam;
		EffectParameter timeStarFieldParam;
		EffectParameter colorStarFieldParam;

		// Background parameters

		private float starfieldTime;
		private Vector4 currentBackgroundColor;
		private Vector4 targetBackgroundColor;
		private bool psychoLevel;
		private float psychoLevelTimer;
		private Dictionary<int, Vector4> backgroundColorMapping;

		#endregion

		#region Weapons

		private HomingMissile[] missiles;
		private int missileCount;
		private WorldEntity missileTarget;

		private float missileLife = 5.0f;
		public int missileShots = 5;
		private int missileShotsMax = 5;

		/// <summary>
		/// Laser
		/// </summary>
		public float laserLife = 1.0f;
		public float laserMaxLife; //how long can target be in the laser to be blown up
		private float laserTimer;
		private LaserBeam[] laser;
		private int laserFired;
		private int laserCount = 1; //easy: 1, medium: 2, hard: 3

		private WorldEntity laserTarget;
		private Vector3 tempPosition;


		/// <summary>
		/// Gravity charge count
		/// </summary>
		public int gravityChargeCount = 5;


		/// <summary>
		/// Tractorbeam
		/// </summary>
		public float tbeamLife = 1.0f;
		public float tbeamMaxLife;

		private TractorBeam tbeam;
		private WorldEntity tbeamTarget;

		private bool missilesFired = false, reloadingMissiles = false;
		private float missileTimer = 0.0f;
		#endregion

		#region Gameplay

		/// <summary>
		/// Physics orientation of the player
		/// </summary>
		public Quaternion oldOrient;     // Used for orientation smoothening!

		/// <summary>
		/// Player's score
		/// </summary>
		public int score;
		public int multiplier;
		public int cummScore;

		public float life;
		public float maxLife;
		public int remainingLives;

		public Vector3 lastRenderPos;

		#endregion

		Random random;
		Matrix orientMatrix;
		Matrix worldViewProjMatrix, transMatrix, worldMatrix;

		/// <summary>
		/// Construct a player object
		/// </summary>
		/// <param name="parent">The game world in which to create the player</param>
		public Player(GameWorld parent)
			: base(parent)
		{
			random = new Random();

			// Without a world no physics actor is created, and LoadModel then skips the collision
			// radius.
			if (world != null)
			{
				actor = world.Physics.CreateActor(null);
				actor.objMass = 10.0f;
				actor.objMoment = 1.0f;
				oldOrient = actor.objOrientation;
				actor.objActive = true;
				actor.objIsSurreal = true;
				actor.CollisionDelegate += this.PhysicsCollide;
				actor.objIsDestructive = true;
			}

			starfieldModel = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/background/background");
			starfieldEffect = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Effect>("Data/Shaders/Objects/background");
			starfieldTexture = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/background/stars14");


			// Load the effect parameters
			foreach (ModelMesh mesh in starfieldModel.Meshes)
			{
				foreach (ModelMeshPart meshPart in mesh.MeshParts)
				{
					meshPart.Effect = starfieldEffect;
				}
			}

			worldViewProjectionStarFieldParam = starfieldEffect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
			diffuseMapStarFieldParam = starfieldEffect.Parameters.GetParameterBySemantic("DIFFUSE_MAP");
			timeStarFieldParam = starfieldEffect.Parameters.GetParameterBySemantic("TIME");
			colorStarFieldParam = starfieldEffect.Parameters.GetParameterBySemantic("BACKGROUND_COLOR");


			starfieldTime = 0;
			score = 0;
			multiplier = 1;
			remainingLives = 3;

			backgroundColorMapping = new Dictionary<int, Vector4>();
			backgroundColorMapping[1] = new Vector4(0.5f, 0, 1, 1);
			backgroundColorMapping[2] = new Vector4(0, 0, 1, 1);
			backgroundColorMapping[3] = new Vector4(0, 0.5f, 1, 1);
			backgroundColorMapping[4] = new Vector4(0, 1, 1, 1);
			backgroundColorMapping[5] = new Vector4(0, 1, 0.5f, 1);
			backgroundColorMapping[6] = new Vector4(0, 1, 0, 1);
			backgroundColorMapping[7] = new Vector4(0.5f, 1, 0, 1);
			backgroundColorMapping[8] = new Vector4(1, 1, 0, 1);
			backgroundColorMapping[9] = new Vector4(1, 0.5f, 0, 1);
			backgroundColorMapping[10] = new Vector4(1, 0, 0, 1);
			backgroundColorMapping[11] = new Vector4(5, 0, 0, 1);

			psychoLevel = false;
			psychoLevelTimer = 0;
		}

		public void LoadModel(String name)
		{
			shipModel = name;

			// set the parameters for the specific difficulty levels

			string gamedifficulty = shipModel;

			// An unknown name matches no case and leaves the previous or default limits in place.
			// The steps below copy these limits into the current values, so they must run after
			// the switch.
			switch (gamedifficulty)
            {
				case "easy":
					missileCount = 7;
					missileShotsMax = 5;
					maxLife = 0.5f;
					laserMaxLife = 0.5f;
					tbeamMaxLife = 0.5f;
					break;
				case "medium":
					missileCount = 5;
					missileShotsMax = 7;
					maxLife = 1.0f;
					laserMaxLife = 1.0f;
					tbeamMaxLife = 1.0f;
					break;
				case "hard":
					missileCount = 3;
					missileShotsMax = 10;
					maxLife = 1.5f;
					laserMaxLife = 1.5f;
					tbeamMaxLife = 1.5f;
					break;
				default:
					break;
			}

			missileShots = missileShotsMax;
			// These copy laserMaxLife and tbeamMaxLife, so they must follow the switch or the
			// rings start with the old maxima.
			PickupLaserRing();
			PickupTractorBeamRing();

			life = maxLife;
			model = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Model>("Data\\Models\\Ships\\" + name + "\\ship");
			alienModel = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Model>("Data\\Models\\Ships\\" + name + "\\alien");
			glowModel = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Model>("Data\\Models\\Ships\\" + name + "\\glow");
			effect = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Effect>("Data\\Shaders\\Objects\\PlayerShip");
			texture = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Texture>("Data\\Textures\\Ships\\" + name + "\\shipColor");
			bumpTexture = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Texture>("Data\\Textures\\Ships\\" + name + "\\shipNormal");
			alienTexture = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Texture>("Data\\Textures\\alienTexture");
			alienBumpTexture = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Texture>("Data\\Textures\\alienNormal");

			// Load the effect parameters

			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (ModelMeshPart meshPart in mesh.MeshParts)
				{
					meshPart.Effect = effect;
				}
			}

			foreach (ModelMesh mesh in alienModel.Meshes)
			{
				foreach (ModelMeshPart meshPart in mesh.MeshParts)
				{
					meshPart.Effect = effect;
				}
			}

			foreach (ModelMesh mesh in glowModel.Meshes)
			{
				foreach (ModelMeshPart meshPart in mesh.MeshParts)
				{
					meshPart.Effect = effect;
				}
			}

			worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
			diffuseMapParam = effect.Parameters.GetParameterBySemantic("DIFFUSE_MAP");
			worldParam = effect.Parameters.GetParameterBySemantic("WORLD");
			sunDirParam = effect.Parameters.GetParameterBySemantic("SUN_DIRECTION");
			sunColorParam = effect.Parameters.GetParameterBySemantic("SUN_COLOR");
			ambientLevelParam = effect.Parameters.GetParameterBySemantic("AMBIENT_LEVEL");
			viewPosParam = effect.Parameters.GetParameterBySemantic("VIEW_POSITION");
			bumpMapParam = effect.Parameters.GetParameterBySemantic("BUMP_MAP");
			worldInvTransposeParam = effect.Parameters.GetParameterBySemantic("WORLD_INVERSE_TRANSPOSE");

			glowAmountParam = effect.Parameters.GetParameterBySemantic("GLOW_AMOUNT");
			glowColorParam = effect.Parameters.GetParameterBySemantic("GLOW_COLOR");

			//Get the models collision sphere size
			if (actor != null)
			{
				// The collision radius becomes the largest mesh bounding-sphere radius of the ship
				// model, and it only ever grows.
				for (int i = 0; i < model.Meshes.Count; i++)
				{
					if (actor.objCollisionSphereRadius < model.Meshes[i].BoundingSphere.Radius)
						actor.objCollisionSphereRadius = model.Meshes[i].BoundingSphere.Radius;
				}
			}

			glowColor = new Vector4(0, 1, 0, 1);

			// A new ship always starts with the level 1 colour.
			currentBackgroundColor = backgroundColorMapping[1];
		}

		/// <summary>
		/// Get the player's Up vector
		/// </summary>
		/// <returns>Player's Up vector</returns>
		public Vector3 GetUpVector()
		{
			// get ship's up vector
			tempOrientation = Quaternion.Inverse(actor.objOrientation);
			// The inverse of the physics orientation is taken first. The second column of that
			// matrix is then read as the ship's up vector.
			tempOrientation.Normalize();

			orientation = Matrix.CreateFromQuaternion(tempOrientation);
			upVector.X = orientation.M12;
			upVector.Y = orientation.M22;
			upVector.Z = orientation.M32;

			return upVector;
		}


		/// <summary>
		/// Cycle laser to next Ring
		/// </summary>
		private void CycleLaser()
		{
			laserFired++;
			// This wraps the index back to 0 after the last laser.
			if (laserFired == laserCount)
				laserFired = 0;
		}

		/// <summary>
		/// Enables the player to shoot out the laser
		/// </summary>
		/// <param name="delta">Time passed since last game tick.</param>
		public void ActivateLaser(float delta)
		{
			float reloadTimer = 0.5f;

			if (life > 0)
			{
				if (laser[laserFired].visible == true)
				{
					// While the beam is visible, charge drains at a quarter of elapsed time. A
					// full charge of 1.0 gives about 4 seconds of visible beam.
					laserLife -= delta / 4;
				}

				laserTimer += delta;

				// Several lasers take turns, each staying on for 0.5 seconds before the next one
				// takes over.
				if (laserCount > 1)
				{
					if (laserTimer > reloadTimer)
					{
						laser[laserFired].visible = false;
						CycleLaser();
						laserTimer = 0;
					}
				}
				else
				{
					// A single laser pulses: it is on for the first 0.25 seconds of each
					// 0.5-second cycle and off for the second half.
					if (laserTimer > reloadTimer / 2 && laserTimer < reloadTimer)
					{
						laser[0].visible = false;
					}
					else if (laserTimer > reloadTimer)
					{
						laserTimer = 0;
					}
				}

				// Prepare the targ position for the laser
				for (int i = 0; i < laserCount; i++)
				{
					if (laserLife > 0)
					{
						// The beam is switched back on only in the first half of a cycle, and the
						// cue plays once per switch-on.
						if ((laserTimer < reloadTimer / 2) && !laser[laserFired].visible)
						{
							laser[laserFired].visible = true;
							SpaceHogs.Game.SpaceHogsGame.Instance.PlayCue("phase_expire");
						}

						// Get the model transform matrix for the ship.
						Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientation);

						// Retrieve the direction vector of the missile.
						Vector3.TransformNormal(ref unitZ, ref orientation, out direction);

						// Shoot the ray
						tempPosition = actor.objPosition + direction * (actor.CollisionSphereRadius + 0.5f);

						// Find the object we hit
						laserTarget = world.RayIntersect(ref tempPosition, ref direction);
						if (laserTarget != null)
						{
							if (laser[i].visible == true)
							{
								// Boss monsters only take laser damage, others are destroyed
								if (laserTarget is BossMonster)
								{
									laserTarget.laserdamage = 1;
								}
								if (laserTarget.actor.objActive && !(laserTarget is BossMonster))
								{
									// Make sure the monster can be shot only once
									laserTarget.actor.objActive = false;
									// Register the targ for being exploded
									laserTarget.Explode();
								}
							}
						}
					}
					else
					{
						laserLife = 0f;
						laser[i].visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Stop firing the laser
		/// </summary>
		public void DeactivateLaser()
		{
			laserTimer = 0;

			for (int i = 0; i < laserCount; ++i)
			{
				if (laser[i].visible == true)
				{
					laser[i].visible = false;
					CycleLaser();
				}
			}
		}

		/// <summary>
		/// Fire the tractor beam
		/// </summary>
		/// <param name="pull"></param>
		/// <param name="delta"></param>
		public void ActivateTractorbeam(bool pull, float delta)
		{
			if (tbeamLife > 0 && life > 0)
			{
				if (tbeam.visible == false)
				{
					// turn on the lights
					tbeam.visible = true;
				}

				// The tractor beam drains at an eighth of elapsed time, and Update refills it at a
				// twentieth. A charge of 1.0 lasts 8 seconds and takes 20 seconds to refill from
				// empty.
				tbeamLife -= delta / 8;

				// Get the model transform matrix
				Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientation);

				// Retrieve the direction vector of the missile.
				Vector3.TransformNormal(ref unitZ, ref orientation, out direction);

				// Shoot the ray
				tempPosition = actor.objPosition + direction * (actor.CollisionSphereRadius + 0.5f);

				// Find the object we hit
				tbeamTarget = world.RayIntersect(ref tempPosition, ref direction);

				// If we did hit
				if (tbeamTarget != null)
				{
					// Approximate the force that would keep the missile at a constant distance from the player.
					Vector3 force = actor.objPosition - tbeamTarget.actor.objPosition;
					force.Normalize();
					if (pull)
					{
						// The force scales with the player's own speed, 45 per unit of speed. When
						// the ship is standing still, the beam applies no force.
						force *= (world.PlayerEntity.actor.objVelocity.Length()) * 45;
						if (tbeamTarget is Monstermissile)
						{
							tbeamTarget.tbeamhitmonstermissile = 1;
						}
					}
					else
					{
						// Pushing uses the same magnitude as pulling, with the direction reversed
						// so it points away from the player.
						force *= -(world.PlayerEntity.actor.objVelocity.Length()) * 45;
						if (tbeamTarget is Monstermissile)
						{
							tbeamTarget.tbeamhitmonstermissile = 1;
						}
					}
					tbeamTarget.actor.ApplyForceCenterOfMass(force);
				}
			}
			else
			{
				if (tbeam.visible == true)
				{
					// turn off the lights
					tbeam.visible = false;
				}
			}
		}

		/// <summary>
		/// Stop using the tractor beam
		/// </summary>
		public void DeactivateTractorbeam()
		{
			if (tbeam.visible == true)
			{
				// turn off the lights
				tbeam.visible = false;
			}
		}

		/// <summary>
		/// Player fires all its missiles
		/// </summary>
		public void FireMissiles()
		{
			// Only one load can be out at a time. A new load fires only after the missiles have
			// come home and ShowMissiles has cleared the reloading flag.
			if (!reloadingMissiles && life > 0 && missileShots > 0 && !missilesFired)
			{
				// Get the camera position and forward vector (and offset it in the forward vector so the missiles don't hit within the collision sphere of aircraft and by multiplying by 50 -> shoot farther)
				missileLauncherPosition = world.cameraPos;
				// The ray starts 50 units along world Z from the camera, not along the camera
				// direction.
				missileLauncherPosition.Z += 50;

				missileTarget = world.RayIntersect(ref missileLauncherPosition, ref world.cameraDir);

				// If we did hit something, and it isn't a player, then fire
				if (missileTarget != null && !(missileTarget is Player))
				{
					// Use up one missile load
					missileShots -= 1;

					missilesFired = true;

					for (int i = 0; i < missileCount; ++i)
					{
						missiles[i].Fire(missileTarget);
					}

				}
			}
		}


		/// <summary>
		/// Create missiles and lasers
		/// </summary>
		private void CreateNewMissiles()
		{
			missiles = new HomingMissile[missileCount];

			for (int i = 0; i < missileCount; ++i)
			{
				// Missiles are spaced evenly on a ring of radius 1.7 around the ship. With 5
				// missiles, i = 1 gives an angle of 72 degrees, so X ≈ 1.7 * 0.951 ≈ 1.62 and Z ≈
				// -1.7 * 0.309 ≈ -0.53.
				missilePosition.X = 1.7f * (float)Math.Sin((double)i / (double)missileCount * 2.0 * Math.PI);
				missilePosition.Y = 0.3f;   // Perspective, perspective
				// laserCount is chosen here from the ship name, so CreateLasers has to run after
				// this loop to size the laser array. "easy" keeps the default of 1.
				if (shipModel != "easy")
				{
					if (shipModel == "medium")
					{
						missilePosition.Y = 1.2f;
						laserCount = 2;
					}
					else
					{
						missilePosition.Y = 1.0f;
						laserCount = 3;
					}
				}
				missilePosition.Z = -1.7f * (float)Math.Cos((double)i / (double)missileCount * 2.0 * Math.PI);



				missiles[i] = new HomingMissile(world, missilePosition, i, missileLife);
				missiles[i].actor.Position = missilePosition;
			}

			// Create the lasers and link them to the current missiles
			CreateLasers();

			//Tractorbeam
			CreateTractorbeam();
		}

		/// <summary>
		/// Creates lasers
		/// </summary>
		private void CreateLasers()
		{
			laser = new LaserBeam[laserCount];

			switch (laserCount)
			{
				default: break;
				case 1: //easy
					tempPosition = actor.objPosition;
					tempPosition.Z += 3;

					laser[0] = new LaserBeam(world, tempPosition);
					laser[0].actor.objOrientation = actor.objOrientation;
					break;
				case 2: //medium
					tempPosition = actor.objPosition;
					tempPosition.X += 4;
					tempPosition.Y += 0.15f;
					tempPosition.Z += 1;

					laser[0] = new LaserBeam(world, tempPosition);
					laser[0].actor.objOrientation = actor.objOrientation;

					tempPosition = actor.objPosition;
					tempPosition.X -= 4;
					tempPosition.Y += 0.15f;
					tempPosition.Z += 1;

					laser[1] = new LaserBeam(world, tempPosition);
					laser[1].actor.objOrientation = actor.objOrientation;

					break;
				case 3: //hard
					tempPosition = actor.objPosition;
					tempPosition.Z += 3;

					laser[0] = new LaserBeam(world, tempPosition);
					laser[0].actor.objOrientation = actor.objOrientation;

					tempPosition = actor.objPosition;
					tempPosition.X += 2;
					tempPosition.Y += 1f;

					laser[1] = new LaserBeam(world, tempPosition);
					laser[1].actor.objOrientation = actor.objOrientation;

					tempPosition = actor.objPosition;
					tempPosition.X -= 2;
					tempPosition.Y += 1f;

					laser[2] = new LaserBeam(world, tempPosition);
					laser[2].actor.objOrientation = actor.objOrientation;

					break;
			}
		}

		/// <summary>
		/// Creates the tractor beam
		/// </summary>
		private void CreateTractorbeam()
		{
			tempPosition = actor.objPosition;
			tempPosition.Z += 3;

			tbeam = new TractorBeam(world, tempPosition);
		}

		/// <summary>
		/// Give the player missiles again
		/// </summary>
		public void RechargeMissiles(bool full)
		{
			if (full)
			{
				// Passing false empties the loads instead of refilling them.
				missileShots = missileShotsMax;
			}
			else // just reset to 0
			{
				missileShots = 0;
			}
		}

		/// <summary>
		/// Show the missile graphics
		/// </summary>
		public void ShowMissiles()
		{

			if (life > 0)
			{
				reloadingMissiles = false;
				missileTimer = 0.0f;

				// Create new missiles if the old ones have already been shot down
				if (missiles == null)
				{
					CreateNewMissiles();
				}

				// Show up the new missiles if there are any
				if (missileShots > 0)
				{
					for (int i = 0; i < missileCount; ++i)
					{
						missiles[i].MakeActive();
					}
				}
			}
		}


		/// <summary>
		/// Tell player that the missiles returned
		/// </summary>
		public void MissilesGotHome()
		{
			for (int i = 0; i < missileCount; ++i)
			{
				missiles[i].MakeInactive();
			}
			reloadingMissiles = true;
			missilesFired = false;
		}

		public void ReleaseSingleMissile(int index)
		{
			missiles[index].MakeInactive();

			bool released = true;
			for (int i = 0; i < missileCount; ++i)
			{
				// The reload starts only once every missile in the load is inactive.
				released = released && !missiles[i].IsActive();
			}
			if (released)
			{
				reloadingMissiles = true;
				missilesFired = false;
			}
		}

		/// <summary>
		/// Player fires a gravity charge
		/// </summary>
		public void FireGravityCharge()
		{
			if (gravityChargeCount > 0)
			{
				--gravityChargeCount;
				world.InsertEntity(new GravityCharge(world));

				SpaceHogs.Game.SpaceHogsGame.Instance.PlayCue("hax2_fire");
			}
		}

		/// <summary>
		/// Player picked up a gravity charge
		/// </summary>
		public void PickupGravityCharge()
		{
			// Each pickup adds 2, up to a cap of 10. For example, 9 charges become 10, not 11.
			gravityChargeCount = (int)Math.Min(gravityChargeCount + 2, 10);
		}

		/// <summary>
		/// Pickup the Laser Ring
		/// </summary>
		public void PickupLaserRing()
		{
			laserLife = laserMaxLife;
		}

		/// <summary>
		/// Pickup the Tractorbeam Ring
		/// </summary>
		public void PickupTractorBeamRing()
		{
			tbeamLife = tbeamMaxLife;
		}


		/// <summary>
		/// Update the player
		/// </summary>
		/// <param name="delta">Time passed since the last game tick</param>
		public override void Update(float delta)
		{
			// This keeps the missile load count within the maximum for the difficulty in case it
			// was raised elsewhere.
			if (missileShots > missileShotsMax)
			{
				missileShots = missileShotsMax;
			}
			if (tbeamLife < tbeamMaxLife)
			{
				tbeamLife += delta / 20;
				if (tbeamLife > tbeamMaxLife)
				{
					tbeamLife = tbeamMaxLife;
				}
			}

			// Update the background

			starfieldTime += (delta * actor.objVelocity.Z) / 4000.0f;

			// Psychedelic mode picks a new random target every 2 seconds, with channels in the
			// range 0 to 5, so the background over-brightens. SetPsychoLevel seeds the first
			// target in the range 0 to 1 instead.
			if (psychoLevel)
			{
				psychoLevelTimer -= delta;
				if (psychoLevelTimer <= 0)
				{
					psychoLevelTimer = 2.0f;

					targetBackgroundColor.X = (float)random.NextDouble() * 5;
					targetBackgroundColor.Y = (float)random.NextDouble() * 5;
					targetBackgroundColor.Z = (float)random.NextDouble() * 5;
					targetBackgroundColor.W = 1;
				}
			}

			// Each channel moves towards its target at a fixed 0.5 per second and stops once
			// within 0.01. Going from 0 to 1 takes about 2 seconds of frames.
			float delta0 = currentBackgroundColor.X - targetBackgroundColor.X;
			if (Math.Abs(delta0) > 0.01f)
			{
				float dir = -Math.Sign(delta0);
				currentBackgroundColor.X += delta * dir / 2.0f;
			}

			delta0 = currentBackgroundColor.Y - targetBackgroundColor.Y;
			if (Math.Abs(delta0) > 0.01f)
			{
				float dir = -Math.Sign(delta0);
				currentBackgroundColor.Y += delta * dir / 2.0f;
			}

			delta0 = currentBackgroundColor.Z - targetBackgroundColor.Z;
			if (Math.Abs(delta0) > 0.01f)
			{
				float dir = -Math.Sign(delta0);
				currentBackgroundColor.Z += delta * dir / 2.0f;
			}

			if (exploding)
			{
				// Refresh the explosion system
				explosionSystem.Update(delta);

				// If it has been exploded, remove this monster
				if (explosionSystem.LiveParticles == 0)
				{
					// When the explosion finishes, life is restored and one life is taken.
					// Reaching zero lives switches to the game-over state.
					exploding = false;
					explosionSystem = null;
					life = maxLife;
					// Take one player's life
					remainingLives--;
					if (remainingLives < 1)
					{
						SpaceHogs.Game.SpaceHogsGame.Instance.SetState(new SpaceHogs.Game.GameOverState());
					}
				}
			}
			else
			{
				// No explosion, just update all the stuff

				// Check if we need to recharge
				if (reloadingMissiles == true)
				{
					ShowMissiles();
					reloadingMissiles = false;
					missileTimer = 0.0f;
				}

				// Make sure all the stuff is updated
				for (int i = 0; i < missileCount; ++i)
				{
					missiles[i].Update(delta);
				}

				for (int i = 0; i < laserCount; ++i)
				{
					laser[i].Update(delta);
				}

				tbeam.Update(delta);

				// Recharge the ship Life
				if (life < maxLife)
				{
					// Life regenerates at 0.01 per second. Refilling the easy maximum of 0.5 takes
					// about 50 seconds.
					life += 0.01f * delta;
					if (life > maxLife)
					{
						life = maxLife;
					}
				}

				// Decelerate in X and Y directions so you don't go sideways or rotate permanently
				actor.objVelocity.X = actor.objVelocity.Y = 0.0f;

				// Explode is reached only when not already exploding, so a death starts one
				// explosion.
				if (life <= 0)
					Explode();
			}
		}

		/// <summary>
		/// Render the player
		/// </summary>
		/// <param name="viewProj">View projection matrix of the camera in the world</param>
		public override void Render(ref Matrix viewProj)
		{
			// Render the background

			Vector3 backgroundPos = Vector3.Zero;
			// The starfield follows the ship along Z only and is scaled by 100, so it always
			// surrounds the player.
			backgroundPos.Z = actor.objPosition.Z;
			Matrix.CreateTranslation(ref backgroundPos, out worldMatrix);
			Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);
			worldViewProjectionStarFieldParam.SetValue(Matrix.CreateScale(100) * worldViewProjMatrix);
			diffuseMapStarFieldParam.SetValue(starfieldTexture);
			timeStarFieldParam.SetValue(starfieldTime);
			colorStarFieldParam.SetValue(currentBackgroundColor);

			foreach (ModelMesh mesh in starfieldModel.Meshes)
			{
				mesh.Draw();
			}

			// Render the ship

			if (exploding)
			{
				// Render the exploding particles

				explosionSystem.Render(ref viewProj);
			}
			else
			{
				// Render the player's ship

				lastRenderPos = actor.objPosition;

				Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientMatrix);
				Matrix.CreateTranslation(ref lastRenderPos, out transMatrix);

				Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);
				Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);

				for (int i = 0; i < missileCount; ++i)
				{
					missiles[i].Render(ref viewProj);
				}

				for (int i = 0; i < laserCount; ++i)
				{
					laser[i].Render(ref viewProj);
				}

				tbeam.Render(ref viewProj);


				// Every parameter must be set before the first Draw. The alien pass below changes
				// only the textures and reuses the rest.
				worldViewProjectionParam.SetValue(worldViewProjMatrix);
				worldParam.SetValue(worldMatrix);
				// The inverse transpose of the world matrix keeps normals correct under
				// non-uniform scale, for the lighting and bump mapping.
				worldInvTransposeParam.SetValue(Matrix.Transpose(Matrix.Invert(worldMatrix)));
				diffuseMapParam.SetValue(texture);
				sunDirParam.SetValue(world.SunDirection);
				sunColorParam.SetValue(world.SunColor);
				ambientLevelParam.SetValue(0.1f);
				bumpMapParam.SetValue(bumpTexture);

				// render the playership model

				effect.CurrentTechnique = effect.Techniques["PlayerShip"];

				foreach (ModelMesh mesh in model.Meshes)
				{
					mesh.Draw();
				}

				diffuseMapParam.SetValue(alienTexture);
				bumpMapParam.SetValue(alienBumpTexture);

				// render the alien model

				foreach (ModelMesh mesh in alienModel.Meshes)
				{
					mesh.Draw();
				}

				effect.CurrentTechnique = effect.Techniques["PlayerGlow"];

				// render the glow model

				glowAmountParam.SetValue(((actor.objVelocity.Length()) / 100) + 1);
				glowColorParam.SetValue(glowColor);

				foreach (ModelMesh mesh in glowModel.Meshes)
				{
					mesh.Draw();
				}
			}
		}

		/// <summary>
		/// Render the player somewhere else (not in the world)
		/// </summary>
		/// <param name="world">World position matrix to render at</param>
		/// <param name="viewProj">View projection matrix of the camera to render with</param>
		public void RenderFreeStanding(ref Matrix world, ref Matrix viewProj)
		{
			worldViewProjectionParam.SetValue(world * viewProj);
			worldParam.SetValue(world);
			worldInvTransposeParam.SetValue(Matrix.Transpose(Matrix.Invert(world)));
			diffuseMapParam.SetValue(texture);
			// This uses a fixed light and full glow, because it is rendered outside the world's
			// sun.
			sunDirParam.SetValue(new Vector4(0, -1, -1, 0));
			sunColorParam.SetValue(new Vector4(1, 1, 1, 1));
			ambientLevelParam.SetValue(0.1f);
			bumpMapParam.SetValue(bumpTexture);

			effect.CurrentTechnique = effect.Techniques["PlayerShip"];

			foreach (ModelMesh mesh in model.Meshes)
			{
				mesh.Draw();
			}

			diffuseMapParam.SetValue(alienTexture);
			bumpMapParam.SetValue(alienBumpTexture);

			foreach (ModelMesh mesh in alienModel.Meshes)
			{
				mesh.Draw();
			}

			effect.CurrentTechnique = effect.Techniques["PlayerGlow"];

			glowAmountParam.SetValue(4);
			glowColorParam.SetValue(glowColor);

			foreach (ModelMesh mesh in glowModel.Meshes)
			{
				mesh.Draw();
			}
		}

		/// <summary>
		/// Physics collision response for the player's ship.  Hit
		/// this message by Physics engine when player hits any world
		/// object
		/// </summary>
		/// <param name="actor">Actor that this entity was attached to
		/// before it died</param>
		void PhysicsCollide(PhysicsActor actor, ActorCollisionEventType type)
		{
			// Each collision costs 0.2 life. On easy, with a maximum of 0.5, three hits take life
			// below zero. The colliding actor is deactivated, so one contact counts once.
			this.world.RemovePowerup();

			life -= 0.2f;
			actor.Active = false;
		}

		/// <summary>
		/// Add some score to the player's score
		/// </summary>
		/// <param name="amt">Amount of score to add to the current player score</param>
		public void AddScore(int amt, bool useMultiplier)
		{
			if (psychoLevel)
			{
				// In psychedelic mode every score is worth 50 times its amount, and the multiplier
				// is ignored.
				score += (amt * 50);
				return;
			}

			if (useMultiplier)
				score += (amt * multiplier);
			else
				score += amt;
		}

		/// <summary>
		/// Reset the current player scores
		/// </summary>
		public void ResetScore()
		{
			score = 0;
		}

		/// <summary>
		/// Accumulate the core with the total so far
		/// </summary>
		public void AccumulateScore()
		{
			cummScore += score;
		}

		/// <summary>
		/// Add to the current scoring multiplier
		/// </summary>
		/// <param name="amt"></param>
		public void AddMultiplier(int amt)
		{
			multiplier += amt;
		}

		/// <summary>
		/// Reset the score multiplier
		/// </summary>
		public void ResetMultiplier()
		{
			multiplier = 1;
		}

		/// <summary>
		/// Prepare transition to a new level.
		/// </summary>
		public void SetLevel(int level)
		{
			// Only levels 1 to 11 have a colour; any other level throws KeyNotFoundException. The
			// background then fades towards the colour in Update rather than switching at once.
			targetBackgroundColor = backgroundColorMapping[level];
		}

		/// <summary>
		/// Enable the psychodelic background.
		/// </summary>
		public void SetPsychoLevel(bool enable)
		{
			psychoLevel = enable;
			if (psychoLevel)
			{
				targetBackgroundColor.X = (float)(random.NextDouble());
				targetBackgroundColor.Y = (float)(random.NextDouble());
				targetBackgroundColor.Z = (float)(random.NextDouble());
				targetBackgroundColor.W = 1;
				psychoLevelTimer = 2;
			}
		}

		/// <summary>
		/// Exploes this player
		/// </summary>
		override public void Explode()
		{
			// Boom!
			exploding = true;
			explosionSystem = new Explosion(world);
			// The spread and particle size of the explosion scale with the ship's collision
			// radius.
			explosionSystem.ParticleVelocityScale = actor.objCollisionSphereRadius * 4;
			explosionSystem.ParticleSizeScale = actor.objCollisionSphereRadius / 10;
			explosionSystem.Spawn(actor.objPosition, actor.objVelocity);

			// Schedule particle update using gameloop
			explosionKeepAliveTimer = 0.0f;
		}
	}
}
