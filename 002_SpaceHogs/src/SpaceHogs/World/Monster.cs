/*
 * Defines an enemy entity that spins, hunts the player through a repeating 25-second cycle of
 * movement phases, and bursts into particles with a score reward when destroyed. The model, its
 * bump-mapped effect, textures and effect parameters are static and are filled by PrecacheAssets,
 * which must run before any Monster is built, because the constructor reads the model's meshes to
 * size its collision sphere. Update either advances the explosion until it has no live particles
 * and then releases the entity, or applies spin, damping and phase-dependent pulling forces toward
 * the player's position. Render draws either the explosion or the lit, textured model. Explode
 * updates the world's monster counters and score and plays a sound.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpaceHogs.Game;
using Microsoft.Xna.Framework.Input;

namespace SpaceHogs.World
{
    public class Monster : WorldEntity
    {
        //Graphics
        private static Model model;
        private static Effect effect;
        private static Texture texture;
        private static Texture bumpTexture;
        private static EffectParameter worldViewProjectionParam;
        private static EffectParameter diffuseMapParam;
        private static EffectParameter worldParam;
        private static EffectParameter sunDirParam;
        private static EffectParameter sunColorParam;
        private static EffectParameter ambientLevelParam;
        private static EffectParameter viewPosParam;
        private static EffectParameter bumpMapParam;
        private static EffectParameter worldInvTransposeParam;

        public Monster(GameWorld parent) : base(parent)
        {



            // Physics gives the monster a mass of 10 and a moment of 1, so the forces in Update
            // act on that mass.
            actor = world.Physics.CreateActor(null);
            actor.objMass = 10.0f;
            actor.objMoment = 1.0f;
            // The collision radius ends up as the largest bounding sphere radius across all
            // meshes, so the sphere covers the whole model.
            actor.objCollisionSphereRadius = model.Meshes[0].BoundingSphere.Radius;
            for(int i=0;i<model.Meshes.Count;i++){  
                if (actor.objCollisionSphereRadius < model.Meshes[i].BoundingSphere.Radius)
                    actor.objCollisionSphereRadius = model.Meshes[i].BoundingSphere.Radius;
            }

            
            
        }
        public static void PrecacheAssets()
        {
            model = SpaceHogsGame.Instance.Content.Load<Model>(@"Data\Models\monster4");

            effect = SpaceHogsGame.Instance.Content.Load<Effect>(@"Data\Shaders\Objects\Monster");
            texture = SpaceHogsGame.Instance.Content.Load<Texture>(@"Data\Textures\monsterColor");
            bumpTexture = SpaceHogsGame.Instance.Content.Load<Texture>(@"Data\Textures\monsterNormal");
            // Assign special bump mapping effect
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }

            // Parameters are looked up by semantic, so the shader must declare these semantics for
            // Render's SetValue calls to have a target.
            worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            diffuseMapParam = effect.Parameters.GetParameterBySemantic("DIFFUSE_MAP");
            worldParam = effect.Parameters.GetParameterBySemantic("WORLD");
            sunDirParam = effect.Parameters.GetParameterBySemantic("SUN_DIRECTION");
            sunColorParam = effect.Parameters.GetParameterBySemantic("SUN_COLOR");
            ambientLevelParam = effect.Parameters.GetParameterBySemantic("AMBIENT_LEVEL");
            viewPosParam = effect.Parameters.GetParameterBySemantic("VIEW_POSITION");
            bumpMapParam = effect.Parameters.GetParameterBySemantic("BUMP_MAP");
            worldInvTransposeParam = effect.Parameters.GetParameterBySemantic("WORLD_INVERSE_TRANSPOSE");

            

        }
      
        Vector3 trackplayer;
        float monstermovetime;
        private string GetUTsound(int index)
        {
            // Picks one of three cues at random: Next(1, 4) returns 1, 2 or 3, giving "explosion1"
            // to "explosion3"; the index argument is not used.
            return "explosion" + world.RandomNumbers.Next(1, 4).ToString();
        }
        public override void Explode()
        {
            // The live monster count stops at zero rather than going negative.
            if (world.monstercount > 0) world.monstercount--;

            world.monsterkilled++;

            world.PlayerEntity.AddScore(5000, true);

            string expKey = GetUTsound(world.monsterkilled);

            // While world.monsterExploding is set, later monster explosions skip their sound, so
            // overlapping kills play a single cue.
            if (!world.monsterExploding)
            {
                world.monsterExploding = true;
                SpaceHogsGame.Instance.PlayCue(expKey);
            }
                
             
            // The wreck takes 95% of the player's velocity before the base explosion starts.
            actor.objVelocity = world.PlayerEntity.actor.objVelocity * .95f;
            base.Explode();
        }
        Vector3 spin = new Vector3(0, 0, 55);
        public override void Update(float delta)
        {
            if (exploding)
            {
                explosionSystem.Update(delta);

                // Once no particles are left alive the entity releases itself and returns at once,
                // so nothing else runs for it after that.
                if (explosionSystem.LiveParticles == 0)
                {

                    Release();
                    return;
                }

            }
            else
            {
                // Update ship orientation from new angular velocity
                actor.ApplyTorque(spin);

                // Need angular drag because we don't bank into turns like a real aircraft
                actor.objAngularVelocity *= .985f;

                // Timer for the hunting cycle; the strict comparisons below mean a frame landing
                // exactly on 5, 10, 15 or 25 seconds matches no phase.
                monstermovetime += delta;

                // First 5 seconds: the monster is held at the player's depth plus posmos and
                // pulled sideways toward the player with heavy damping.
                if (monstermovetime > 0 && monstermovetime < 5)
                {
                    // Depth is set directly, not through forces, so the monster keeps a fixed
                    // depth relative to the player during this phase.
                    actor.objPosition.Z = world.PlayerEntity.actor.objPosition.Z + posmos;

                    Vector3 followPos = world.PlayerEntity.actor.objPosition - actor.objPosition;
                    
                    // The pull is proportional to the offset: a player 10 units to the right gives
                    // a force of 2500 along X.
                    trackplayer.X = 250 * followPos.X;
                    trackplayer.Y = 0;
                    trackplayer.Z = 0;
                    actor.ApplyForceCenterOfMass(trackplayer);

                    // X and Y are pushed by two separate calls, reusing the same vector, with Z
                    // left at zero, so no force ever acts on depth.
                    trackplayer.Y = 250 * followPos.Y;
                    trackplayer.X = 0;
                    trackplayer.Z = 0;
                    actor.ApplyForceCenterOfMass(trackplayer);

                    // Keeping 78.5% of the velocity each frame damps the chase strongly so the
                    // monster settles near the player instead of orbiting.
                    actor.objVelocity *= .785f;
                }

                // From 5 to 10 seconds the pull is the same but damping is light at 0.985, so the
                // monster swings around the player more freely.
                if (monstermovetime > 5 && monstermovetime < 10)
                {
                    actor.objPosition.Z = world.PlayerEntity.actor.objPosition.Z + posmos;

                    Vector3 followPos = world.PlayerEntity.actor.objPosition - actor.objPosition;

                    trackplayer.X = 250 * followPos.X;
                    trackplayer.Y = 0;
                    trackplayer.Z = 0;
                    actor.ApplyForceCenterOfMass(trackplayer);

                    trackplayer.Y = 250 * followPos.Y;
                    trackplayer.X = 0;
                    trackplayer.Z = 0;
                    actor.ApplyForceCenterOfMass(trackplayer);

                    actor.objVelocity *= .985f;

                }


                // From 10 to 15 seconds the heavy 0.785 damping of the first phase returns.
                if (monstermovetime > 10 && monstermovetime < 15)
                {
                    actor.objPosition.Z = world.PlayerEntity.actor.objPosition.Z + posmos;

                    Vector3 followPos = world.PlayerEntity.actor.objPosition - actor.objPosition;

                    trackplayer.X = 250 * followPos.X;
                    trackplayer.Y = 0;
                    trackplayer.Z = 0;
                    actor.ApplyForceCenterOfMass(trackplayer);

                    trackplayer.Y = 250 * followPos.Y;
                    trackplayer.X = 0;
                    trackplayer.Z = 0;
                    actor.ApplyForceCenterOfMass(trackplayer);

                    actor.objVelocity *= .785f;

                }
                // From 15 to 25 seconds depth is no longer pinned, and the pull rises to 4550 per
                // unit of offset: 10 units gives 45500 along X.
                if (monstermovetime > 15 && monstermovetime < 25)
                {
                   
                    Vector3 followPos = world.PlayerEntity.actor.objPosition - actor.objPosition;
                  
                    trackplayer.X = 4550 * followPos.X;
                    trackplayer.Y = 0;
                    trackplayer.Z = 0;
                    actor.ApplyForceCenterOfMass(trackplayer);

                    trackplayer.Y = 4550 * followPos.Y;
                    trackplayer.X = 0;
                    trackplayer.Z = 0;
                    actor.ApplyForceCenterOfMass(trackplayer);

                    actor.objVelocity *= .985f;
                    // Velocity is then replaced by 85% of the player's, so in this phase the
                    // monster falls behind the player in depth.
                    actor.objVelocity = world.PlayerEntity.actor.objVelocity * .850f;
                }


                // After 25 seconds the cycle restarts: the monster jumps 100 units in X and -100
                // in Y and is placed at the player's depth plus posmos again.
                if (monstermovetime > 25)
                {
                    monstermovetime = 0;
                    actor.objPosition.X = actor.objPosition.X + 100;
                    actor.objPosition.Y = actor.objPosition.Y - 100;
                    actor.objPosition.Z = world.PlayerEntity.actor.objPosition.Z + posmos;
                }
            }

        }
        Matrix orientMatrix, transMatrix, worldMatrix, worldViewProjMatrix;
        /// <summary>
        /// An exploding monster draws only its particles, not its model.
        /// </summary>
        public override void Render(ref Matrix viewProj)
        {
            if (exploding)
            {
                explosionSystem.Render(ref viewProj);
                return;
            }

            // Create world matrix for each actor
            Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientMatrix);
            Matrix.CreateTranslation(ref actor.objPosition, out transMatrix);
            // Orientation is applied before translation, so the model rotates about its own centre
            // and is then moved into place.
            Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);

            Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);
            worldViewProjectionParam.SetValue(worldViewProjMatrix);
            worldParam.SetValue(worldMatrix);
            // The inverse transpose of the world matrix is passed on, which the shader can use to
            // transform normals for lighting.
            worldInvTransposeParam.SetValue(Matrix.Transpose(Matrix.Invert(worldMatrix)));

            diffuseMapParam.SetValue(texture);
            sunDirParam.SetValue(world.SunDirection);
            sunColorParam.SetValue(world.SunColor);
            // A fixed ambient level of 0.1 keeps the side facing away from the sun slightly lit.
            ambientLevelParam.SetValue(0.1f);
            bumpMapParam.SetValue(bumpTexture);

            // The technique is chosen on every draw, since the effect is shared and another draw
            // may have changed it.
            effect.CurrentTechnique = effect.Techniques["Monster"];

            foreach (ModelMesh mesh in model.Meshes)
            {
                mesh.Draw();

            }
        }
        
    }
}
