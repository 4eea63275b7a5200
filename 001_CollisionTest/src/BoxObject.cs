/*
 * Builds one falling box that a physics scene moves and this class draws. The constructor loads
 * the shader, texture and box model, sets every mesh part to use that shader, and registers an
 * actor with the given PhysicsScene at a random spot six units up. Render reads the actor's
 * current position and orientation, builds the world-view-projection matrix, sets both shader
 * parameters and draws the meshes. A single static Random is shared by every box.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Symbiosis.Physics;

#endregion

namespace CollisionTest
{
    /// <summary>
    /// A falling box with a physics actor, rendered with the shared shader.
    /// </summary>
    public class BoxObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="content"></param>
        public BoxObject(ContentManager content, PhysicsScene scene)
        {
            // Load Assets
            genericShader = content.Load<Effect>("Data/Shaders/player");
            // Parameters are found by semantic, so the shader must declare WORLDVIEWPROJECTION and
            // DIFFUSE_MAP; Render sets both before drawing.
            worldViewProjParam = genericShader.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            diffuseMapParam = genericShader.Parameters.GetParameterBySemantic("DIFFUSE_MAP");

            boxTexture = content.Load<Texture>("Data/Textures/MainMenue");

            boxModel = content.Load<Model>("Data/Models/box");
            foreach (ModelMesh mesh in boxModel.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Every part uses the one shader, so mesh.Draw in Render picks up the values
                    // set just before it.
                    part.Effect = genericShader;
                }
            }

            // The actor is created from the model, and the fields below set its starting state.
            boxActor = scene.CreateActor(boxModel);
            boxActor.objActive = true;
            // NextDouble is in [0,1), so X and Z land in [-2.5, 2.5); for example 0.8 gives (0.8 -
            // 0.5) * 5 = 1.5.
            boxActor.objPosition.X = (((float)random.NextDouble()) - 0.5f) * 5.0f;
            // The box starts six units above the origin, so the scene's gravity pulls it down.
            boxActor.objPosition.Y = 6.0f;
            boxActor.objPosition.Z = (((float)random.NextDouble()) - 0.5f) * 5.0f;
            boxActor.objOrientation = Quaternion.Identity;
            boxActor.objIsSurreal = false;
            boxActor.objMass = 10.0f;
        }

        /// <summary>
        /// Renders the box at its actor's position and orientation.
        /// </summary>
        public void Render(ref Matrix viewProj)
        {
            // Rotation is multiplied before translation, so the box turns about its own origin and
            // then moves to its position. The result is combined with the caller's
            // view-projection.
            Matrix.CreateFromQuaternion(ref boxActor.objOrientation, out orientMatrix);
            Matrix.CreateTranslation(ref boxActor.objPosition, out transMatrix);
            Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);
            Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);
                        
            // Apply The Matrix To The Shader Uniform
            worldViewProjParam.SetValue(worldViewProjMatrix);

            // Apply The Texture To The Shader Uniform 
            diffuseMapParam.SetValue(boxTexture);          

            // Render The Model (What Else Did You Expect?)
            foreach (ModelMesh mesh in boxModel.Meshes)
            {
                mesh.Draw();
            }
        }

        /// <summary>
        /// Static, so all boxes draw from one sequence.
        /// </summary>
        private static Random random = new Random();

        /// <summary>
        /// Reused on every Render call as the out targets of the Matrix helpers.
        /// </summary>
        Matrix worldMatrix;
        Matrix transMatrix;
        Matrix orientMatrix;
        Matrix worldViewProjMatrix;

        // Model Data
        private Model boxModel = null;
        private PhysicsActor boxActor = null;
        Texture boxTexture = null;

        Effect genericShader = null;
        EffectParameter worldViewProjParam = null;
        EffectParameter diffuseMapParam = null;
    }
}
