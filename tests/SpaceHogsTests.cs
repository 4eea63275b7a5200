/*
 * Exercises the shared game instance: its high-score store, audio cues, view panels and renderer
 * resources, and the world's ray picking and ring patterns. The tests reach non-public members by
 * reflection: the base game's Initialize, the graphics device's resource list and the ring
 * manager's active ring list. The high-score tests clear the store first, so scores left by
 * earlier runs don't count. The audio and panel tests run Initialize before use, and each test
 * that builds a GameWorld destroys it in a finally block, even when an assert fails.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using SpaceHogs.Game;
using SpaceHogs.Renderer;
using SpaceHogs.World;
using SpaceHogs.World.RingPatterns;
using Symbiosis.Physics;
using Xunit;

namespace Tests
{
    public class SpaceHogsTests
    {
        /// <summary>
        /// Every test uses this one instance, so state such as saved scores and panel counts
        /// carries over from test to test.
        /// </summary>
        static readonly SpaceHogsGame Game = SpaceHogsGame.Instance;

        // Runs the game's Initialize, which creates the audio engine and banks and enters the
        // first state, as Run does.
        static void Initialize()
        {
            // Initialize is non-public on the framework's Game type, so it is looked up on that
            // base type and invoked on the shared instance with no arguments.
            typeof(Microsoft.Xna.Framework.Game).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, null);
        }

        [Fact]
        public void SavedHighScoresKeepTheTenBestBestFirst()
        {
            // Start from an empty store so only the twelve scores below are counted.
            Game.DeleteHighScores();
            // Twelve unordered scores, so two must drop out: the kept ten run from 1200 down to
            // 200, and 100 and 50 go.
            int[] scores = { 500, 100, 1200, 700, 300, 900, 50, 1100, 600, 800, 200, 1000 };
            foreach (int score in scores)
                Game.SaveHighScore(score, "P" + score);

            List<SpaceHogsGame.HighScoreEntry> saved = Game.GetHighScores();

            Assert.Equal(scores.OrderByDescending(s => s).Take(10), saved.Select(e => e.score));
            // The initials stay paired with their score after sorting.
            Assert.Equal("P1200", saved[0].initials);
        }

        [Fact]
        public void DeletedOrMissingHighScoresLoadEmpty()
        {
            Game.SaveHighScore(10, "AAA");
            // Saving first makes sure there is a store to delete.
            Game.DeleteHighScores();
            Assert.Empty(Game.GetHighScores());

            // Deleting when there is no file leaves it so.
            Game.DeleteHighScores();
            Assert.Empty(Game.GetHighScores());
        }

        [Fact]
        public void EveryCueTheGamePlaysIsFoundAndPlays()
        {
            Initialize();
            // These are the cue names the game plays.
            string[] cues = { "weapon_pickup_alt_retro", "countdown_expire", "phase_expire_alt", "hax2_fire_alt", "perfect",
                "monsterkill", "explosion1", "explosion2", "explosion3", "phase_expire", "hax2_fire" };
            foreach (string name in cues)
            {
                Game.PlayCue(name);
                Microsoft.Xna.Framework.Audio.Cue cue = Game.GetCue(name);
                Assert.Equal(name, cue.Name);
                // Playing the fetched cue directly must start it as well as PlayCue.
                cue.Play();
                Assert.True(cue.IsPlaying);
            }
            // An unknown cue name throws instead of failing silently.
            Assert.Throws<System.ArgumentException>(() => Game.PlayCue("no_such_cue"));
        }

        [Fact]
        public void FirstScreenPanelFillsTheWindow()
        {
            Initialize();
            Assert.Equal(1280, Game.Renderer.DisplayPanelWidth);
            Assert.Equal(720, Game.Renderer.DisplayPanelHeight);
        }

        [Fact]
        public void ThreePanelFramesComposeWithoutPresentingOrNewResources()
        {
            RenderSystem renderer = Game.Renderer;
            // With three panels, the first FinishFrame may create what the layout needs; only the
            // second frame is measured.
            renderer.SetNumViewPanels(3, false);
            renderer.FinishFrame();
            // The device's private list holds weak references to the graphics resources it has
            // created, so its count rises when a frame allocates.
            ICollection<System.WeakReference> resources = (ICollection<System.WeakReference>)typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice)
                .GetField("_resources", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(renderer.Device);
            int count = resources.Count;

            renderer.FinishFrame();

            Assert.Equal(count, resources.Count);
        }

        /// <summary>
        /// A bare entity with a radius-1 collision sphere and a chosen active flag; it adds itself
        /// to the world.
        /// </summary>
        sealed class Target : WorldEntity
        {
            public Target(GameWorld world, Vector3 position, bool active) : base(world)
            {
                actor = new PhysicsActor(world.Physics, null) { Position = position, CollisionSphereRadius = 1, Active = active };
                world.InsertEntity(this);
            }

            public override void Update(float delta) { }
            public override void Render(ref Matrix viewProj) { }
        }

        [Fact]
        public void RayIntersectPicksTheNearestActiveEntityAhead()
        {
            GameWorld world = new GameWorld("easy");
            try
            {
                // Far from the player and everything the world spawns.
                Vector3 origin = new Vector3(0, 5000, 0);
                Target behind = new Target(world, origin + new Vector3(-10, 0, 0), true);
                Target inactive = new Target(world, origin + new Vector3(5, 0, 0), false);
                Target far = new Target(world, origin + new Vector3(20, 0.5f, 0), true);
                Target near = new Target(world, origin + new Vector3(10, 0, 0), true);
                // The direction has length 2, not 1, so the pick must not rely on a unit vector.
                Vector3 dir = new Vector3(2, 0, 0);

                // Along +X, the target at -10 is behind and the one at 5 is inactive. The nearest
                // sphere ahead is at 10, hit at 9; the one at 20, offset 0.5 in Y, is still within
                // its radius but farther.
                Assert.Same(near, world.RayIntersect(ref origin, ref dir));

                // From inside a sphere, that sphere is hit on the way out.
                Vector3 inside = origin + new Vector3(20, 0, 0);
                Assert.Same(far, world.RayIntersect(ref inside, ref dir));

                Vector3 past = origin + new Vector3(30, 0, 0);
                // From 30 on, nothing lies ahead along +X.
                Assert.Null(world.RayIntersect(ref past, ref dir));
            }
            finally
            {
                world.DestroyWorld();
            }
        }

        [Fact]
        public void RingPatternPutsRingsAheadOfThePlayer()
        {
            GameWorld world = new GameWorld("easy");
            try
            {
                RingManager rings = world.powerupManager;
                rings.currLevel = 2;
                rings.SetPattern();

                // The manager keeps its live rings in a private list, read here by reflection.
                List<Ring> active = (List<Ring>)typeof(RingManager).GetField("activeRings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rings);
                float playerZ = world.PlayerEntity.actor.objPosition.Z;
                // A pattern emits one ring a frame.
                IRingPattern eighth = new EighthPattern();
                eighth.InitializePattern(rings, 16);
                eighth.EmitRing(0, playerZ + 2000);

                // After the level's pattern and one emit, rings of the Level type must be present,
                // and every ring must lie over 1000 units beyond the player.
                Assert.True(active.Count(r => r.type == PowerUpType.Level) > 10);
                Assert.All(active, r => Assert.True(r.position.Z > playerZ + 1000));
            }
            finally
            {
                world.DestroyWorld();
            }
        }
    }
}
