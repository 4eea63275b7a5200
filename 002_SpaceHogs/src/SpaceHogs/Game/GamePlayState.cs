/*
 * Runs a play session: it builds the game world for the chosen player model, advances it each
 * update, renders it from the player's chase camera and then overlays a heads-up display.
 * EnterState must run first, because it creates the world, the sprite batch and every HUD texture
 * and position that the later calls read. HUD positions are kept as fractions of a 640x480 layout
 * and multiplied by the back buffer size when drawn, so the display scales with resolution. Render
 * draws the 3D scene in panel 0, PostProcess draws sprites and text on top, and LeaveState
 * destroys the world.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpaceHogs.Renderer;
using SpaceHogs.World;

namespace SpaceHogs.Game
{
    /// <summary>
    /// Gameplay state
    /// </summary>
    public class GamePlayState : IGameState
    {
        private RenderSystem renderer;

        #region World Variables
        private Matrix worldMatrix = Matrix.Identity;
        private Matrix viewMatrix = Matrix.Identity;
        
        /// <summary>
        /// Created anew on each EnterState from playerModel, and torn down in LeaveState.
        /// </summary>
        private GameWorld world;

        private Player player;
        /// <summary>
        /// Filled by the player's ChaseCam each frame and combined with projMatrix into
        /// viewProjMatrix, which is the matrix the world renders with.
        /// </summary>
        private Matrix playerViewMatrix;

        private Matrix projMatrix;
        private Matrix viewProjMatrix;

        private string playerModel;
        #endregion

        #region GUI
        
        // UI sprite batch and texture references
        SpriteBatch batch = null;
        
        Texture2D lifeBarTexture;
        /// <summary>
        /// Like the other Vector2 and Vector3 positions below except scorePos, this holds fractions
        /// of the 640x480 layout, not pixels.
        /// </summary>
        Vector2 lifeBarPos;

        Vector2 laserLifeBarPos;
        Vector2 tbeamLifeBarPos;

        Color lifeBarForeground;

        Vector3 missileIndPos;
        Texture2D missileIndTexture;

        //reticle
        Texture2D reticleTexture;
        Vector2 reticlePos;


        Texture2D guiEdgeTexture;
        Vector2 guiEdgePos;

        //HUD stuff
        Texture2D hudTexture;

        
        Texture2D lifeTexture;
        Texture2D lasersTexture;
        Texture2D tractorTexture;

        Vector2 lifeOverlayPos;
        Vector2 lasersOverlayPos;
        Vector2 tractorOverlayPos;

        /// <summary>
        /// Derived from missileIndPos in EnterState, so moving the missile row also moves this row.
        /// </summary>
        Vector2 gravityChargePos;

        /// <summary>
        /// Unlike the other positions, these are plain numbers passed straight to DrawText, not
        /// layout fractions.
        /// </summary>
        Vector2 scorePos;

        Texture2D lifeOverlayTexture;
        Texture2D lasersOverlayTexture;
        Texture2D tractorOverlayTexture;


        Texture2D gravityChargeTexture;

        #endregion

        public GamePlayState( string playerModel )
        {
            this.playerModel = playerModel;
        }

        public void EnterState()
        {
            // Initialize object references
            renderer = SpaceHogsGame.Instance.Renderer;
            // GameWorld receives the model name here; the player entity is read from the world
            // rather than built in this class.
            world = new GameWorld( playerModel );

            player = world.PlayerEntity;
            world.PlayerEntity = player;
            // Adds the player entity to the world before the first Update runs.
            world.InsertEntity( player );
            renderer.SetNumViewPanels( 1, true );

            batch = new SpriteBatch(renderer.Device);
            
            /*
             * UI stuff
             * 
             * set up all the texture locations and stuffs
             */
            lifeBarTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/lifeBar" );
            /* some explanation about this...
             * the screen is considered 1x1 for rendering. so to get the thing where
             * I want it I need it in this space. 
             * 
             * for example: the life bar texture is 300x40. I want it drawn with 20 pixels
             * offset from the right and bottom. 640x480 is my screen coords. and you can see
             * then how I get that 
             */
            lifeBarPos.X = ( ( 640 - lifeBarTexture.Width - 20 ) / 640.0f );
            // With a 40-pixel-tall bar, Y = (480 - 40 - 20) / 480 = 420/480 = 0.875, and with a
            // 300-pixel-wide bar X = (640 - 300 - 20) / 640 = 0.5; the subtraction is done in
            // integers before the float divide.
            lifeBarPos.Y = ( ( 480 - lifeBarTexture.Height - 20 ) / 480.0f );

            laserLifeBarPos.X = ((640 - lifeBarTexture.Width - 20 ) / 640.0f);
            // Stacks the laser bar one bar height plus 10 layout pixels above the life bar: with a
            // 40-pixel bar this gives (480 - 80 - 30) / 480 ≈ 0.771.
            laserLifeBarPos.Y = ( ( 480 - lifeBarTexture.Height * 2 - 30 ) / 480.0f );

            tbeamLifeBarPos.X = ( ( 640 - lifeBarTexture.Width - 20 ) / 640.0f );
            // Moves up one more step for the tractor beam bar: (480 - 120 - 40) / 480 ≈ 0.667 with
            // a 40-pixel bar.
            tbeamLifeBarPos.Y = ( ( 480 - lifeBarTexture.Height * 3 - 40 ) / 480.0f );

            missileIndPos.X = 470f / 640f;
            // Converts layout pixel 470,395 to fractions; the missile icons are drawn rightwards
            // from here.
            missileIndPos.Y = 395f / 480f;

            lifeBarForeground = new Color( 0, 175, 255, 255 );            


            missileIndTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/missiles" );

            gravityChargeTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/gravitycharge" );

            reticleTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/reticle" );
            // Centres the reticle by taking half its layout-fraction size off the middle, so a
            // 64-pixel-wide texture gives 0.5 - 0.1/2 = 0.45.
            reticlePos.X = 0.5f - ( ( (float)reticleTexture.Width / 640.0f ) / 2.0f );
            reticlePos.Y = 0.5f - ( ( (float)reticleTexture.Height / 480.0f ) / 2.0f );

            hudTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/hud" );

            guiEdgeTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/EdgeMetal" );
            guiEdgePos.X = ( ( 640 - guiEdgeTexture.Width - 20 ) / 640.0f );
            // Uses the same 20-pixel right and bottom margin as the life bar; the meter textures
            // and overlays are all placed relative to this edge frame.
            guiEdgePos.Y = ( ( 480 - guiEdgeTexture.Height - 20 ) / 480.0f );

            lifeTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/life" );

            lasersTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/lasers" );
            
            tractorTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/tractor" );

            lifeOverlayTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/lifeOverlay" );
            lasersOverlayTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/lasersOverlay" );
            tractorOverlayTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>( "Data/Textures/UI/tractoroverlay" );

            //line up with the meter things
            lifeOverlayPos.X = guiEdgePos.X + 4 / 640.0f;
            // These offsets are 4 pixels across and 4 pixels down in the 640x480 layout, which
            // lines the overlay up with the meters in the edge texture.
            lifeOverlayPos.Y = guiEdgePos.Y + 4 / 480.0f;

            tractorOverlayPos.X = lifeOverlayPos.X;
            tractorOverlayPos.Y = lifeOverlayPos.Y + (float)lifeOverlayTexture.Height / 480.0f;

            // 0.005 of the width is 3.2 layout pixels, a slightly smaller inset than the 4 pixels
            // used for the life overlay.
            lasersOverlayPos.X = guiEdgePos.X + 0.005f;
            // Places the lasers overlay at the bottom of the edge texture, raised by its own
            // height plus 5 layout pixels.
            lasersOverlayPos.Y = guiEdgePos.Y + (float)guiEdgeTexture.Height / 480.0f - (float)lasersOverlayTexture.Height / 480.0f - 5 / 480.0f;

            gravityChargePos.X = missileIndPos.X;
            // Puts the gravity charge row 15 layout pixels above the missile row.
            gravityChargePos.Y = missileIndPos.Y - 15 / 480.0f;

            scorePos.X = 30;
            scorePos.Y = 440;
            
            //end of UI stuff

            //make sure input is cleared
            InputHelper.Reset();
        }

        public void LeaveState()
        {
            // Frees the world built in EnterState; the sprite batch is kept until Dispose.
            world.DestroyWorld();
        }

        public void Update( float delta )
        {
            /* Handle Game Logic */
            InputHelper.UpdateGamePadOne();
            // Both devices are refreshed before the world steps and before the exit check reads
            // them.
            InputHelper.UpdateKeyboard();

            world.Update( delta );

            /* Handle User Input */
            if( InputHelper.WasButtonPressed( InputHelper.GamePadButtonState.BACK ) ||
                InputHelper.WasKeyPressed( Keys.Escape ) )
            {
                // Back on the pad or Escape abandons the session for the main menu; the world has
                // already run this step's update.
                SpaceHogsGame.Instance.SetState( new MainMenuState() );
            }
        }

        public void Render()
        {
            /* Render Game World */
            renderer.BeginPanelFrame( 0 );
            
            // Clears the colour to black and the depth to 1, the far value, so each frame starts
            // with an empty depth buffer inside panel 0.
            renderer.Device.Clear( ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0 );

            renderer.Device.DepthStencilState = DepthStencilState.Default;
            // Turns depth testing on and blending off for the 3D scene, undoing the disabled depth
            // that PostProcess leaves behind.
            renderer.Device.BlendState = BlendState.Opaque;
            
            // Calculate view/projection matrices
            Matrix.CreatePerspectiveFieldOfView( (float)Math.PI / 4.0f,
                (float)SpaceHogsGame.Instance.Window.ClientBounds.Width /
                (float)SpaceHogsGame.Instance.Window.ClientBounds.Height,
                1.0f,
                300000.0f,
                out projMatrix );

            // The projection above uses a 45-degree field of view (PI / 4), the window's
            // width-to-height aspect and a depth range from 1 to 300000; the chase camera then
            // supplies the view for this frame.
            player.ChaseCam( out playerViewMatrix );

            // Multiplies view by projection in that order, matching XNA's row-vector convention,
            // so the world gets one matrix that takes world space straight to clip space.
            Matrix.Multiply( ref playerViewMatrix, ref projMatrix, out viewProjMatrix );

            world.Render( ref viewProjMatrix );
            
            renderer.EndPanelFrame();
        }

        #region Main Loop
        /// <summary>
        /// heads up display post processing stuff
        /// </summary>
        public void PostProcess()
        {
            /* Draw the user interface */
            SpaceHogsGame.Instance.Renderer.Device.DepthStencilState = DepthStencilState.None;
            
            // Immediate mode draws each sprite in call order, so later draws land on top. Depth
            // was switched off just before, so the scene hides none of the HUD.
            batch.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend );

            Color healthColor;
            if ( player.life < 0.25f ) 
                healthColor = new Color( 255, 0, 0, 255 );
            else if ( player.life < 0.5f ) 
                healthColor = new Color( 255, 255, 0, 255 );
            else
                healthColor = lifeBarForeground;
                        

            batch.Draw( hudTexture, new Rectangle(0, 0, renderer.Device.PresentationParameters.BackBufferWidth, renderer.Device.PresentationParameters.BackBufferHeight), Color.White);

            // The life, lasers and tractor meter images share the edge frame's rectangle, each
            // tinted a different colour. Fractions are turned into pixels by multiplying by the
            // back buffer size, so on a 1280x960 buffer everything is twice its layout size.
            batch.Draw( lifeTexture, new Rectangle( (int)( guiEdgePos.X * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( guiEdgePos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( (float)guiEdgeTexture.Width / 640.0f ) * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )guiEdgeTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.LimeGreen );

            batch.Draw( lasersTexture, new Rectangle( ( int )( guiEdgePos.X * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( guiEdgePos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( ( float )guiEdgeTexture.Width / 640.0f ) * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )guiEdgeTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.Purple );

            batch.Draw( tractorTexture, new Rectangle( ( int )( guiEdgePos.X * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( guiEdgePos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( ( float )guiEdgeTexture.Width / 640.0f ) * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )guiEdgeTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.CornflowerBlue );

            //laser life meter
            batch.Draw( lasersOverlayTexture, new Rectangle( ( int )( lasersOverlayPos.X * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( lasersOverlayPos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( 1.0f - Math.Max( player.laserLife / player.laserMaxLife, 0 ) ) * ( float )lasersOverlayTexture.Width / 640.0f * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )lasersOverlayTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.Black );

            //tractor life meter
            batch.Draw( tractorOverlayTexture, new Rectangle( ( int )( tractorOverlayPos.X * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( tractorOverlayPos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( 1.0f - Math.Max( player.tbeamLife / player.tbeamMaxLife, 0 ) ) * ( float )tractorOverlayTexture.Width / 640.0f * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )tractorOverlayTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.Black );

            //player life meter
            batch.Draw( lifeOverlayTexture, new Rectangle( ( int )( lifeOverlayPos.X * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( lifeOverlayPos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( 1.0f - Math.Max( player.life / player.maxLife, 0 ) ) * ( float )lifeOverlayTexture.Width / 640.0f * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )lifeOverlayTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.Black );

            // The three black overlays drawn just before this cover the spent part of each meter.
            // Each overlay's width is (1 - current / max) of its texture, and a negative ratio is
            // raised to 0 so the width never exceeds the full texture; a ratio of 0.3 blacks out
            // 0.7. The edge frame then goes over all of them.
            batch.Draw( guiEdgeTexture, new Rectangle( ( int )( guiEdgePos.X * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( guiEdgePos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( ( float )guiEdgeTexture.Width / 640.0f ) * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )guiEdgeTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.White );

            float rectX = missileIndPos.X;

            // Draws one icon per remaining missile shot; a count of zero or less draws none.
            for( int i = 0; i < player.missileShots; ++i )
            {
                batch.Draw( missileIndTexture, new Rectangle( ( int )( rectX * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( missileIndPos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( ( float )missileIndTexture.Width / 640.0f ) * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )missileIndTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.White );

                // Each step adds one icon width, so three icons 20 layout pixels wide sit at +0,
                // +20 and +40.
                rectX += ( float )missileIndTexture.Width / 640.0f;
            }

            rectX = gravityChargePos.X;
            for( int i = 0; i < player.gravityChargeCount; ++i )
            {
                batch.Draw( gravityChargeTexture, new Rectangle( ( int )( rectX * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( gravityChargePos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( ( float )gravityChargeTexture.Width / 640.0f ) * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )gravityChargeTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.White );

                rectX += ( float )gravityChargeTexture.Width / 640.0f;
            }

            //reticle
            batch.Draw( reticleTexture, new Rectangle( ( int )( reticlePos.X * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( reticlePos.Y * renderer.Device.PresentationParameters.BackBufferHeight ), ( int )( ( ( float )reticleTexture.Width / 640.0f ) * renderer.Device.PresentationParameters.BackBufferWidth ), ( int )( ( ( float )reticleTexture.Height / 480.0f ) * renderer.Device.PresentationParameters.BackBufferHeight ) ), Color.White );
            
            batch.End();            

            Vector2 pos = new Vector2{
                X = 330, Y = 20
            };
            // Draws the current level centred on 330,20, taken from the world's powerup manager.
            renderer.DrawText( "Level:" + world.powerupManager.currLevel.ToString(), ref pos, RenderSystem.TextJustify.Center, Color.Blue );

            pos.X = 595;
            pos.Y = 425;
            renderer.DrawText( world.PlayerEntity.multiplier.ToString(), ref pos, RenderSystem.TextJustify.Center, Color.LimeGreen );

            pos = scorePos;
            renderer.DrawText( "Score:" + world.PlayerEntity.score.ToString(), ref pos, RenderSystem.TextJustify.Left, Color.White );

            pos.X = 20;
            pos.Y = 20;
            renderer.DrawText( "Lives:" + ( world.PlayerEntity.remainingLives ), ref pos, RenderSystem.TextJustify.Left, Color.White );

            /*
             * Boss life bar UI
             */
            if ( world.bossLifeBarRef != null )
            {
                world.bossLifeBarRef.Render();
                // Restores opaque blending after the boss bar has drawn, whatever state it left
                // behind.
                SpaceHogsGame.Instance.Renderer.Device.BlendState = BlendState.Opaque;
            }

            // The reference is cleared after every HUD pass, so the boss bar shows next frame only
            // if the world sets it again.
            world.bossLifeBarRef = null;

            // The world's own post-process pass runs last, after the HUD and the boss bar.
            world.RenderPostProcess();
            
            renderer.Device.BlendState = BlendState.Opaque;
        }

        #endregion

        public void Dispose()
        {
            // Only the sprite batch is released here; textures loaded through the content manager
            // stay with it, and LeaveState frees the world.
            batch.Dispose();
        }
    }
}
