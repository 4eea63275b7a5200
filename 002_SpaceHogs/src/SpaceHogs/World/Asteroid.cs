using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Symbiosis.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs.Game;

namespace SpaceHogs.World
{
    /// <summary>
    /// An asteroid that rotates and can be destroyed if blasted.
    /// </summary>
    public class Asteroid : WorldEntity
    {
        /// <summary>
        /// Model numbers run 1 to 20; types 1–2 are the small rocks and 3–20 the big ones.
        /// </summary>
        const int asteroidModelCount = 20;

        //The model loaded from the content manager
        Model model;
        //Effect to draw just this model with during this pass.             
        static Effect effect;
        //Texture for the asteroid
        Texture texture;
        //Texture for bump
        Texture bumpMap;

        static EffectParameter worldViewProjectionParam;
        static EffectParameter diffuseMapParam;
        static EffectParameter worldParam;
        static EffectParameter sunDirParam;
        static EffectParameter sunColorParam;
        static EffectParameter ambientLevelParam;
        static EffectParameter bumpMapParam;
        static EffectParameter worldInvTransposeParam;

        /// <summary>
        /// Shared by all asteroids and created once by the first constructor, because LoadModel
        /// needs it before any asset is picked.
        /// </summary>
        static Random random = null;

        int destroyPoints;
        public Boolean psychoLevel;

        //Asset management
        static Dictionary<string, Model> precachedModels;
        static Dictionary<string, Texture> precachedTextures;

        /// <summary>
        /// Creates either a huge or normal asteroid
        /// </summary>
        /// <param name="parent">(world) The asteroid belongs to.</param>
        public Asteroid(GameWorld parent)
            : base(parent)
        {
            if (random == null)
            {
                random = new Random();
            }
            
            psychoLevel = false;

            actor = world.Physics.CreateActor(null);
            actor.objMass = 10.0f;
            actor.objMoment = 1.0f;
            // Each spin component is (0..99 − 50)/100, which gives values from −0.5 to 0.49.
            actor.objAngularVelocity.X = (world.RandomNumbers.Next(100) - 50) / 100.0f;
            actor.objAngularVelocity.Y = (world.RandomNumbers.Next(100) - 50) / 100.0f;
            actor.objAngularVelocity.Z = (world.RandomNumbers.Next(100) - 50) / 100.0f;
            actor.objActive = true;
            actor.objCollisionDelegate += PhysicsCollide;
        }

        private void PhysicsCollide(PhysicsActor actor, ActorCollisionEventType type)
        {
            // Only collisions with destructive actors remove the asteroid and award its points.
            if (actor.objIsDestructive)
            {
                Release();
                world.PlayerEntity.AddScore(destroyPoints, true);
            }
        }

        /// <summary>
        /// Called when you need your next asteroid.
        /// 
        /// This generates a new model/texture combo and sets it into
        /// the next actor.
        /// </summary>
        public void LoadModel()
        {            
            // Assets are loaded on first use and shared by every asteroid, so LoadModel works
            // without an earlier PrecacheAssets call.
            if (precachedModels == null || precachedTextures == null)
            {
                PrecacheAssets();
            }

            // One roll in ten, or every roll on a psycho level, picks a big model from 3–20; the
            // rest pick a small one from 1–2.
            int asteroidType = random.Next(0, 10);
            //mostly
            if (asteroidType == 0 || psychoLevel)
            {
                //Big asteroids
                asteroidType = random.Next(3, asteroidModelCount+1);
            }
            else
            {
                //Little asteroids
                asteroidType = random.Next(1, 3);
            }

            string modelName = "Data\\Models\\Asteroid\\asteroid" + asteroidType.ToString();
            // Keys are stored in lower case, so the lookup does not depend on the capitalisation
            // of file names on disk.
            model = precachedModels[modelName.ToLower()];
            
            modelName = "Data\\Textures\\Asteroid\\asteroid" + asteroidType.ToString() + "Color";
            texture = precachedTextures[modelName.ToLower()];

            // An asteroid without its own normal map falls back to asteroid 1's normal map.
            modelName = "Data\\Textures\\Asteroid\\Asteroid" + asteroidType.ToString() + "Normal";
            if (precachedTextures.ContainsKey(modelName.ToLower()))
            {
                bumpMap = precachedTextures[modelName.ToLower()];
            }
            else
            {
                modelName = "Data\\Textures\\Asteroid\\Asteroid1Normal";
                bumpMap = precachedTextures[modelName.ToLower()];
            }
            // Get effect
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshpart in mesh.MeshParts)
                {
                    meshpart.Effect = effect;
                }
            }

            // Points scale with the model number: type 2 scores 200, type 20 scores 2000.
            destroyPoints = asteroidType * 100;

            actor.objCollisionSphereRadius = 0;
            // The collision radius is the largest bounding sphere among the meshes, then reduced
            // by 10%, e.g. a radius of 40 becomes 36.
            for (int i = 0; i < model.Meshes.Count; i++)
            {
                if (actor.objCollisionSphereRadius < model.Meshes[i].BoundingSphere.Radius)
                {
                    actor.objCollisionSphereRadius = model.Meshes[i].BoundingSphere.Radius;
                }
            }

