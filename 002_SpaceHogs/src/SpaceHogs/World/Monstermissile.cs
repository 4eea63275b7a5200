/*
 * A boss missile entity with a static model and shader loaded by PrecacheAssets, which must run
 * first because the constructor reads the model. While superhoming is 1, each Update pulls the
 * missile toward the player in X and Y and sets its velocity from the player's. It moves faster
 * once the tractor-beam flag is 1. Once exploding, it only advances the explosion, and it releases
 * its physics actor when the particles are gone.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceHogs.World
{
    public class Monstermissile : WorldEntity
    {
        #region Assets
        static Model model;
        static Effect effect;
        Vector3 trackplayer;
        static EffectParameter worldViewProjectionParam;
        static EffectParameter colorparam;
        /// <summary>
        /// Red, green, blue and alpha for the shader: full red and blue, no green, opaque.
        /// </summary>
        Vector4 colormissile;
        #endregion Assets

        #region MissileAI Variable Chunk
        float monstermissilelivetime;
        #endregion MissileAI Variable Chunk

        #region Matrices
        Matrix orientMatrix;
        Matrix transMatrix;
        Matrix worldMatrix;
        Matrix worldViewProjMatrix;
        #endregion Matrices

        public Monstermissile(GameWorld parent)
            : base(parent)
        {

            colormissile.X = 1.0f;
            colormissile.Y = 00000.0f;
            colormissile.Z = 1.0f;
            colormissile.W = 1.0f;

            // Setup physics actor
            actor = world.Physics.CreateActor(null);
            actor.objMass = 10.0f;
            actor.objMoment = 1.0f;
            // Only the first mesh's bounding sphere sets the collision radius.
            actor.objCollisionSphereRadius = model.Meshes[0].BoundingSphere.Radius;
        }

        public static void PrecacheAssets()
        {
            model = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Model>("Data\\Models\\monstermissile");
            // The shader is bound to the shared mesh parts once here, not once per missile.
            effect = SpaceHogs.Game.SpaceHogsGame.Instance.Content.Load<Effect>("Data\\Shaders\\Objects\\Missile");

            // Assign shader effect to all model effects
            foreach (ModelMesh mesh in model.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                    part.Effect = effect;

            // Get fx parameter handles
            worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            colorparam = effect.Parameters.GetParameterBySemantic("MISSILE_COLOR");
        }

        #region Updates
        public override void Update(float delta)
        {
            // Don't update if it's exploding
            if (exploding)
            {
                explosionSystem.Update(delta);
                
                if (explosionSystem.LiveParticles == 0)
                {
                    actor.Release();
                }
                return;
            }

            if (superhoming == 1)
            {
                Vector3 delta2 = world.PlayerEntity.actor.objPosition - actor.objPosition;

                // The pull is 4550 times the offset on each axis, applied as two forces, and Z is
                // ignored. For a player 10 right and 4 below, that gives 45500 along X and -18200
                // along Y.
                trackplayer.X = 4550.0f * delta2.X;
                trackplayer.Y = 0;
                trackplayer.Z = 0;
                actor.ApplyForceCenterOfMass(trackplayer);

                trackplayer.Y = 4550.0f * delta2.Y;
                trackplayer.X = 0;
                trackplayer.Z = 0;
                actor.ApplyForceCenterOfMass(trackplayer);

                // Velocity is replaced by the player's velocity times 0.85, or 1.5 after a beam
                // hit. A flag other than 0 or 1 leaves it unchanged.
                if (tbeamhitmonstermissile == 0)
                {
                    actor.objVelocity = world.PlayerEntity.actor.objVelocity * 0.85f;
                }

                if (tbeamhitmonstermissile == 1)
                {
                    actor.objVelocity = world.PlayerEntity.actor.objVelocity * 1.5f;
                }
            }
        }

        #endregion Updates

        #region Renders

        public override void Render(ref Matrix viewProj)
        {
            // Don't draw if it's exploding
            if (exploding)
            {
                explosionSystem.Render(ref viewProj);
                return;
            }

            // Only this product with view-projection and the color reach the shader, and the
            // effect's current technique draws the meshes.
            Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientMatrix);
            Matrix.CreateTranslation(ref actor.objPosition, out transMatrix);
            Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);
            Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);

            // Set shader parameters
            worldViewProjectionParam.SetValue(worldViewProjMatrix);

            colorparam.SetValue(colormissile); // Monster Missile Color is set here.

            // Draw model

            foreach (ModelMesh mesh in model.Meshes)
                mesh.Draw();
             
        }

        #endregion Renders
    }
}
