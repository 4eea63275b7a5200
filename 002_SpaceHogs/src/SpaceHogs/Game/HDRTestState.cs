// File: HDRTestState.cs
//
// This file defines the game state used
// for demostrating parts of the high dynamic 
// range rendering features of the engine.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs.Renderer;

namespace SpaceHogs.Game
{
    /// <summary>
    /// Test scene that draws a wood-textured world model and a laser model with the hdr_test shader
    /// from a fixed camera.
    /// </summary>
    public class HDRTestState : IGameState, IDisposable
    {
        /// <summary>
        /// The renderSystem this state uses.
        /// </summary>
        private RenderSystem renderer;
        private Model cube;
        private Model occMesh;
        private Model worldModel;
        private Effect effect;
        private Texture tex;
        private Texture woodTex;
        private Model laserModel;
        /// <summary>
        /// Convenience method for construction.
        /// </summary>
        public HDRTestState()
        {
        }

        public void EnterState()
        {
            // Asks for a single view panel before any content is loaded or drawn.
            renderer = SpaceHogsGame.Instance.Renderer;
            renderer.SetNumViewPanels(1, true);
                      
            cube = SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/HDRRenderTest/sphere");
            effect = SpaceHogsGame.Instance.Content.Load<Effect>("Data/Shaders/hdr_test");

            // Every mesh part of each loaded model is switched to the shared hdr_test effect, so
            // Render can drive all of them through one set of parameters.
            foreach(ModelMesh mesh in cube.Meshes)
            {
                foreach(ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }

            occMesh = SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/OcclusionBox");
            foreach(ModelMesh mesh in occMesh.Meshes)
            {
                foreach(ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }

            tex = SpaceHogsGame.Instance.Content.Load<Texture>("Data/Textures/HDR_Body");
            worldModel = SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/HDRRenderTest/world1");
            woodTex = SpaceHogsGame.Instance.Content.Load<Texture>("Data/Textures/HDR_Wood_1");
            
            foreach(ModelMesh mesh in worldModel.Meshes)
            {
                foreach(ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }

            laserModel = SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/HDRRenderTest/laser");
            foreach(ModelMesh mesh in laserModel.Meshes)
            {
                foreach(ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }
        }

        /// <summary>
        /// Exiting the state should be trivial.
        /// </summary>
        public void LeaveState()
        {
        }

        /// <summary>
        /// Updating the state, nothing to do here.
        /// </summary>
        /// <param name="delta"></param>
        public void Update(float delta)
        {
        }

        /// <summary>
        /// Rendering the state, this state can be traced to SpaceHogsGame::Render.
        /// Good luck.
        /// </summary>
        public void Render()
        {
            renderer.BeginPanelFrame(0);
            renderer.Device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 0);

            // Culling is turned off and depth testing and writing are turned on each frame, since
            // other states may have left the device in a different state. A bound state object
            // cannot be changed, so the ready-made states are set.
            renderer.Device.RasterizerState = RasterizerState.CullNone;
            renderer.Device.BlendState = BlendState.Opaque;
            renderer.Device.DepthStencilState = DepthStencilState.Default;
            
            Matrix wvp;

            effect.CurrentTechnique = effect.Techniques["SimpleTextured"];
            // Camera sits at (10,10,10) looking at the origin with a 45 degree field of view, a 4:3
            // aspect and depth range 1 to 1000.
            wvp = Matrix.CreateLookAt(new Vector3(10, 10, 10), Vector3.Zero, Vector3.Up) *
               Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 4.0f / 3.0f, 1, 1000);

            effect.Parameters["worldViewProjection"].SetValue(wvp);

            effect.Parameters["scale"].SetValue(2f);
            effect.Parameters["tex"].SetValue(woodTex);
            effect.Parameters["worldMat"].SetValue(Matrix.Identity);
            
            effect.Parameters["lightPos"].SetValue(new Vector4(0, 10, 10, 0));
            effect.Parameters["viewPos"].SetValue(new Vector4(10, 10, 10, 0));
            
            foreach(ModelMesh mesh in worldModel.Meshes)
            {
                mesh.Draw();
            }

            // The laser is shifted by (0, 0.5, 1); that same matrix is put in front of the
            // view-projection and also passed as worldMat so lighting uses the shifted position.
            Matrix mat = Matrix.CreateTranslation(new Vector3(0, 0.5f, 1));

            // The second draw uses the HDRRender technique; every parameter it reads is set again
            // here because the shared effect still holds the world model's values.
            effect.CurrentTechnique = effect.Techniques["HDRRender"];

            effect.Parameters["worldViewProjection"].SetValue(mat * wvp);

            effect.Parameters["scale"].SetValue(5f);
            effect.Parameters["color"].SetValue(new Vector4(0.125f, 0.125f, 1.0f, 1.0f));
            effect.Parameters["tex"].SetValue(tex);
            effect.Parameters["worldMat"].SetValue(mat);

            effect.Parameters["lightPos"].SetValue(new Vector4(0, 10, 10, 0));
            effect.Parameters["viewPos"].SetValue(new Vector4(10, 10, 10, 0));

            foreach(ModelMesh mesh in laserModel.Meshes)
            {
                mesh.Draw();
            }
            renderer.EndPanelFrame();
        }

        /// <summary>
        /// Postprocess, nothing to do here.
        /// </summary>
        public void PostProcess()
        {
        }

        public void Dispose()
        {

        }
    }
}
