/*
 * Renders the game as one, two or four offscreen panels and puts them on screen each frame, and
 * also draws bitmap-font text. The constructor must run first; SetNumViewPanels then sets the
 * panel count, the panel size and the HDR flag, and allocates one render target per panel. Callers
 * then route drawing into each panel with BeginPanelFrame. FinishFrame either composites every
 * panel onto the back buffer with SpriteBatch, or, in HDR mode, runs panel 0 through bright-pass,
 * downsample, vertical blur, horizontal blur and reconstruct passes via RenderFullScreen. DrawText
 * works in a virtual 640x480 space that is scaled to the back buffer.
 */
#region Using
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SpaceHogs.Game;
#endregion

namespace SpaceHogs.Renderer
{
    /// <summary>
    /// This is the class that manages the rendering of the game.  It allows for multiple viewports and also
    /// provides some rutines to make life easier.
    /// 
    /// After RenderSystem is binded with the Game Engine, there are two steps necessary to render a frame:
    /// Set up the views using SetNumViewPanels and BeginPanelFrame, render the stuff you gotta render using
    /// the XNA API directly, clean the panel frame buffer using EndPanelFrame and the ful frame using FinishFrame.
    /// </summary>
    public class RenderSystem
    {
        #region Members

        #region Core
        GraphicsDeviceManager graphicsManager;  // Rendering device manager.

        /// <summary>
        /// Its length is numRenderTargets, so it holds four targets when three panels are
        /// requested; index 0 is the only panel the HDR path reads.
        /// </summary>
        RenderTarget2D[] renderTargets;     // The render targets for each panel
        int numRenderTargets;               // Keeps track of the number of render targets.
        int currentRenderTarget;            // Keeps track of the current render target.
        SurfaceFormat renderTargetFormat;   // Render target format, as required by SetNumViewPanels.

        int panelWidth;                     // Width of the render panels, calculated based of the number of panels.
        int panelHeight;                    // Guess what this is?

        /// <summary>
        /// When set, FinishFrame clears the extra fourth target to black, so the bottom-right
        /// quarter of the 2x2 grid stays empty.
        /// </summary>
        bool ignoreLastPanel;               // In case of (clean) three players display, this eats up the last panel.
        #endregion
    
        #region HDR
        bool useHDR; // In case this renderer is to support HDR rendering.

        // 6 targets for luminance evaluation
        RenderTarget2D[] hdrLuminanceTargets;
        /// <summary>
        /// Used as the count of luminance targets, whose sides grow by a factor of three: 1, 3, 9,
        /// 27, 81 and 243 pixels.
        /// </summary>
        int numLuminanceTargets = 6;

        Effect hdrLuminanceEffect;
        EffectParameter hdrLuminanceSourceParam;
        EffectParameter hdrLuminanceOffsets2x2Param;
        EffectParameter hdrLuminanceOffsets3x3Param;

        /// <summary>
        /// SetNumViewPanels replaces this with SurfaceFormat.Color whenever HDR is enabled.
        /// </summary>
        SurfaceFormat hdrLuminanceFormat = SurfaceFormat.Rg32;

        // Down-sampling and bright-pass filtering effects.
        Effect hdrDownSampleEffect;
        EffectParameter hdrDownSampleSourceParam;
        EffectParameter hdrDownSampleOffsetsDownSampleParam;
        EffectParameter hdrDownSampleOffsetsBrightPassParam;
        EffectParameter hdrDownSampleOffsetsVertBlurParam;
        EffectParameter hdrDownSampleOffsetsHorizBlurParam;
        EffectParameter hdrDownSampleBrightPassThresholdParam;
        EffectParameter hdrDownSampleGaussianBlurOffsets;
        EffectParameter hdrDownSampleGaussianBlurWeights;

        // Reconstruct targets;
        Effect hdrReconstructEffect;
        EffectParameter hdrReconstructSourceParam;
        EffectParameter hdrReconstructBlurParam;
        EffectParameter hdrReconstructLumParam;
        EffectParameter hdrReconstructExposureParam;
        EffectParameter hdrReconstructInvBlurWidthParam;
        EffectParameter hdrReconstructInvBlurHeightParam;
        EffectParameter hdrReconstructGaussianScalar;

