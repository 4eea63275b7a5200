using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tests
{
    // One game with a graphics device for the tests that load content.
    public sealed class TestGame : Game
    {
        public static readonly TestGame Instance = new TestGame();

        private TestGame()
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            ((IGraphicsDeviceManager)graphics).CreateDevice();
        }
    }
}
