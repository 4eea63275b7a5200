/*
 * Contract for a game screen: the game enters it, updates it with the elapsed time, renders and
 * post-processes it each frame, leaves it, and disposes it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SpaceHogs.Game
{
    public interface IGameState : IDisposable
    {
        void EnterState();
        void LeaveState();
        void Update(float delta);
        void Render();
        void PostProcess();
    }
}