            //Despite the type (10 to 1 for a huge rock) the spheres
            //can be really large.
            actor.objCollisionSphereRadius *= (0.9f);
        }

        /// <summary>
        /// Update the state of this entity.  While exploding, advance the
        /// explosion and release the entity once no particles are left.
        /// </summary>
        /// <param name="delta">Time since the last frame</param>
        public override void Update(float delta)
        {
            //do standard explosion update.
            if (exploding)
            {
                explosionSystem.Update(delta);
                // The keep-alive timer decides how long Render still draws the rock body after the
                // explosion starts.
                explosionKeepAliveTimer -= delta;
                // The entity is released only once every particle has died, not when the timer
                // runs out.
                if (explosionSystem.LiveParticles == 0)
                {
                    exploding = false;
                    explosionSystem = null;
                    Release();
                }
            }
        }

        public static void PrecacheAssets()
        {
            precachedModels = new Dictionary<string, Model>();
            precachedTextures = new Dictionary<string, Texture>();
            // Lists the asset folders beside the assembly and loads every file found there, so
            // each asteroid asset must exist on disk under the name LoadModel builds.
            string assemblyLocation = Path.GetDirectoryName(
                                            Assembly.GetAssembly(typeof(Asteroid)).Location);

            string path = Path.Combine(assemblyLocation, "Data", "Models", "Asteroid");
            string[] modelList = Directory.GetFiles(path);
            foreach (string file in modelList)
            {
                string modelName = "Data\\Models\\Asteroid\\" + Path.GetFileNameWithoutExtension(file);
                // Content names have no extension, so files that share a base name end up under
                // one key and the last one loaded wins.
                precachedModels[modelName.ToLower()] = SpaceHogsGame.Instance.Content.Load<Model>(modelName);
            }

            path = Path.Combine(assemblyLocation, "Data", "Textures", "Asteroid");
            modelList = Directory.GetFiles(path);
            foreach (string file in modelList)
            {
                string modelName = "Data\\Textures\\Asteroid\\" + Path.GetFileNameWithoutExtension(file);
                precachedTextures[modelName.ToLower()] = SpaceHogsGame.Instance.Content.Load<Texture>(modelName);
            }

            effect = SpaceHogsGame.Instance.Content.Load<Effect>("Data\\Shaders\\Objects\\Asteroid");
            // Get effect parameters
            worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            diffuseMapParam = effect.Parameters.GetParameterBySemantic("DIFFUSE_MAP");
            worldParam = effect.Parameters.GetParameterBySemantic("WORLD");
            sunDirParam = effect.Parameters.GetParameterBySemantic("SUN_DIRECTION");
            sunColorParam = effect.Parameters.GetParameterBySemantic("SUN_COLOR");
            ambientLevelParam = effect.Parameters.GetParameterBySemantic("AMBIENT_LEVEL");
            bumpMapParam = effect.Parameters.GetParameterBySemantic("BUMP_MAP");
            worldInvTransposeParam = effect.Parameters.GetParameterBySemantic("WORLD_INVERSE_TRANSPOSE");
        }

        /// <summary>
        /// Removes this actor/entity from the game world.
        /// </summary>
        public override void Release()
        {
            // Removes the entity from the world and stops physics for its actor; PhysicsCollide
            // and the explosion path can both call this.
            world.RemoveEntity(this);
            actor.objActive = false;            
        }

        Matrix orientMatrix;
        Matrix transMatrix;
        Matrix worldMatrix;
        Matrix worldViewProjMatrix;
        /// <summary>
        /// Renders the asteroid to the screen:
        /// 1) Creates the orientation matrix based on the world's current state.
        /// 2) Creates a world matrix that represents the actor's position and orientation.
        /// 3) Passes the textures, matrices, etc, into the effect.
        /// </summary>
        /// <param name="viewProj">The combined view/projection matrix.</param>
        public override void Render(ref Matrix viewProj)
        {
            if (exploding == true)
            {
                explosionSystem.Render(ref viewProj);
            }

            // The rock stays drawn at the start of an explosion until the keep-alive timer runs
            // out, so it does not vanish before the blast covers it.
            if ((exploding == false) || (explosionKeepAliveTimer > 0.0f))
            {
                Matrix.CreateFromQuaternion(ref actor.objOrientation, out orientMatrix);
                Matrix.CreateTranslation(ref actor.objPosition, out transMatrix);
                Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);

                Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);

                worldViewProjectionParam.SetValue(worldViewProjMatrix);
                worldParam.SetValue(worldMatrix);

                // Normals need the inverse transpose so they stay perpendicular to the surface
                // under the world transform.
                worldInvTransposeParam.SetValue(Matrix.Transpose(Matrix.Invert(worldMatrix)));

                sunDirParam.SetValue(world.SunDirection);
                sunColorParam.SetValue(world.SunColor);

                bumpMapParam.SetValue(bumpMap);
                diffuseMapParam.SetValue(texture);
                ambientLevelParam.SetValue(0.4f);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Sets off the explosion bits
        /// </summary>
        public override void Explode()
        {
            // Points are added here as well as in PhysicsCollide, so an asteroid that goes through
            // both scores twice.
            world.PlayerEntity.AddScore(destroyPoints, true);
            base.Explode();
        }
    }
}
