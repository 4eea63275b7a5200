/*
 * Runs a collision demo in which a ground plane and 75 falling boxes share one PhysicsScene. The
 * constructor starts the scene's processing thread, and EndRun stops it. Initialize loads the
 * plane's assets, creates its actor and the boxes, sets gravity and starts a first physics frame.
 * Each Update waits for the running frame, then starts the next 1/60 s step. Draw sets up a fixed
 * camera, draws the plane with the same shader setup BoxObject uses, and then has each box render
 * itself with the shared view-projection matrix.
 */
#region Using Directives

using System;
using System.Collections.Generic;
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
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(Services);

            boxes = new List<BoxObject>();

            scene = new PhysicsScene();
            // The thread runs before any actor exists, and EndRun stops it before the scene
            // reference is dropped.
            scene.StartProcessingThread();
        }

        /// <summary>
        /// <see cref="Microsoft.Xna.Framework.Game.Initialize"/>
        /// </summary>
        protected override void Initialize()
        {
            // Load Assets
            genericShader = content.Load<Effect>("Data/Shaders/player");
            worldViewProjParam = genericShader.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            diffuseMapParam = genericShader.Parameters.GetParameterBySemantic("DIFFUSE_MAP");

            planeTexture = content.Load<Texture>("Data/Textures/asteroi");

            planeModel = content.Load<Model>("Data/Models/plane");
            foreach (ModelMesh mesh in planeModel.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = genericShader;
                }
            }

            // The plane sits at the origin with identity orientation, and objIsSurreal is set to
            // true, where the boxes set it to false.
            planeActor = scene.CreateActor(planeModel);
            planeActor.objActive = true;
            planeActor.objPosition.X = 0.0f;
            planeActor.objPosition.Y = 0.0f;
            planeActor.objPosition.Z = 0.0f;
            planeActor.objOrientation = Quaternion.Identity;
            planeActor.objIsSurreal = true;
            planeActor.objMass = 1000.0f;

            // Each box loads its assets through this same ContentManager, which returns cached
            // assets on repeated loads, and adds its own actor to the scene.
            for (int i = 0; i < 75; i++)
            {
                BoxObject newBox = new BoxObject(content, scene);
                boxes.Add(newBox);
            }

            // Gravity points down the Y axis and is set after all actors exist but before the
            // first frame starts.
            scene.GravityVector = new Vector3(0.0f, -9.81f, 0.0f);
            // The first step is 0.1 s. Update waits for it before starting the regular 1/60 s
            // steps.
            scene.StartPhysicsFrame(0.1f);

            base.Initialize();
        }

        protected override void EndRun()
        {
            // Stop the processing thread before releasing the scene.
            scene.StopProcessingThread();
            scene = null;
            base.EndRun();
        }


        #region Graphics Content Loading/Unloading
        /// <summary>
        /// Load graphics content.
        /// </summary>
        protected override void LoadContent()
        {   
            // No Managed Content To Load (At The Moment...)
        }

        /// <summary>
        /// Unload graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Releases everything loaded through this manager, including the assets loaded by each
            // BoxObject.
            content.Unload();
        }
        #endregion

        /// <summary>
        /// <see cref="Microsoft.Xna.Framework.Game.Update(GameTime)"/>
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // Waits for the frame started by Initialize or the previous Update, so a new frame
            // never begins before the last one finishes.
            scene.WaitForPhysicsFrame(-1);
            // The step is a fixed 1/60 s and does not use gameTime.
            scene.StartPhysicsFrame(1.0f / 60.0f);
            
            base.Update(gameTime);
        }

        /// <summary>
        /// <see cref="Microsoft.Xna.Framework.Game.Draw(GameTime)"/>
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);
            
            // The camera sits at (10, 5, 10) looking at the origin. The 60° field of view is PI/3,
            // and the aspect ratio comes from the window; for example, 800x600 gives 1.333. The
            // clip range runs from 1 to 1000.
            Matrix viewMatrix = Matrix.CreateLookAt(new Vector3(10.0f, 5.0f, 10.0f), Vector3.Zero, Vector3.Up);
            Matrix projMatrix = Matrix.CreatePerspectiveFieldOfView((float)Math.PI / 3,
                (float)Window.ClientBounds.Width / (float)Window.ClientBounds.Height,
                1.0f, 1000.0f);
            // Computed once per frame and passed by ref to every box.
            Matrix viewProj = viewMatrix * projMatrix;

            // The plane's world matrix is built in the same rotation-then-translation order as
            // BoxObject.Render.
            Matrix.CreateFromQuaternion(ref planeActor.objOrientation, out orientMatrix);
            Matrix.CreateTranslation(ref planeActor.objPosition, out transMatrix);
            Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);
            Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);                        

            // Apply The Matrix To The Shader Uniform
            worldViewProjParam.SetValue(worldViewProjMatrix);

            // Apply The Texture To The Shader Uniform 
            diffuseMapParam.SetValue(planeTexture);
            
            // Render The Model (What Else Did You Expect?)
            foreach (ModelMesh mesh in planeModel.Meshes)
            {
                mesh.Draw();
            }

            // Boxes are drawn after the plane. Each one resets both shader parameters before
            // drawing its meshes.
            for (int i = 0; i < boxes.Count; i++)
            {
                boxes[i].Render(ref viewProj);
            }            

            base.Draw(gameTime);
        }

        GraphicsDeviceManager graphics;
        ContentManager content;

        /// <summary>
        /// Scratch matrices reused by Draw as out targets for the plane's transform.
        /// </summary>
        Matrix worldMatrix;
        Matrix transMatrix;
        Matrix orientMatrix;
        Matrix worldViewProjMatrix;

        // Model Data
        private PhysicsScene scene = null;

        private Model planeModel = null;        
        private PhysicsActor planeActor = null;
        Texture planeTexture = null;

        Effect genericShader = null;
        EffectParameter worldViewProjParam = null;
        EffectParameter diffuseMapParam = null;

        /// <summary>
        /// Filled in Initialize, and Draw renders the boxes in insertion order.
        /// </summary>
        List<BoxObject> boxes = null;
    }
}
