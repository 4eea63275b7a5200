/*
 * A thrown gravity charge with three phases. The constructor launches a physics actor from the
 * player along the player's facing. In flight it counts down two seconds, then detonates: it
 * stops, grows its collision sphere, becomes destructive and clears all monsters. For two more
 * seconds it pushes a global force outward each frame. It then destroys entities within 1500 units
 * and explodes, and it releases itself once the explosion particles are gone. PrecacheAssets must
 * run before any charge renders, because Render uses the static model and effect parameters it
 * fills.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpaceHogs.Game;
using Symbiosis.Physics;

namespace SpaceHogs.World
{
    public class GravityCharge : WorldEntity
    {
        /// <summary>
        /// Seconds of flight left before detonation; set to 2 in the constructor.
        /// </summary>
        float detonationTimer = 0;
        bool detonated;
        /// <summary>
        /// Seconds left in the detonated phase; it drives both the end of the force phase and the
        /// shrinking render scale.
        /// </summary>
        float effectTimer;

        static Model gravityChargeModel;
        static Effect gravityChargeEffect;
        static EffectParameter worldViewProjectionParam;
        static EffectParameter chargeColorParam;
        static EffectParameter scaleParam;

        Vector4 chargeColor;
        Matrix orientMatrix;
        Matrix worldViewProjMatrix;
        Matrix transMatrix;
        Matrix worldMatrix;
        Matrix scaleMatrix;

        public GravityCharge(GameWorld parent)
            : base(parent)
        {
            actor = world.Physics.CreateActor(null);
            actor.objPosition = world.PlayerEntity.actor.objPosition;
            // The spawn offset is along world Z by 1.5 player collision radii, to clear the
            // player's own sphere; the launch direction below follows the player's orientation
            // instead.
            actor.objPosition.Z += world.PlayerEntity.actor.objCollisionSphereRadius * 1.5f;
            actor.objActive = true;
            actor.objIsSurreal = true;
            actor.objMass = 1.0f;

            Vector3 shootDir = Vector3.TransformNormal(Vector3.UnitZ, Matrix.CreateFromQuaternion(world.PlayerEntity.actor.objOrientation));
            shootDir.Normalize();
            // Speed is three times the player's speed, but never less than 3000: a player at 400
            // gives 1000 * 3 = 3000, and a player at 1500 gives 4500.
            actor.objVelocity = shootDir * Math.Max(world.PlayerEntity.actor.objVelocity.Length(), 1000) * 3.0f;

            detonationTimer = 2.0f;
            detonated = false;

            chargeColor.X = 0;
            chargeColor.Y = 0.5f;
            chargeColor.Z = 1.0f;
            chargeColor.W = 1.0f;
            scaleMatrix = Matrix.Identity;
        }

        public override void Update(float delta)
        {
            // Once exploding is set, only the particle system runs, and the entity is released
            // when no live particles remain.
            if (exploding)
            {
                explosionSystem.Update(delta);
                if (explosionSystem.LiveParticles == 0)
                    Release();
            }
            else
            {
                if (detonated)
                {
                    // Applied every frame of the detonated phase, so the total push grows with the
                    // number of frames.
                    world.ApplyGlobalForce(actor.objPosition, 50000);
                    effectTimer -= delta;
                    if (effectTimer <= 0)
                    {
                        // Deactivating before enlarging the sphere to 600 and destroying entities
                        // in range means the final blast does not move the charge.
                        actor.objActive = false;
                        actor.objCollisionSphereRadius = 600;
                        world.DestroyEntitiesInRange(actor.objPosition, 1500);
                        Explode();
                    }
                    
                }
                else
                {
                    detonationTimer -= delta;
                    if (detonationTimer <= 0)
                    {
                        detonated = true;
                        // Detonation stops the charge in place and keeps it active with a 350-unit
                        // destructive sphere for the two-second force phase.
                        actor.objVelocity = Vector3.Zero;
                        actor.objActive = true;
                        actor.objCollisionSphereRadius = 350;
                        actor.objIsDestructive = true;
                        effectTimer = 2.0f;
                        SpaceHogsGame.Instance.PlayCue("hax2_fire_alt");
						world.DestroyAllMonster();
                    }
                }
            }
        }

        public override void Render(ref Matrix viewProj)
        {
            if (exploding)
            {
                explosionSystem.Render(ref viewProj);
            }
            else
            {
                if (detonated)
                {
                    // The scale shrinks with the remaining effect time: 2 seconds gives 300 and 1
                    // second gives 150. Before detonation scaleMatrix stays at identity from the
                    // constructor.
                    Matrix.CreateScale(effectTimer * 150.0f, out scaleMatrix);
                }
                Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientMatrix);
                Matrix.CreateTranslation(ref actor.objPosition, out transMatrix);
                Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);
                Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);
                // These parameters are static and shared by every charge, so they are set again
                // just before each charge's meshes are drawn.
                worldViewProjectionParam.SetValue(worldViewProjMatrix);
                chargeColorParam.SetValue(chargeColor);
                scaleParam.SetValue(scaleMatrix);
                foreach (ModelMesh mesh in gravityChargeModel.Meshes)
                {
                    mesh.Draw();
                }
            }
        }

        public static void PrecacheAssets()
        {
            gravityChargeModel = SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/GravityCharge");
            gravityChargeEffect = SpaceHogsGame.Instance.Content.Load<Effect>("Data/Shaders/Objects/GravityCharge");
            foreach (ModelMesh mesh in gravityChargeModel.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Each mesh part's effect is replaced with the charge shader, so mesh.Draw in
                    // Render uses the parameters looked up below.
                    meshPart.Effect = gravityChargeEffect;
                }
            }
            // Parameters are found by shader semantic rather than by name, so the shader must
            // declare these three semantics.
            worldViewProjectionParam = gravityChargeEffect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            chargeColorParam = gravityChargeEffect.Parameters.GetParameterBySemantic("CHARGE_COLOR");
            scaleParam = gravityChargeEffect.Parameters.GetParameterBySemantic("SCALE");
        }
    }
}
