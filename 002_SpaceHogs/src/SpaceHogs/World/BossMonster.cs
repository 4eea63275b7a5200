/*
 * Drives the end boss: a shared model and shader, a physics actor, a fixed movement loop with
 * player tracking, timed homing-missile volleys, and a life bar that every instance shares.
 * PrecacheAssets has to run before any BossMonster is built, because the constructor reads the
 * static model and effect. Each Update either runs the death sequence once life is near zero, or
 * keeps the boss at a Z offset from the player, applies pending damage flags, moves, fires and
 * updates the bar. Lasers, missiles, its own damage flag and collisions all lower the same
 * lifeBar.life, which is clamped at zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Symbiosis.Physics;

using SpaceHogs.Game;

namespace SpaceHogs.World{
    public class BossMonster : WorldEntity{     
        #region Assets
        static Model model;
        static Effect effect;
        static Texture texture;
        static Texture bumpTexture;
     
        static EffectParameter worldViewProjectionParam;
        static EffectParameter diffuseMapParam;
        static EffectParameter worldParam;
        static EffectParameter sunDirParam;
        static EffectParameter sunColorParam;
        static EffectParameter ambientLevelParam;
        static EffectParameter viewPosParam;
        static EffectParameter bumpMapParam;
        static EffectParameter worldInvTransposeParam;

        #endregion Assets

        #region BossMonsterupdates & LifeBar Variable Chunk
        /// <summary>
        /// monstermovetime runs the 32-second movement loop, monstermode runs the 24-second firing
        /// cycle, and monstershoottime counts toward the next shot.
        /// </summary>
        float monstershoottime;
        float monstermovetime;
        float monstermode;
        Vector3 trackplayer;

        /// <summary>
        /// Becomes 1 when the player is more than 90 units away in X or Y. monstermovetrack times
        /// the chase, which switches off after 4 seconds.
        /// </summary>
        int trackmode;
        float monstermovetrack;

        /// <summary>
        /// Static and assigned only in PrecacheAssets, so every boss instance reads and damages the
        /// same bar.
        /// </summary>
        public static BossLifeBar lifeBar;

        #endregion BossMonsterupdates & LifeBar Variable Chunk

        #region Matrices
        Matrix orientMatrix;
        Matrix transMatrix;
        Matrix worldMatrix;
        Matrix worldViewProjMatrix;
        #endregion Matrices

        public BossMonster(GameWorld parent)
            : base(parent)
        {
            // Assign shader effect to all model effects
            foreach (ModelMesh mesh in model.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                    part.Effect = effect;

            // Setup physics actor
            actor = world.Physics.CreateActor(null);
            actor.objMass = 10.0f;
            actor.objMoment = 1.0f;
            actor.objIsDestructive = true;
            actor.objCollisionDelegate += PhysicsCollide;
            // The radius starts from the first mesh's bounding sphere, and the loop raises it to
            // the largest one.
            actor.objCollisionSphereRadius = model.Meshes[0].BoundingSphere.Radius;

            for (int x = 0; x < model.Meshes.Count; x++)
            {
                if (actor.objCollisionSphereRadius < model.Meshes[x].BoundingSphere.Radius)
                    actor.objCollisionSphereRadius = model.Meshes[x].BoundingSphere.Radius;
            }
        }

        #region LifeBarStuff
        public static void PrecacheAssets()
        {
            model = SpaceHogsGame.Instance.Content.Load<Model>("Data\\Models\\boss\\boss");
            effect = SpaceHogsGame.Instance.Content.Load<Effect>("Data\\Shaders\\Objects\\Monster");
            texture = SpaceHogsGame.Instance.Content.Load<Texture>("Data\\Textures\\boss");
            bumpTexture = SpaceHogsGame.Instance.Content.Load<Texture>("Data\\Textures\\bossNormal");

            // Get fx parameter handles
            worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            diffuseMapParam = effect.Parameters.GetParameterBySemantic("DIFFUSE_MAP");
            worldParam = effect.Parameters.GetParameterBySemantic("WORLD");
            sunDirParam = effect.Parameters.GetParameterBySemantic("SUN_DIRECTION");
            sunColorParam = effect.Parameters.GetParameterBySemantic("SUN_COLOR");
            ambientLevelParam = effect.Parameters.GetParameterBySemantic("AMBIENT_LEVEL");
            viewPosParam = effect.Parameters.GetParameterBySemantic("VIEW_POSITION");
            bumpMapParam = effect.Parameters.GetParameterBySemantic("BUMP_MAP");
            worldInvTransposeParam = effect.Parameters.GetParameterBySemantic("WORLD_INVERSE_TRANSPOSE");
            
            lifeBar = new BossLifeBar();
        }
        #endregion LifeBarStuff

        #region Updates
        public override void Update(float delta)
        {

            // Life within 0.001 of zero counts as dead, so a small remainder such as 0.0005 also
            // ends the fight.
            if ((Math.Abs(lifeBar.life) < 0.001f))
            {
                // objActive acts as a run-once guard. The explosion starts only on the first dead
                // frame, and later frames just advance the particles.
                if (actor.objActive)
                {
                    Explode();
                    actor.objActive = false;
                }

                explosionSystem.Update(delta);

                // When the last particle is gone, the music stops, the player's score is
                // accumulated and passed to the end screen, and then the boss releases itself.
                if (explosionSystem.LiveParticles == 0)
                {
                    SpaceHogsGame.Instance.BackgroundMusic = null;
                    world.PlayerEntity.AccumulateScore();
                    SpaceHogsGame.Instance.SetState(new SpaceHogs.Game.EndGameState(world.PlayerEntity.cummScore));
                    this.Release();
                    return;
                }
            }
            else
            {
                // Every live frame the boss is placed posmos away from the player in Z, so the
                // logic below moves it only in X and Y.
                actor.objPosition.Z = world.PlayerEntity.actor.objPosition.Z + posmos;

                // Each damage flag equal to 1 applies one hit and is then cleared, so several
                // settings before this frame still count as one hit.
                if (laserdamage == 1)
                {
                    MonsterLaserDMG();
                    laserdamage = 0;
                }
                if (monsterowndamage == 1)
                {
                    MonsterOwnDMG();
                    monsterowndamage = 0;
                }

                if (missiledamage == 1)
                {
                    MonsterMissileDMG();
                    missiledamage = 0;
                }

                monstermovetime = monstermovetime + delta;

                #region BossMonster Movement Logic

                // Eight 4-second legs move the boss 0.2 units per frame, not scaled by delta, in
                // the order +X, +Y, -Y, -X, -X, -Y, +Y, +X. The paired legs cancel, so at a steady
                // frame rate each loop ends where it began. A frame that lands exactly on a
                // boundary such as 4.0 matches no leg.
                if ((monstermovetime > 0) && (monstermovetime < 4))
                {
                    actor.objPosition.X += 0.2f;

                }

                if ((monstermovetime > 4) && (monstermovetime < 8))
                {
                    actor.objPosition.Y += 0.2f;
                }

                if ((monstermovetime > 8) && (monstermovetime < 12))
                {
                    actor.objPosition.Y -= 0.2f;
                }

                if ((monstermovetime > 12) && (monstermovetime < 16))
                {
                    actor.objPosition.X -= 0.2f;
                }

                if ((monstermovetime > 16) && (monstermovetime < 20))
                {
                    actor.objPosition.X -= 0.2f;
                }

                if ((monstermovetime > 20) && (monstermovetime < 24))
                {
                    actor.objPosition.Y -= 0.2f;
                }

                if ((monstermovetime > 24) && (monstermovetime < 28))
                {
                    actor.objPosition.Y += 0.2f;
                }

                if ((monstermovetime > 28) && (monstermovetime < 32))
                {
                    actor.objPosition.X += 0.2f;
                }

                // While tracking, the first second of each 4-second window applies a force of 100
                // times the X and Y offsets, one axis at a time, and damps velocity to 58.5% each
                // frame. For example, a player 120 units to the right gives a force of 12000 along
                // X.
                if (trackmode == 1)
                {
                    monstermovetrack = monstermovetrack + delta;

                    if ((monstermovetrack > 0) && (monstermovetrack < 1))
                    {
                        Vector3 delta2 = world.PlayerEntity.actor.objPosition - actor.objPosition;

                        trackplayer.X = 100.0f * delta2.X;
                        trackplayer.Y = 0;
                        trackplayer.Z = 0;
                        actor.ApplyForceCenterOfMass(trackplayer);

                        trackplayer.Y = 100.0f * delta2.Y;
                        trackplayer.X = 0;
                        trackplayer.Z = 0;
                        actor.ApplyForceCenterOfMass(trackplayer);

                        actor.objVelocity *= 0.585f;
                    }

                    // This runs before the distance check below, so tracking turns straight back
                    // on in the same frame if the player is still far.
                    if (monstermovetrack > 4)
                    {
                        monstermovetrack = 0;
                        trackmode = 0;
                    }
                }

                if ((Math.Abs(world.PlayerEntity.actor.objPosition.X - actor.objPosition.X) > 90) || (Math.Abs(world.PlayerEntity.actor.objPosition.Y - actor.objPosition.Y) > 90))
                {
                    trackmode = 1;
                }

                if (monstermovetime > 32)
                {
                    monstermovetime = 0;
                }



                #endregion BossMonster Movement Logic

                #region BossMonster Shooting Logic

                // A homing shot fires whenever the shot timer passes 2 seconds within (1, 10] or
                // (12, 22). The timer is not reset between windows, so time left over from the
                // first window counts toward the first shot of the second.
                monstermode = monstermode + delta;

                if ((monstermode > 1) && (monstermode <= 10))
                {
                    monstershoottime = monstershoottime + delta;

                    if (monstershoottime > 2)
                    {
                        ShootSuperHoming();
                        monstershoottime = 0;
                    }

                }

                if ((monstermode > 12) && (monstermode < 22))
                {
                    monstershoottime = monstershoottime + delta;

                    if (monstershoottime > 2)
                    {
                        ShootSuperHoming();
                        monstershoottime = 0;
                    }
                }

                // At the end of each 24-second cycle, every boss missile is cleared from the world
                // before the cycle restarts.
                if (monstermode > 24)
                {
                    world.RemoveAllMonsterMissile(); // CLEAR MISSILES FROM THE WORLD

                    monstermode = 0;
                }

                #endregion BossMonster Shooting Logic

                lifeBar.Update(delta);
            }

        }


        /// <summary>
        /// Spawns a missile that Monstermissile.Update makes chase the player, because superhoming
        /// is set to 1.
        /// </summary>
        void ShootSuperHoming()
        {
            WorldEntity e = null;

            e = new Monstermissile(world);

            // Set missile position
            e.actor.objPosition = actor.objPosition;
            // Vector3 is a struct, so the missile holds a copy and the Z shift below leaves the
            // boss in place. The shift of 1.5 collision radii puts the missile outside the boss
            // sphere. A beam flag of 0 selects the 0.85 velocity factor.
            e.tbeamhitmonstermissile = 0;

            // Move the missile out so it doesn't collide with our ship
            e.actor.objPosition.Z -= (actor.objCollisionSphereRadius * 1.5f);

            // Insert to game world

            e.actor.objActive = true;
            world.InsertEntity(e);

            e.superhoming = 1;
        }

        /// <summary>
        /// Same spawn, but superhoming is 2, which matches no branch in Monstermissile.Update, so
        /// this missile gets no homing force.
        /// </summary>
        void ShootMonsterMissile()
        {
            WorldEntity e = null;

            e = new Monstermissile(world);

            // Set missile position
            e.actor.objPosition = actor.objPosition;

            // Move the missile out so it doesn't collide with our ship
            e.actor.objPosition.Z -= (actor.objCollisionSphereRadius * 1.5f);

            // Insert to game world

            e.actor.objActive = true;
            world.InsertEntity(e);

            e.superhoming = 2;
        }
        #endregion Updates

        /// <summary>
        /// Takes 15000 / 10000000 = 0.0015 of life, then clamps; 0.001 becomes 0.
        /// </summary>
        public void MonsterLaserDMG()
        {
            if (lifeBar.life > 0)
            {
                lifeBar.life -= 15000.0f / 10000000;
            }

            if (lifeBar.life < 0)
            {
                lifeBar.life = 0;
            }

        }

        /// <summary>
        /// Takes 0.04 per call, the same as a missile hit, then clamps at zero.
        /// </summary>
        public void MonsterOwnDMG()
        {
            if (lifeBar.life > 0)
            {
                lifeBar.life -= 4.0f / 100;
            }

            if (lifeBar.life < 0)
            {
                lifeBar.life = 0;
            }
        }

        public void MonsterMissileDMG()
        {
            if (lifeBar.life > 0)
            {
                lifeBar.life -= 4.0f / 100;
            }

            if (lifeBar.life < 0)
            {
                lifeBar.life = 0;
            }

        }

        #region Renders
        public override void Render(ref Matrix viewProj)
        {
            // Don't draw if it's exploding
            if (exploding)
            {
                explosionSystem.Render(ref viewProj);
                return;
            }

            // The world matrix is orientation then translation in XNA's row-vector order, and is
            // then combined with the camera's view-projection.
            Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientMatrix);
            Matrix.CreateTranslation(ref actor.objPosition, out transMatrix);
            Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);
            Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);

            // Set shader parameters
            worldViewProjectionParam.SetValue(worldViewProjMatrix);
            worldParam.SetValue(worldMatrix);
            // The shader takes the inverse transpose to transform normals; with only rotation and
            // translation it carries the same rotation.
            worldInvTransposeParam.SetValue(Matrix.Transpose(Matrix.Invert(worldMatrix)));
            diffuseMapParam.SetValue(texture);
            sunDirParam.SetValue(world.SunDirection);
            sunColorParam.SetValue(world.SunColor);
            ambientLevelParam.SetValue(0.1f);
            bumpMapParam.SetValue(bumpTexture);

            // Draw model
            effect.CurrentTechnique = effect.Techniques["Monster"];
            foreach (ModelMesh mesh in model.Meshes)
                mesh.Draw();

            #region Draw LifeBar
            // No bar is drawn here. The shared bar is handed to the world on each frame the boss
            // is drawn alive, but not while it explodes.
            world.bossLifeBarRef = lifeBar;
            #endregion Draw LifeBar
        }
        #endregion Renders

        #region Physics Collide & Explode
        /// <summary>
        /// Every collision costs 0.03 life, whatever its type, then life is clamped at zero.
        /// </summary>
        void PhysicsCollide(PhysicsActor actor, ActorCollisionEventType type)
        {
            lifeBar.life = lifeBar.life - 0.03f;

            if (lifeBar.life < 0)
            {
                lifeBar.life = 0;
            }
        }





        public override void Explode()
        {
            SpaceHogsGame.Instance.PlayCue("monsterkill");
            base.Explode();
        }
        #endregion Physics Collide & Explode
    }
}