        // Miscellaneous stuff
        VertexDeclaration decl;

        // Render targets.
        RenderTarget2D hdrBrightPassTarget;
        /// <summary>
        /// Half the back buffer in each dimension, so a 1280x720 back buffer gives 640x360 for this
        /// target and for both blur targets.
        /// </summary>
        RenderTarget2D hdrDownSampleTarget;
        RenderTarget2D hdrVerticalBlurTarget;
        RenderTarget2D hdrHorizontalBlurTarget;

        // Full screen quad for processing.
        Model fullScreenQuad;

        // Dimensions of the all targets;
        int hdrbrightPassWidth;
        int hdrBrightPassHeight;
        int hdrDownSampleWidth;
        int hdrDownSampleHeight;
        #endregion

        #region Text Rendering
        /// <summary>
        /// The font glyphs sit in a 16 by 8 grid of equal cells, so the constructor derives the
        /// cell size from the texture size.
        /// </summary>
        RenderTarget2D  backBuffer;
        Texture2D       fontTexture; // Font texture for ascii text rendering;
        int             charWidth;   // Precalculated character width from the texture.
        int             charHeight;  // Precalculated character height from the texture.
        #endregion

        #region Misc
        /// <summary>
        /// Shared by DrawText and by the non-HDR path of FinishFrame; each of them runs its own
        /// Begin/End pair.
        /// </summary>
        SpriteBatch fontBatch;              // Draws the text, and composes the panels in FinishFrame.
        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Base initializer.
        /// </summary>
        public RenderSystem()
        {
            // Binds the device manager to the game singleton and asks for a 1280x720 windowed back
            // buffer with vertical sync and a 24-bit depth, 8-bit stencil buffer.
            graphicsManager = new GraphicsDeviceManager(SpaceHogsGame.Instance);
            graphicsManager.PreferredBackBufferWidth = 1280;
            graphicsManager.PreferredBackBufferHeight = 720;
            graphicsManager.IsFullScreen = false;
            graphicsManager.SynchronizeWithVerticalRetrace = true;

            graphicsManager.SynchronizeWithVerticalRetrace = true;
            graphicsManager.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            // ApplyChanges runs before the code below reads graphicsManager.GraphicsDevice to
            // build the SpriteBatch.
            graphicsManager.ApplyChanges();

            fontTexture = SpaceHogsGame.Instance.Content.Load<Texture2D>("Data/Textures/UI/text3reallySmall");
            // The character code picks the cell in DrawText. For example, 'A' (65) gives column 65
            // % 16 = 1 and row 65 / 16 = 4. A 256x128 texture gives 16x16 cells.
            charWidth = fontTexture.Width / 16;
            charHeight = fontTexture.Height / 8;

            this.fontBatch = new SpriteBatch(graphicsManager.GraphicsDevice);
            // This layout has to match FSQuadVertex field for field: a float4 position at byte 0
            // and a float2 texture coordinate at byte 16, which makes a 24-byte stride.
            // RenderFullScreen passes it to DrawUserPrimitives.
            this.decl = new VertexDeclaration(new VertexElement[]
                { 
                    new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.Position, 0), // 16 + 2 * 4
                    new VertexElement(16, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
                } 
            );
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Determines the number of panels to be rendered and whether the GFX Card available supports
        /// HDR Rendering.
        /// </summary>
        /// <param name="numPanels">Number of panels to be rendered in range [1,4].</param>
        /// <param name="hdr">True if HDR is to be provided.</param>
        public void SetNumViewPanels(int numPanels, bool hdr)
        {
            // Stores the requested count before the three-panel case below raises it to four.
            numRenderTargets = numPanels;
            useHDR = hdr;

            // No need to be Mutually initialized, since SetNumPanels is called before
            // any rendering takes place.
            if (hdr)
            {
                // Panel targets use 16-bit float channels in HDR mode, so brightness above 1 can
                // reach the bright-pass and reconstruct passes.
                renderTargetFormat = SurfaceFormat.HalfVector4;
                numLuminanceTargets = 6;
                hdrLuminanceFormat = SurfaceFormat.Color;
                // The bright-pass target matches the back buffer, and the downsample size is half
                // of it using integer division. For example, 1280x720 gives 640x360.
                hdrbrightPassWidth = graphicsManager.GraphicsDevice.PresentationParameters.BackBufferWidth;
                hdrBrightPassHeight = graphicsManager.GraphicsDevice.PresentationParameters.BackBufferHeight;
                hdrDownSampleWidth = hdrbrightPassWidth / 2;
                hdrDownSampleHeight = hdrBrightPassHeight / 2;
            }
            else
            {
                renderTargetFormat = SurfaceFormat.Color;
            }

            // Three panels are laid out as a full 2x2 grid, and the fourth cell is allocated but
            // marked to be ignored.
            if (numRenderTargets == 3)
            {
                // -- Clean 3 player mode: 4 viewports ---

                numRenderTargets += 1;
                ignoreLastPanel = true;
            }
            else
            {
                ignoreLastPanel = false;
            }

            renderTargets = new RenderTarget2D[numRenderTargets];

            // Sizing uses the original numPanels and the window client bounds. For a 1280x720
            // window: one panel is 1280x720, two stacked panels are 1280x360 each, and three or
            // four panels are 640x360 each.
            if (numPanels == 1)
            {
                panelWidth = SpaceHogsGame.Instance.Window.ClientBounds.Width;
                panelHeight = SpaceHogsGame.Instance.Window.ClientBounds.Height;
            }
            else if (numPanels == 2)
            {
                panelWidth = SpaceHogsGame.Instance.Window.ClientBounds.Width;
                panelHeight = SpaceHogsGame.Instance.Window.ClientBounds.Height / 2;
            }
            else if (numPanels == 3 || numPanels == 4)
            {
                panelWidth = SpaceHogsGame.Instance.Window.ClientBounds.Width / 2;
                panelHeight = SpaceHogsGame.Instance.Window.ClientBounds.Height / 2;
            }
            else
            {
                // The count, HDR flag, format and target array have already been overwritten by
                // this point, so a call with a bad count leaves them changed.
                throw new Exception("SetNumViewPanels: numPanels must be in the range [1-4].");
            }

            // Allocates the render targets.
            for (int i = 0; i < numRenderTargets; ++i)
            {
                // Each panel gets its own depth-stencil buffer, so depth from one panel does not
                // affect another.
                renderTargets[i] = new RenderTarget2D(graphicsManager.GraphicsDevice, panelWidth, panelHeight, false, renderTargetFormat, DepthFormat.Depth24Stencil8);
            }

            // Allocates the necessary HDR resources.
            if (useHDR)
            {
                // The side length starts at 1 and triples each iteration, so the six luminance
                // targets run from 1x1 up to 243x243.
                int size = 1;
                hdrLuminanceTargets = new RenderTarget2D[numLuminanceTargets];
                for (int i = 0; i < numLuminanceTargets; ++i)
                {
                    hdrLuminanceTargets[i] = new RenderTarget2D(graphicsManager.GraphicsDevice, size, size, false, hdrLuminanceFormat, DepthFormat.Depth24Stencil8);
                    size *= 3;
                }

                hdrLuminanceEffect = SpaceHogsGame.Instance.Content.Load<Effect>("Data/Shaders/HDR/HDR_Luminance");
                // Parameters are looked up by semantic, so the shader files must declare these
                // exact semantic strings.
                hdrLuminanceSourceParam         = hdrLuminanceEffect.Parameters.GetParameterBySemantic("HDR_SOURCE_SAMPLER");
                hdrLuminanceOffsets2x2Param     = hdrLuminanceEffect.Parameters.GetParameterBySemantic("HDR_LUMINANCE_OFFSETS_2X2");
                hdrLuminanceOffsets3x3Param     = hdrLuminanceEffect.Parameters.GetParameterBySemantic("HDR_LUMINANCE_OFFSETS_3X3");

                hdrBrightPassTarget = new RenderTarget2D(graphicsManager.GraphicsDevice, hdrbrightPassWidth, hdrBrightPassHeight, false, renderTargetFormat, DepthFormat.Depth24Stencil8);
                hdrDownSampleTarget = new RenderTarget2D(graphicsManager.GraphicsDevice, hdrDownSampleWidth, hdrDownSampleHeight, false, renderTargetFormat, DepthFormat.Depth24Stencil8);
                hdrVerticalBlurTarget = new RenderTarget2D(graphicsManager.GraphicsDevice, hdrDownSampleWidth, hdrDownSampleHeight, false, renderTargetFormat, DepthFormat.Depth24Stencil8);
                hdrHorizontalBlurTarget = new RenderTarget2D(graphicsManager.GraphicsDevice, hdrDownSampleWidth, hdrDownSampleHeight, false, renderTargetFormat, DepthFormat.Depth24Stencil8);

                hdrDownSampleEffect = SpaceHogsGame.Instance.Content.Load<Effect>("Data/Shaders/HDR/HDR_DownSample");
                hdrDownSampleSourceParam                = hdrDownSampleEffect.Parameters.GetParameterBySemantic("HDR_SOURCE_SAMPLER");
                hdrDownSampleOffsetsDownSampleParam     = hdrDownSampleEffect.Parameters.GetParameterBySemantic("HDR_DOWNSAMPLE_OFFSETS");
                hdrDownSampleOffsetsBrightPassParam     = hdrDownSampleEffect.Parameters.GetParameterBySemantic("HDR_BRIGHTPASS_OFFSETS");
                hdrDownSampleOffsetsVertBlurParam       = hdrDownSampleEffect.Parameters.GetParameterBySemantic("HDR_VERTICAL_BLUR_OFFSETS");
                hdrDownSampleOffsetsHorizBlurParam      = hdrDownSampleEffect.Parameters.GetParameterBySemantic("HDR_HORIZONTAL_BLUR_OFFSETS");
                hdrDownSampleBrightPassThresholdParam   = hdrDownSampleEffect.Parameters.GetParameterBySemantic("HDR_BRIGHTPASS_THRESHOLD");
                hdrDownSampleGaussianBlurOffsets        = hdrDownSampleEffect.Parameters.GetParameterBySemantic("HDR_GAUSSIAN_BLUR_OFFSETS");
                hdrDownSampleGaussianBlurWeights        = hdrDownSampleEffect.Parameters.GetParameterBySemantic("HDR_GAUSSIAN_BLUR_WEIGHTS");

                hdrReconstructEffect = SpaceHogsGame.Instance.Content.Load<Effect>("Data/Shaders/HDR/HDR_Reconstruct");
                hdrReconstructSourceParam       = hdrReconstructEffect.Parameters.GetParameterBySemantic("HDR_SOURCE_SAMPLER");
                hdrReconstructBlurParam         = hdrReconstructEffect.Parameters.GetParameterBySemantic("HDR_BLUR_SAMPLER");
                hdrReconstructLumParam          = hdrReconstructEffect.Parameters.GetParameterBySemantic("HDR_LUMINANCE_SAMPLER");
                hdrReconstructExposureParam     = hdrReconstructEffect.Parameters.GetParameterBySemantic("HDR_EXPOSURE");
                hdrReconstructInvBlurWidthParam = hdrReconstructEffect.Parameters.GetParameterBySemantic("HDR_INVERSE_BLUR_WIDTH");
                hdrReconstructInvBlurHeightParam = hdrReconstructEffect.Parameters.GetParameterBySemantic("HDR_INVERSE_BLUR_HEIGHT");
                hdrReconstructGaussianScalar    = hdrReconstructEffect.Parameters.GetParameterBySemantic("HDR_GAUSSIAN_SCALAR");

                fullScreenQuad = SpaceHogsGame.Instance.Content.Load<Model>("Data/Models/HDR/FullScreenQuad");
            }
        }

        /// <summary>
        /// Once you're done rendering all panels and are ready to present the frame,
        /// call FinishFrame.  It will take care of putting everything together and clean up.
        /// </summary>
        public void FinishFrame()
        {
            // Runs even in HDR mode. The extra panel is bound, cleared to black and released
            // before any compositing.
            if (ignoreLastPanel)
            {
                // Skip panel.
                this.BeginPanelFrame(numRenderTargets - 1);
                graphicsManager.GraphicsDevice.Clear(Color.Black);
                EndPanelFrame();
            }

            // The HDR path uses only renderTargets[0] as its scene source, and it returns before
            // the SpriteBatch composite below.
            if (useHDR)
            {
                // Turns off culling and depth testing so the screen-aligned quad drawn by
                // RenderFullScreen is never culled or depth-rejected.
                Device.RasterizerState = RasterizerState.CullNone;
                Device.DepthStencilState = DepthStencilState.None;

                // Effect rendering.
                fullScreenQuad.Meshes[0].MeshParts[0].Effect = hdrLuminanceEffect;

                float width = 1.0f / this.renderTargets[0].Width;
                float height = 1.0f / this.renderTargets[0].Height;
                Vector4[] sampleOffsets = new Vector4[4];
                sampleOffsets[0].X = -0.5f * width;
                sampleOffsets[0].Y =  0.5f * height;

                sampleOffsets[1].X =  0.5f * width;
                sampleOffsets[1].Y =  0.5f * height;

                sampleOffsets[2].X = -0.5f * width;
                sampleOffsets[2].Y = -0.5f * height;

                sampleOffsets[3].X =  0.5f * width;
                sampleOffsets[3].Y = -0.5f * height;

                fullScreenQuad.Meshes[0].MeshParts[0].Effect = hdrDownSampleEffect;

                // Half-texel offsets in window space form a 2x2 pattern around each pixel. For a
                // 1280-wide window, X is ±0.5/1280.
                width = 1.0f / (float)SpaceHogsGame.Instance.Window.ClientBounds.Width;
                height = 1.0f / (float)SpaceHogsGame.Instance.Window.ClientBounds.Height;

                sampleOffsets[0].X = -0.5f * width;
                sampleOffsets[0].Y = -0.5f * height;

                sampleOffsets[1].X = -0.5f * width;
                sampleOffsets[1].Y =  0.5f * height;

                sampleOffsets[2].X =  0.5f * width;
                sampleOffsets[2].Y = -0.5f * height;

                sampleOffsets[3].X =  0.5f * width;
                sampleOffsets[3].Y =  0.5f * height;

                // The bright pass reads panel 0 and writes a full-size target. The value 0.8 is
                // passed to the shader as HDR_BRIGHTPASS_THRESHOLD.
                graphicsManager.GraphicsDevice.SetRenderTarget(hdrBrightPassTarget);

                hdrDownSampleOffsetsBrightPassParam.SetValue(sampleOffsets);
                hdrDownSampleBrightPassThresholdParam.SetValue(0.8f);
                hdrDownSampleSourceParam.SetValue(this.renderTargets[0]);

                hdrDownSampleEffect.CurrentTechnique = hdrDownSampleEffect.Techniques["HDR_BrightPass"];

                RenderFullScreen(hdrBrightPassTarget.Width, hdrBrightPassTarget.Height, hdrDownSampleEffect);

                // Sample spacing is 1.5 texels of the downsample target. For a width of 640, a
                // step is 1.5/640.
                width = 1.0f / (float)this.hdrDownSampleWidth * 1.5f;
                height = 1.0f / (float)this.hdrDownSampleHeight * 1.5f;

                Vector4[] downsampleOffsets = new Vector4[16];
                int tmpIndex = 0;
                // With x and y in -2..1, (x + 0.5) gives -1.5, -0.5, 0.5 and 1.5 steps, a 4x4 grid
                // centred on the pixel. Indices fill as (x + 2) * 4 + (y + 2).
                for (int x = -2; x < 2; ++x)
                {
                    for (int y = -2; y < 2; ++y)
                    {
                        downsampleOffsets[tmpIndex].X = (x + 0.5f) * width;
                        downsampleOffsets[tmpIndex].Y = (y + 0.5f) * height;
                        tmpIndex++;
                    }
                }

                // Unbinds the bright-pass target so it is no longer the output when it is set as
                // the source sampler just below.
                graphicsManager.GraphicsDevice.SetRenderTarget(null);

                hdrDownSampleOffsetsDownSampleParam.SetValue(downsampleOffsets);
                hdrDownSampleSourceParam.SetValue(hdrBrightPassTarget);

                graphicsManager.GraphicsDevice.SetRenderTarget(hdrDownSampleTarget);

                hdrDownSampleEffect.CurrentTechnique = hdrDownSampleEffect.Techniques["HDR_DownSample"];

                RenderFullScreen(hdrDownSampleTarget.Width, hdrDownSampleTarget.Height, hdrDownSampleEffect);

                // *** Gaussian Blurring

                // Start it.
                float texelSize = 1.0f / (float)hdrDownSampleHeight * 1.5f;
                // Nine taps, each packed as offset in X and weight in Y. Offsets run from -4 to +4
                // texel steps. Weights come from the normal density at -1..1 in steps of 0.25,
                // times 0.5. The centre tap weighs about 0.5 × 0.399 = 0.199, and the end taps
                // about 0.5 × 0.242 = 0.121.
                float gaussMultiplier = 0.5f;
                float gaussMean = 0.0f;
                float gaussStdDev = 1.0f;
                Vector4[] offset_weight = new Vector4[9];

                for (int i = 0; i < 9; ++i)
                {
                    // The vertical pass scales the offsets by the downsample height, and the
                    // horizontal pass below rebuilds them with the width.
                    offset_weight[i].X = ((float)i - 4.0f) * texelSize;

                    float w = ((float)i - 4.0f) / 4.0f;
                    offset_weight[i].Y = gaussMultiplier * GaussianWeight(gaussMean, gaussStdDev, w);
                }

                graphicsManager.GraphicsDevice.SetRenderTarget(null);
                hdrDownSampleOffsetsVertBlurParam.SetValue(offset_weight);
                hdrDownSampleSourceParam.SetValue(this.hdrDownSampleTarget);
                graphicsManager.GraphicsDevice.SetRenderTarget(this.hdrVerticalBlurTarget);

                hdrDownSampleEffect.CurrentTechnique = hdrDownSampleEffect.Techniques["HDR_VerticalBlur"];

                RenderFullScreen(hdrVerticalBlurTarget.Width, hdrVerticalBlurTarget.Height, hdrDownSampleEffect);

                // The same nine weights are recomputed; only the step changes to 1.5 texels across
                // the downsample width.
                texelSize = 1.0f / (float)this.hdrDownSampleWidth * 1.5f;

                for (int i = 0; i < 9; ++i)
                {
                    offset_weight[i].X = ((float)i - 4.0f) * texelSize;

                    float w = ((float)i - 4.0f) / 4.0f;
                    offset_weight[i].Y = gaussMultiplier * GaussianWeight(gaussMean, gaussStdDev, w);
                }

                graphicsManager.GraphicsDevice.SetRenderTarget(null);
                hdrDownSampleOffsetsHorizBlurParam.SetValue(offset_weight);
                hdrDownSampleSourceParam.SetValue(this.hdrVerticalBlurTarget);
                graphicsManager.GraphicsDevice.SetRenderTarget(this.hdrHorizontalBlurTarget);

                hdrDownSampleEffect.CurrentTechnique = hdrDownSampleEffect.Techniques["HDR_HorizontalBlur"];

                RenderFullScreen(hdrHorizontalBlurTarget.Width, hdrHorizontalBlurTarget.Height, hdrDownSampleEffect);
                fullScreenQuad.Meshes[0].MeshParts[0].Effect = hdrReconstructEffect;

                // *** Back to the final stage.

                graphicsManager.GraphicsDevice.SetRenderTarget(null);

                // Reconstruct combines the HDR scene in panel 0 with the fully blurred target. It
                // uses an exposure of 0.32, the same 0.5 Gaussian scalar, and the inverse
                // blur-target size in each axis.
                hdrReconstructSourceParam.SetValue(this.renderTargets[0]);

                hdrReconstructBlurParam.SetValue(hdrHorizontalBlurTarget);
                hdrReconstructExposureParam.SetValue(0.32f);
                hdrReconstructGaussianScalar.SetValue(gaussMultiplier);
                hdrReconstructInvBlurWidthParam.SetValue(1.0f / (float)hdrHorizontalBlurTarget.Width);
                hdrReconstructInvBlurHeightParam.SetValue(1.0f / (float)hdrHorizontalBlurTarget.Height);

                hdrReconstructEffect.CurrentTechnique = hdrReconstructEffect.Techniques["HDR_Reconstruct"];
                graphicsManager.GraphicsDevice.SetRenderTarget(null);

                // With no render target bound, this pass writes straight to the back buffer at
                // window client size.
                RenderFullScreen(SpaceHogsGame.Instance.Window.ClientBounds.Width, SpaceHogsGame.Instance.Window.ClientBounds.Height, hdrReconstructEffect);

                return;
            }

            // Non-HDR path: panels are drawn unscaled at offsets that are multiples of the panel
            // size.
            graphicsManager.GraphicsDevice.SetRenderTarget(null);
            SpriteBatch batch = fontBatch;
            batch.Begin();
            batch.Draw(this.renderTargets[0], new Vector2(0, 0), Color.White);

            // Two panels stack vertically. In the 2x2 layout, targets 1, 2 and 3 go top-right,
            // bottom-left and bottom-right; in three-player mode, target 3 is the one cleared to
            // black.
            if (numRenderTargets == 2)
            {
                batch.Draw(this.renderTargets[1], new Vector2(0, panelHeight), Color.White);
            }
            else if (numRenderTargets == 3 || numRenderTargets == 4)
            {
                batch.Draw(this.renderTargets[1], new Vector2(panelWidth, 0), Color.White);
                batch.Draw(this.renderTargets[2], new Vector2(0, panelHeight), Color.White);
                batch.Draw(this.renderTargets[3], new Vector2(panelWidth, panelHeight), Color.White);
            }

            batch.End();
        }

        /// <summary>
        /// Choose the panel whose frame is to be rendered.
        /// </summary>
        /// <param name="panel">Panel index, ranging from 0 to NumPanels - 1.</param>
        public void BeginPanelFrame(int panel)
        {
            // The check is against numRenderTargets, not the requested count, so index 3 is valid
            // in three-panel mode; FinishFrame relies on this.
            if (panel < 0 || panel >= numRenderTargets)
            {
                throw new Exception("SetCurrentPanel: panel out of range.");
            }
            
            graphicsManager.GraphicsDevice.SetRenderTarget(renderTargets[panel]);

            currentRenderTarget = panel;
        }

        /// <summary>
        /// Call this when you've done rendering a panel.
        /// </summary>
        public void EndPanelFrame()
        {
        }

        /// <summary>
        /// Display text in the screen. Caller is responsible for calculating the text position so the
        /// textjustification works properly.
        /// </summary>
        /// <param name="text">The text to be displayed.</param>
        /// <param name="pos">The position at which the text is to be displayed.</param>
        /// <param name="justify">The positioning mode of the text.</param>
        public void DrawText(string text, ref Vector2 pos, TextJustify justify, Color color)
        {
            // Positions are in a virtual 640x480 space. Center and right alignment shift the start
            // by the string width in those units.
            Vector2 p;
            if (justify == TextJustify.Left)
            {
                p = pos;
            }
            else if (justify == TextJustify.Center)
            {
                // Integer division halves the width. For example, 10 characters with an 8-unit
                // cell give 80, so p.X = pos.X - 40; right alignment would give pos.X - 80.
                int width = text.Length * charWidth;
                p.Y = pos.Y;
                p.X = pos.X - width / 2;
            }
            else
            {
                int width = text.Length * charWidth;
                p.Y = pos.Y;
                p.X = pos.X - width;
            }

            // Immediate mode with alpha blending issues each glyph as it is drawn.
            fontBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            for (int i = 0; i < text.Length; ++i)
            {
                // The cell comes from the character code. Codes of 128 and above give a row beyond
                // the eight rows in the texture.
                int srcx = (text[i] % 16) * charWidth;
                int srcy = (text[i] / 16) * charHeight;

                // Scales the virtual position and cell size to the back buffer. At 1280x720, X
                // doubles and Y grows by 1.5, so an 8x16 cell becomes 16x24 pixels.
                fontBatch.Draw(fontTexture, new Rectangle((int)((p.X / 640.0f) * graphicsManager.GraphicsDevice.PresentationParameters.BackBufferWidth), (int)((p.Y / 480.0f) * graphicsManager.GraphicsDevice.PresentationParameters.BackBufferHeight),
                                                          (int)((float)charWidth / 640.0f * graphicsManager.GraphicsDevice.PresentationParameters.BackBufferWidth),
                                                          (int)((float)charHeight / 480.0f * graphicsManager.GraphicsDevice.PresentationParameters.BackBufferHeight)), new Rectangle(srcx, srcy, charWidth, charHeight), color);
                // The cursor advances in virtual units, and the next glyph is scaled again on
                // draw.
                p.X += charWidth;
            }

            fontBatch.End();
            
            // Sets the device back to opaque blending after the alpha-blended text.
            graphicsManager.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Graphics Device.
        /// </summary>
        public GraphicsDevice Device
        {
            get { return graphicsManager.GraphicsDevice; }
        }

        /// <summary>
        /// The width in pixels allocated for rendering in each panel.
        /// </summary>
        public int DisplayPanelWidth
        {
            // Zero until SetNumViewPanels has run. In three- and four-panel modes it is half the
            // window width.
            get { return panelWidth; }
        }

        /// <summary>
        /// The height in pixels allocated for rendering in each panel.
        /// </summary>

        public int DisplayPanelHeight
        {
            get { return panelHeight; }
        }

        #endregion

        /// <summary>
        /// Field order and sizes must match decl: position x,y,z,w at byte 0 and texture u,v at
        /// byte 16.
        /// </summary>
        struct FSQuadVertex
        {
            public float x, y, z, w;
            public float u, v;
        }

        /// <summary>
        /// DrawText treats any value other than Left or Center as Right.
        /// </summary>
        public enum TextJustify
        {
            Left = 0,
            Center = 1,
            Right = 2
        }

        #region Private Methods

        /// <summary>
        /// Normal probability density. For example, mean 0, deviation 1 and x = 0 gives 1/√(2π) ≈
        /// 0.399, and x = ±1 gives about 0.242.
        /// </summary>
        private float GaussianWeight(float mean, float stddev, float x)
        {
            return (1.0f / (float)Math.Sqrt(2.0f * MathHelper.Pi * stddev * stddev) *
                    (float)Math.Exp(-(x - mean) * (x - mean) / (2 * stddev * stddev)));
        }

        /// <summary>
        /// Draws one quad covering the currently bound target using pixel-space vertices. The
        /// effect passed in must declare an "ortho" matrix parameter, and only pass 0 of its
        /// current technique is applied.
        /// </summary>
        public void RenderFullScreen(int rtwidth, int rtheight, Effect effect)
        {
            FSQuadVertex[] fsQuad = new FSQuadVertex[4];

            // Corners are shifted by half a pixel. For a 640x360 target, the quad spans (-0.5,
            // -0.5) to (639.5, 359.5), with UVs running 0..1.
            float endx = (float)rtwidth - 0.5f;
            float endy = (float)rtheight - 0.5f;

            fsQuad[0].x = -0.5f; fsQuad[0].y = -0.5f; fsQuad[0].z = 0f; fsQuad[0].w = 1.0f; fsQuad[0].u = 0f; fsQuad[0].v = 0f;
            fsQuad[1].x = endx; fsQuad[1].y = -0.5f; fsQuad[1].z = 0f; fsQuad[1].w = 1.0f; fsQuad[1].u = 1f; fsQuad[1].v = 0f;
            fsQuad[2].x = -0.5f; fsQuad[2].y = endy; fsQuad[2].z = 0f; fsQuad[2].w = 1.0f; fsQuad[2].u = 0f; fsQuad[2].v = 1f;
            fsQuad[3].x = endx; fsQuad[3].y = endy; fsQuad[3].z = 0f; fsQuad[3].w = 1.0f; fsQuad[3].u = 1f; fsQuad[3].v = 1f;

            // Clears colour to orange and depth to 1 before drawing, so orange shows anywhere the
            // quad does not cover.
            graphicsManager.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Orange, 1.0f, 0);

            // Maps pixel coordinates to clip space with Y pointing down (top 0, bottom rtheight),
            // which matches the vertex layout above.
            effect.Parameters["ortho"].SetValue(Matrix.CreateOrthographicOffCenter(0.0f, rtwidth, rtheight, 0.0f, 0.0f, 1.0f));
            effect.CurrentTechnique.Passes[0].Apply();

            // Four vertices in a triangle strip make the two triangles of the quad.
            graphicsManager.GraphicsDevice.DrawUserPrimitives<FSQuadVertex>(PrimitiveType.TriangleStrip, fsQuad, 0, 2, decl);
        }
        #endregion
    }
}
