/*
 * Manages the collectible spheres (held as Ring objects) for a level-based flying stage. It lays
 * out each level's spheres through a numbered pattern, moves them, checks them against the player
 * for pickups and misses, and decides pass or fail and which level comes next. The constructor
 * builds a pool of 50 rings and the level pattern table, then calls SetPattern. Each Update runs
 * UpdateSpawn (which handles collisions and recycling and may call EndStage), moves the rings, and
 * counts down stage timers that call SetPattern again once a stage ends. In this class, rings
 * become active through CreateRing and move back to recycledRings through transitionRings or
 * EndStage. The static PrecacheAssets must run before any stage ends, because EndStage reads the
 * texture table it fills.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SpaceHogs.Game;

using System.IO;
using System.Reflection;
using SpaceHogs.World.RingPatterns;

#endregion
namespace SpaceHogs.World
{    
    public class RingManager
    {
        /// <summary>
        /// Number of pass overlay variants; EndStage picks a suffix from 1 to this value, so
        /// textures Pass1 through Pass3 must exist in the precached table.
        /// </summary>
        private const int passMsgCount = 3;
        /// <summary>
        /// Number of fail overlay variants; EndStage picks a suffix from 1 to 4 out of the fail
        /// textures.
        /// </summary>
        private const int failMsgCount = 4;



        /// <summary>
        /// Rings that are moved, collision-checked and drawn each frame; CreateRing appends to it.
        /// </summary>
        private List<Ring> activeRings;
        /// <summary>
        /// Pool of idle rings; CreateRing takes from the front and only allocates a new Ring when
        /// this is empty.
        /// </summary>
        private List<Ring> recycledRings;
        /// <summary>
        /// Holds rings hit or missed during one UpdateSpawn pass, so activeRings is not changed
        /// while it is being iterated; it is emptied at the end of that pass.
        /// </summary>
        private List<Ring> transitionRings;
        private GameWorld world;
        private Player player;
        /// <summary>
        /// RGBA tint for each powerup type, passed to the shader per ring in Render; every type
        /// assigned to a ring must have an entry or the lookup throws.
        /// </summary>
        public Dictionary<PowerUpType, Vector4> colorMapping;
        private Random random;
        private float velocityScale;

        /// <summary>
        /// Taken from the first mesh's bounding sphere; it is used both for the pickup distance
        /// test and for spacing the three powerup spheres placed by SetPattern.
        /// </summary>
        private float collisionSphereRadius;

        private Microsoft.Xna.Framework.Graphics.Model powerupModel;
        private Microsoft.Xna.Framework.Graphics.Effect powerupEffect;
        private Microsoft.Xna.Framework.Graphics.EffectParameter powerupColorParam;
        private Microsoft.Xna.Framework.Graphics.EffectParameter worldViewProjParam;
        private Matrix worldMat;
        private Matrix worldViewProjMat;

        /// <summary>
        /// Shared across instances and filled by PrecacheAssets, keyed by the lower-cased content
        /// path without an extension.
        /// </summary>
        private static Dictionary<string, Texture2D> precachedTextures;

        /// <summary>
        /// Z at which the current level's ring run ends, set by SetPattern relative to the player's
        /// position at that time.
        /// </summary>
        private float targetZ;

        /// <summary>
        /// stageBegin shows the target-score text for a countdown; stageComplete shows the pass or
        /// fail overlay, and when its timer expires the next pattern is set up.
        /// </summary>
        private bool stageBegin;
        private float stageBeginTimer;
        private bool stageComplete;
        private float stageCompleteTimer;
        private Texture2D stageCompleteOverlay;
        private SpriteBatch batch;

        /// <summary>
        /// Points awarded per Level ring picked up; SetPattern resets it to 100.
        /// </summary>
        private int ringValue;
        /// <summary>
        /// Level rings that passed the player this stage; zero at EndStage means a perfect stage.
        /// </summary>
        private int ringsMissed;

        /// <summary>
        /// Number of rings emitted by a pattern per stage; it also divides the Z span between
        /// rings.
        /// </summary>
        private int maxRings;

        public int targetScore;

        /// <summary>
        /// Keyed by level number 1 to 11, and currLevel selects the entry, so currLevel must stay
        /// in that range whenever SetPattern runs.
        /// </summary>
        private Dictionary<int, IRingPattern> patterns;

        public int currLevel;
        private float currTimerMax;

        private int numLevels;

        /// <summary>
        /// First and last values for target score, player speed and timer; SetPattern interpolates
        /// linearly between each pair using currLevel and numLevels.
        /// </summary>
        private int lastLevelTarget;
        private int firstLevelTarget;

        private float lastLevelVelocity;
        private float firstLevelVelocity;

        private float lastLevelTimer;
        private float firstLevelTimer;

        /// <summary>
        /// Set by a perfect stage; while it is true, a passed stage replays the same level, and the
        /// value is passed to the world and shown on the stage-begin screen.
        /// </summary>
        private Boolean psychoLevel = false;

        /// <summary>
        /// Seconds accumulated toward the next monster spawn on levels 4 to 10; reset after each
        /// attempt.
        /// </summary>
        private float monsterspawncount;

        /// <summary>
        /// Seconds accumulated toward the next random powerup on the boss level; reset by
        /// SetPattern and after each spawn.
        /// </summary>
        private float powerspawntime;

        public RingManager(GameWorld parent, Player player)
        {
            world = parent;
            this.player = player;
            activeRings = new List<Ring>();
            recycledRings = new List<Ring>();
            transitionRings = new List<Ring>();

            colorMapping = new Dictionary<PowerUpType, Vector4>();
            colorMapping[PowerUpType.TractorBeam] = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            colorMapping[PowerUpType.Missile] = new Vector4(1.0f, 1.0f, 0.0f, 1.0f);
            colorMapping[PowerUpType.LaserBeam] = new Vector4(1.0f, 0.0f, 1.0f, 1.0f);
            colorMapping[PowerUpType.GravityCharge] = new Vector4(0.0f, 0.5f, 1.0f, 1.0f);
            colorMapping[PowerUpType.End] = new Vector4(0.0f, 0.0f, 1.0f, 1.0f);
            colorMapping[PowerUpType.Level] = new Vector4(0.0f, 1.0f, 0.0f, 1.0f);
            
            // Every mesh part is given this one effect below, so Render only needs to set the
            // color and transform parameters before drawing.
            powerupModel = SpaceHogsGame.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Model>("Data/Models/powerup"); //added model for powerup objects
            powerupEffect = SpaceHogsGame.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Effect>("Data/Shaders/Objects/Powerup");
            powerupColorParam = powerupEffect.Parameters.GetParameterBySemantic("POWERUP_COLOR");
            worldViewProjParam = powerupEffect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");

            foreach (ModelMesh mesh in powerupModel.Meshes)
            {
                foreach (ModelMeshPart meshpart in mesh.MeshParts)
                {
                    meshpart.Effect = powerupEffect;
                }
            }

            collisionSphereRadius = powerupModel.Meshes[0].BoundingSphere.Radius;


            random = new Random();

            //create the pool of ringblocks
            int i;
            // Pre-fill the pool; parked rings sit at Z 1000 with zero velocity, and CreateRing
            // callers overwrite these fields.
            for (i = 0; i < 50; i++)
            {
                Ring ring = new Ring();
                ring.position.X = 0.0f;
                ring.position.Y = 0.0f;
                ring.position.Z = 1000.0f;
                ring.velocity.X = 0.0f;
                ring.velocity.Y = 0.0f;
                ring.velocity.Z = 0.0f;
                ring.type = PowerUpType.TractorBeam;
                ring.color = colorMapping[ring.type];
                recycledRings.Add(ring);
            }

            activeRings.Clear();
            transitionRings.Clear();
            velocityScale = 25.0f;


            patterns = new Dictionary<int, IRingPattern>();
            patterns[1] = new Norrobex_000();
            patterns[2] = new SecondPatterns();
            patterns[3] = new NorleRa1();
            patterns[4] = new ThirdPattern();
            patterns[5] = new ForthPattern();
            patterns[6] = new IncreasingSpiralPattern();
            patterns[7] = new SeventhPattern();
            patterns[8] = new FifthPattern();
            patterns[9] = new HourGlassPattern();
            patterns[10] = new SixthPattern();
            patterns[11] = new BossPattern();
            currLevel = 1;
            
            firstLevelTarget = 15000;
            lastLevelTarget = 150000;

            firstLevelVelocity = 1000;
            lastLevelVelocity = 2500;
            
            firstLevelTimer = 5.0f;
            lastLevelTimer = 1.0f;

            ringsMissed = 0;
            maxRings = 50;

            numLevels = 10;

            batch = new SpriteBatch(SpaceHogsGame.Instance.Renderer.Device);

            stageBegin = true;
            stageComplete = false;
            stageBeginTimer = 4.0f;
            stageCompleteTimer = 0.0f;

            psychoLevel = false;

            // Lays out level 1 straight away; the following Update(1.0f) then advances everything
            // by one second, so the begin countdown starts from 3 instead of 4.
            SetPattern();

            Update(1.0f);

        }

        /// <summary>
        /// Per-frame step with delta in seconds: collision and recycling run first, then rings move
        /// by velocity times delta, then the stage timers and spawners advance.
        /// </summary>
        public void Update(float delta)
        {
            UpdateSpawn(delta);

            for (int i = 0; i < activeRings.Count; i++)
            {
                activeRings[i].position += (activeRings[i].velocity * delta);
            }

            if (stageBegin)
            {
                stageBeginTimer -= delta;
                if (stageBeginTimer <= 0.0f)
                {
                    stageBegin = false;
                }
            }
            // When the completion overlay expires, SetPattern builds the next stage using the
            // currLevel chosen by EndStage; the begin text is skipped for level 11 and above.
            if (stageComplete)
            {
                stageCompleteTimer -= delta;
                if (stageCompleteTimer <= 0.0f)
                {
                    stageComplete = false;
                    SetPattern();

                    if (currLevel < 11) {
                        stageBegin = true;
                        stageBeginTimer = 4.0f;
                    } else {
                        stageBegin = false;
                    }
                    stageCompleteOverlay = null;
                }
            }

            // On levels 4 to 10, every 3 seconds one monster is spawned while fewer than 5 exist,
            // with an argument of 400 plus 50 per existing monster (e.g. 2 existing gives 500); at
            // exactly 5 the timer only resets.
            if (currLevel > 3 && currLevel < 11 && world.monstercount < 6) {
                monsterspawncount += delta;
                if (monsterspawncount > 3) {
                    if (world.monstercount == 0) {
                        world.SpawnMonster(400);
                    } else if (world.monstercount == 1) {
                        world.SpawnMonster(450);
                    } else if (world.monstercount == 2) {
                        world.SpawnMonster(500);
                    } else if (world.monstercount == 3) {
                        world.SpawnMonster(550);
                    } else if (world.monstercount == 4) {
                        world.SpawnMonster(600);
                    }
                    monsterspawncount = 0;
                }
            }

            //boss stage: keep dropping random powerups ahead of the player
            if (currLevel == 11) {
                powerspawntime += delta;
                // Every 10 seconds a stationary powerup is placed 5000 units ahead of the player,
                // offset by up to 250 units on X and Y; random.Next(0, 3) yields 0, 1 or 2, so
                // only these three types occur.
                if (powerspawntime > 10) {
                    float spawnDistance = 5000.0f;
                    Ring ringpower = CreateRing();
                    ringpower.position = world.PlayerEntity.actor.objPosition;
                    ringpower.position.X += ((float)random.NextDouble() - 0.5f) * 500.0f;
                    ringpower.position.Y += ((float)random.NextDouble() - 0.5f) * 500.0f;
                    ringpower.position.Z += spawnDistance;
                    ringpower.velocity.Z = 0.0f;
                    switch (random.Next(0, 3)) {
                        case 0:
                            ringpower.type = PowerUpType.GravityCharge;
                            break;
                        case 1:
                            ringpower.type = PowerUpType.LaserBeam;
                            break;
                        case 2:
                            ringpower.type = PowerUpType.Missile;
                            break;
                    }
                    ringpower.color = colorMapping[ringpower.type];
                    powerspawntime = 0;
                }
            }

        }

        /// <summary>
        /// Builds a stage for currLevel: asks the pattern to initialise, emits maxRings rings
        /// evenly spaced in Z, places the fixed powerups, and sets target score, player speed and
        /// timer from the level. Level 1: targetZ is the player Z plus 100050 and currZ is the
        /// player Z plus 9200, so rings are 90850 / 50 = 1817 units apart.
        /// </summary>
        public void SetPattern()
        {
            
            IRingPattern currPattern = patterns[currLevel];
            targetZ = world.PlayerEntity.actor.objPosition.Z + 100000.0f + 50.0f * currLevel;
            world.PlayerEntity.actor.objVelocity.Z = 200.0f;
            
            currPattern.InitializePattern(this, maxRings);




            // Rings start 9000 + 200 per level ahead of the player and end at targetZ.
            float currZ = world.PlayerEntity.actor.objPosition.Z + 9000.0f + 200.0f*currLevel;
            float deltaZ = (targetZ - currZ) / maxRings;
            
            // Three fixed powerups sit closer than the first ring, below, right and left of the
            // axis at two sphere radii; none are placed on the boss level.
            float powerupZ = world.PlayerEntity.actor.objPosition.Z + 5000.0f + 200.0f * currLevel;

            if (currLevel < 11) {
                //Create powerup spheres
                Ring ringgrav = CreateRing();
                ringgrav.position.X = 0;
                ringgrav.position.Y = -collisionSphereRadius*2;
                ringgrav.position.Z = powerupZ;
                ringgrav.type = PowerUpType.GravityCharge;
                ringgrav.color = colorMapping[ringgrav.type];
                ringgrav.velocity = Vector3.Zero;
                ringgrav.sequenceNum = 0;
            }

            if (currLevel < 11) {
                Ring ringlaser = CreateRing();
                ringlaser.position.X = collisionSphereRadius * 2;
                ringlaser.position.Y = 0;
                ringlaser.position.Z = powerupZ;
                ringlaser.type = PowerUpType.LaserBeam;
                ringlaser.color = colorMapping[ringlaser.type];
                ringlaser.velocity = Vector3.Zero;
                ringlaser.sequenceNum = 0;
            }

            if (currLevel < 11) {
                Ring ringmissile = CreateRing();
                ringmissile.position.X = -collisionSphereRadius * 2;
                ringmissile.position.Y = 0;
                ringmissile.position.Z = powerupZ;
                ringmissile.type = PowerUpType.Missile;
                ringmissile.color = colorMapping[ringmissile.type];
                ringmissile.velocity = Vector3.Zero;
                ringmissile.sequenceNum = 0;
            }

            // Each EmitRing call gets its index and its Z, and the pattern decides the rest of the
            // ring's placement.
            for (int i = 0; i < maxRings; i++)
            {
                currPattern.EmitRing(i, currZ);
                currZ += deltaZ;
            }

            stageComplete = false;
            
            


            //setup scores 
            targetScore = firstLevelTarget + (((lastLevelTarget - firstLevelTarget) / numLevels) * (currLevel - 1));

            
            //setup gameplay 
            if (psychoLevel)
            {
                world.PlayerEntity.actor.objVelocity.Z = 500.0f + lastLevelVelocity;
            }
            else
            {
                // Float math: (2500 - 1000) / 10 = 150 per level, so level 3 moves at 1300 before
                // the ship-mode factor (1625 on "easy", 975 on "hard").
                world.PlayerEntity.actor.objVelocity.Z = firstLevelVelocity + (((lastLevelVelocity - firstLevelVelocity) / numLevels) * (currLevel - 1));
            }

            //shipmodes
            if (world.PlayerEntity.shipModel == "easy") {
                world.PlayerEntity.actor.objVelocity.Z *= 1.25f;
            }
            if (world.PlayerEntity.shipModel == "hard") {
                world.PlayerEntity.actor.objVelocity.Z *= 0.75f;
            }

            // Steps by (1 - 5) / 10 = -0.4 per level, e.g. 4.2 at level 3.
            this.currTimerMax = firstLevelTimer + (((lastLevelTimer - firstLevelTimer) / numLevels) * (currLevel - 1));

            ringValue = 100;
                    
            world.PlayerEntity.ResetMultiplier();
            

            // On the boss level, monsters are cleared, the boss is spawned, and the earlier speed
            // is overridden with a fixed 700.
            if (currLevel > 10)
            {
                world.RemoveAllMonster();
                powerspawntime = 0;
                world.SpawnBoss(250);
                world.PlayerEntity.actor.objVelocity.Z = 700.0f;
            }
            player.ResetScore();

            ringsMissed = 0;
            player.SetLevel(currLevel);
            world.SetPsychoLevel(psychoLevel);
        }

        

        /// <summary>
        /// Checks each active ring against the player: within the summed collision radii (less 0.5)
        /// counts as a hit, and 5 or more units behind the player counts as a miss. Both are queued
        /// in transitionRings and recycled after the loop; an End ring hit or missed ends the stage
        /// after recycling.
        /// </summary>
        private void UpdateSpawn(float delta)
        {
            int count = 0;
            Vector3 diffpos;

            Ring ring;
            Boolean stageEnd = false;
            for (int i = 0; i < activeRings.Count; i++)
            {
                ring = activeRings[i];
                //check for collision
                diffpos = ring.position - player.actor.objPosition;
                float diff = diffpos.Length();

                if (diff < (player.actor.objCollisionSphereRadius + collisionSphereRadius - 0.5f))
                {
                    //we are recycling because it was hit
                    transitionRings.Add(ring);

                    // Powerups are only granted while the player has life left, but Level ring
                    // scoring below still applies.
                    if(player.life > 0) {
                        world.CollectPowerup(ring.type);
                    }

                    if (ring.type == PowerUpType.Level) {
                        world.PlayerEntity.AddScore(ringValue, true);
                        world.PlayerEntity.AddMultiplier(1);
                    }

                    if (ring.type == PowerUpType.End) {
                        stageEnd = true;
                    }
                }
                else if (ring.position.Z - player.actor.objPosition.Z <= -5)
                {
                    //we are recycling because the player missed it
                    transitionRings.Add(ring);

                    // A missed Level ring breaks the multiplier and spoils a perfect stage.
                    if (ring.type == PowerUpType.Level) {
                        world.PlayerEntity.ResetMultiplier();
                        ringsMissed++;
                    }

                    if (ring.type == PowerUpType.End) {
                        stageEnd = true;
                    }
                }
                else
                {
                    count++;
                }
            }
            for (int i = 0; i < transitionRings.Count; i++)
            {
                activeRings.Remove(transitionRings[i]);
                recycledRings.Add(transitionRings[i]);
            }
            transitionRings.Clear();

            if (stageEnd) {
                EndStage();
            }
        }

        /// <summary>
        /// Empties all rings, clears monsters and starts the 5 second completion overlay. A score
        /// at or above the target advances the level unless this was a psycho replay. A stage with
        /// no missed rings gives an extra life and toggles psycho mode on for levels below 11, or
        /// off again after a psycho stage.
        /// </summary>
        public void EndStage() {
            //clean up all the rings
            int i;
            for (i = 0; i < activeRings.Count; i++) {
                recycledRings.Add(activeRings[i]);
            }
            activeRings.Clear();
            for (i = 0; i < transitionRings.Count; i++) {
                recycledRings.Add(activeRings[i]);
            }
            transitionRings.Clear();

            world.monstercount = 0;
            world.monsterkilled = 0;
            world.RemoveAllMonster();


            stageComplete = true;
            stageCompleteTimer = 5.0f;

            string failOrPass;
            if (player.score >= targetScore) {
                if (psychoLevel == false) {
                    currLevel++;
                }
                player.AccumulateScore();
                failOrPass = "Data\\Textures\\UI\\Pass" + random.Next(1, RingManager.passMsgCount + 1).ToString();
            } else {
                if (psychoLevel == true) {
                    player.AccumulateScore();
                }
                failOrPass = "Data\\Textures\\UI\\fail" + random.Next(1, RingManager.failMsgCount + 1).ToString();
            }

            // Keys are lower-cased to match the keys PrecacheAssets stores; a missing texture
            // makes this lookup throw.
            stageCompleteOverlay = precachedTextures[failOrPass.ToLower()];

            if (ringsMissed == 0) {
                SpaceHogsGame.Instance.PlayCue("perfect");
                player.remainingLives += 1;
                if (psychoLevel == false && currLevel < 11) {
                    psychoLevel = true;
                } else {
                    psychoLevel = false;
                }
            } else {
                psychoLevel = false;
            }
        }

        /// <summary>
        /// Returns a ring already added to activeRings; a recycled ring keeps its previous
        /// position, velocity, type and color, so callers must set every field they rely on.
        /// </summary>
        public Ring CreateRing()
        {
            Ring ring;
            if (recycledRings.Count == 0)
            {
                ring = new Ring();
            }
            else
            {
                ring = recycledRings[0];
                recycledRings.RemoveAt(0);
            }
            activeRings.Add(ring);
            return ring;
        }

        /// <summary>
        /// Draws each active ring with the shared powerup model, translated to its position and
        /// tinted by its color.
        /// </summary>
        public void Render(ref Matrix viewProj)
        {
            for (int i = 0; i < activeRings.Count; i++)
            {
                Matrix.CreateTranslation(ref activeRings[i].position, out worldMat);
                Matrix.Multiply(ref worldMat, ref viewProj, out worldViewProjMat);
                worldViewProjParam.SetValue(worldViewProjMat);

                powerupColorParam.SetValue(activeRings[i].color);
                foreach (Microsoft.Xna.Framework.Graphics.ModelMesh mesh in powerupModel.Meshes)
                {
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Overlay positions are authored for a 640x480 layout and scaled to the back buffer, e.g.
        /// a 200 pixel wide overlay on a 1280 wide buffer starts at (320 - 100) / 640 * 1280 = 440
        /// and is drawn 400 wide.
        /// </summary>
        public void RenderPostProcess() {
            if (stageComplete) {
                batch.Begin(SpriteSortMode.Deferred, Microsoft.Xna.Framework.Graphics.BlendState.AlphaBlend);
                int ow = stageCompleteOverlay.Width;
                int oh = stageCompleteOverlay.Height;
                int x = (int)((320 - ow / 2) / 640f * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth);
                int y = (int)((160 - oh / 2) / 480f * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight);
                batch.Draw(stageCompleteOverlay, new Rectangle(x, y, (int)(ow / 640f * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferWidth), (int)(oh / 480f * SpaceHogsGame.Instance.Renderer.Device.PresentationParameters.BackBufferHeight)), Color.White);
                batch.End();
            }
            if (stageBegin) {
                Vector2 pos;
                pos = new Vector2();
                pos.X = 640f / 2;
                pos.Y = 250f;
                SpaceHogsGame.Instance.Renderer.DrawText("Target Score:" + targetScore.ToString(), ref pos, SpaceHogs.Renderer.RenderSystem.TextJustify.Center, Color.White);
                pos.Y = 300f;
                SpaceHogsGame.Instance.Renderer.DrawText("Accumulated Score:" + player.cummScore.ToString(), ref pos, SpaceHogs.Renderer.RenderSystem.TextJustify.Center, Color.White);
                if (psychoLevel) {
                    pos.X = 640f / 2;
                    pos.Y = 180f;
                    SpaceHogsGame.Instance.Renderer.DrawText("PSYCHO LEVEL!", ref pos, SpaceHogs.Renderer.RenderSystem.TextJustify.Center, Color.Red);
                    pos.Y = 200f;
                    SpaceHogsGame.Instance.Renderer.DrawText("SCORE x50!", ref pos, SpaceHogs.Renderer.RenderSystem.TextJustify.Center, Color.Red);
                }

            }
        }

        public float VelocityScale
        {
            get { return velocityScale; }
            set { this.velocityScale = value; }
        }

        /// <summary>
        /// Loads every file starting with "Pass" or "fail" from Data/Textures/UI next to the
        /// assembly containing Asteroid, loading each through the content manager by its relative
        /// path without an extension.
        /// </summary>
        public static void PrecacheAssets() {
            RingManager.precachedTextures = new Dictionary<string, Texture2D>();

            string binFilepath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(Asteroid)).Location);

            string filepath = Path.Combine(binFilepath, "Data", "Textures", "UI");
            string[] filenames = Directory.GetFiles(filepath, "Pass*");
            foreach (string filename in filenames) {
                string relative = "Data\\Textures\\UI\\" + Path.GetFileNameWithoutExtension(filename);
                precachedTextures[relative.ToLower()] = SpaceHogsGame.Instance.Content.Load<Texture2D>(relative);
            }

            filepath = Path.Combine(binFilepath, "Data", "Textures", "UI");
            filenames = Directory.GetFiles(filepath, "fail*");
            foreach (string filename in filenames) {
                string relative = "Data\\Textures\\UI\\" + Path.GetFileNameWithoutExtension(filename);
                precachedTextures[relative.ToLower()] = SpaceHogsGame.Instance.Content.Load<Texture2D>(relative);
            }
        }
    }
}
