/*
 * Runs a sphere physics demo. Initialize builds a scene of 75 spheres aimed roughly at the origin,
 * loads the sphere model, texture and shader, starts the scene's processing thread and launches a
 * first 0.01 second frame. Each Update waits for the pending physics frame, applies any keyboard
 * force, then starts the next frame with the elapsed game time, so physics runs between updates.
 * Draw renders every actor from a fixed camera. EndRun stops the processing thread.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using Symbiosis.Physics;

namespace SphereTest1_Windows
{
	public class SphereTestGame : Game
	{
        GraphicsDeviceManager graphics;
        ContentManager content;
		
        PhysicsScene scene = null;
        PhysicsActor[] actors = null;
		uint numActors = 0;

		Texture texture = null;
		Model model = null;
		Effect effect = null;
		EffectParameter worldViewProjParam = null;
		EffectParameter diffuseMapParam = null;
		PhysicsGlobalEffect physicsEffect = null;

		public SphereTestGame()
			: base()
        {
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(Services);
		}

		protected override void Initialize()
        {
			graphics.SynchronizeWithVerticalRetrace = true;
			graphics.ApplyChanges();

			scene = new PhysicsScene();
			numActors = 75;
			actors = new PhysicsActor[numActors];
			System.Random random = new System.Random();
			for ( int i = 0; i < numActors; ++i )
            {
				actors[i] = scene.CreateActor(null);
				// Each coordinate falls in [0, 50), so the spheres start inside a 50-unit cube in
				// the positive octant.
				actors[i].Position = new Vector3( (float)random.NextDouble() * 50, (float)random.NextDouble() * 50, (float)random.NextDouble() * 50);
				// Points each sphere's velocity toward the origin; the next line scales its length
				// to somewhere in [0, 1).
				actors[i].Velocity = Vector3.Normalize(-actors[i].Position);
				actors[i].Velocity *= (float)random.NextDouble() * 1;
				actors[i].CollisionSphereRadius = 2;
				actors[i].Mass = (float)random.NextDouble() * 4;
				actors[i].Active = true;
            }
			
			model    = content.Load<Model>( "Data/Models/sphere" );
			texture  = content.Load<Texture>( "Data/Textures/body" );
			effect   = content.Load<Effect>( "Data/Shaders/player" );
			foreach ( ModelMesh mesh in model.Meshes )
			{
				foreach ( ModelMeshPart part in mesh.MeshParts )
				{
					part.Effect = effect;
				}
			}
			// Parameters are found by semantic, not by name.
			worldViewProjParam = effect.Parameters.GetParameterBySemantic( "WORLDVIEWPROJECTION" );
			diffuseMapParam    = effect.Parameters.GetParameterBySemantic( "DIFFUSE_MAP" );
			
			scene.StartProcessingThread();
			scene.StartPhysicsFrame(0.01f);
			
            base.Initialize();
        }

		protected override void EndRun()
		{
			scene.StopProcessingThread();
			scene = null;
			base.EndRun();
		}

		protected override void LoadContent()
        {
        }

        protected override void UnloadContent()
        {
            content.Unload();
        }
        
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();
			
			// Waits for the frame started in Initialize or the previous Update to finish before
			// actors are changed.
			scene.WaitForPhysicsFrame(0);

			if ( Keyboard.GetState().IsKeyDown( Keys.W ) )
				actors[1].ApplyForceCenterOfMass( new Vector3( 0, 10, 0 ) );
			
			scene.StartPhysicsFrame( GameTimeToDelta( gameTime ) );

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);

			Matrix viewProj =	Matrix.CreateLookAt( new Vector3( 40, 30, 40 ), Vector3.Zero, Vector3.UnitY ) *
								Matrix.CreatePerspectiveFieldOfView( MathHelper.ToRadians( 45.0f ), (float)Window.ClientBounds.Width / (float)Window.ClientBounds.Height, 1.0f, 1000.0f );

			diffuseMapParam.SetValue( texture );

			for ( uint i = 0; i < numActors; ++i )
			{
				// XNA uses row vectors, so the rotation applies first, then the translation, then
				// view and projection.
				Matrix world = Matrix.CreateFromQuaternion( actors[i].Orientation ) * Matrix.CreateTranslation( actors[i].Position ) * viewProj;
				worldViewProjParam.SetValue( world );
				foreach ( ModelMesh mesh in model.Meshes )
				{
					mesh.Draw();
				}
			}

            base.Draw(gameTime);
        }

		private float GameTimeToDelta( GameTime time )
		{
			// A tick is 100 nanoseconds, so 10,000,000 ticks make one second. For example, 166,667
			// ticks give about 0.0167 seconds.
			return (float)time.ElapsedGameTime.Ticks / 10000000.0f;
		}

		private void CollisionDelegate( PhysicsActor actor, ActorCollisionEventType eventType )
		{
		}
	}
}
