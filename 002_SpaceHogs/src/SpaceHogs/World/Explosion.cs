/*
 * Drives a pooled particle burst for any world entity that explodes. Every instance keeps a fixed
 * set of 200 particles that move between a live list and a dead list: Spawn makes all of them live
 * at a given point with random outward speeds, Update moves and ages them and sends expired ones
 * back to the dead list, and Render draws each live one as the shared particle model. The model,
 * effect and effect parameters are static, so PrecacheAssets must run once before any instance is
 * rendered. LiveParticles falls to zero once every particle's life has run out, which lets an
 * owner tell when the burst has ended.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpaceHogs.Game;
using Microsoft.Xna.Framework.Input;

namespace SpaceHogs.World
{
    /// <summary>
    /// Performs Explosion duties for any gameWorld entity
    /// </summary>
    public class Explosion
    {
        //Graphics
        private static Model model;
        private static Effect effect;

        //Refs
        private GameWorld world;

        //Variable
        #region Graphics refs
        private static EffectParameter worldViewProjectionParam;
        private static EffectParameter particleColor;
        private static EffectParameter randomNumber;
        private static EffectParameter scaleMatrixParam;

        #endregion

        /// <summary>
        /// Pool size; all particles are created once in the constructor and then reused, so an
        /// explosion never allocates particles after that.
        /// </summary>
        private int targetNumPaticle = 200;
        /// <summary>
        /// Upper bound of each particle's random speed, in units per second, before the spawning
        /// velocity is added.
        /// </summary>
        public float ParticleVelocityScale = 150.0f;
        public float ParticleSizeScale = 10.0f; // Scale applied to each particle

        private System.Random rnd = new Random();

        private Matrix scaleMatrix;
        private List<Particle> particles;
        private List<Particle> deadParticles;
        /// <summary>
        /// Reused scratch list, so expired particles are not removed from particles while the loop
        /// is still walking it.
        /// </summary>
        private List<Particle> deleted = new List<Particle>();
        private Vector3 basePosition;

        // Sound
        private Cue explosionSound;

        private Matrix worldMat, worldViewProjMat;

        public Explosion(GameWorld parent)
        {
            world = parent;

            deadParticles = new List<Particle>();
            for (int i = 0; i < targetNumPaticle; i++)
            {
                // Particle must be a reference type, since Update and Spawn change list elements
                // in place through the indexer.
                deadParticles.Add(new Particle());
            }

            particles = new List<Particle>();
        }
        public static void PrecacheAssets()
        {
            model = SpaceHogsGame.Instance.Content.Load<Model>(@"Data/Models/particles");

            effect = SpaceHogsGame.Instance.Content.Load<Effect>(@"Data\Shaders\Objects\Particle");

            // Every mesh part is switched to the particle effect, so mesh.Draw in Render uses the
            // parameters set below.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }

            worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            particleColor = effect.Parameters.GetParameterBySemantic("PARTICLE_COLOR");
            randomNumber = effect.Parameters.GetParameterBySemantic("RANDOM_NUMBER");
            scaleMatrixParam = effect.Parameters.GetParameterBySemantic("SCALE");

        }


        /// <summary>
        /// Calling Spawn again while a burst is running restarts all 200 particles from the new
        /// position rather than adding more.
        /// </summary>
        public void Spawn(Vector3 pos, Vector3 vel)
        {
            basePosition = pos;

            // Kill off all live particles
            for (int i = 0; i < particles.Count; i++)
            {
                deadParticles.Add(particles[i]);
            }
            particles.Clear();

            for (int i = 0; i < deadParticles.Count; i++)
            {
                Particle particle = deadParticles[i];

                particle.position.X = 0.0f;
                particle.position.Y = 0.0f;
                particle.position.Z = 0.0f;
                // Puts the particle exactly at basePosition, since its position was cleared to
                // zero just before.
                Vector3.Add(ref particle.position, ref basePosition, out particle.position);

                // Give it a random velocity in a sphere
                particle.velocity.X = (float)(rnd.NextDouble() - 0.5);
                particle.velocity.Y = (float)(rnd.NextDouble() - 0.5);
                particle.velocity.Z = (float)(rnd.NextDouble() - 0.5);
                particle.velocity.Normalize();
                // The direction comes from a normalized random vector, and the speed is a uniform
                // fraction of ParticleVelocityScale; with the default 150, a draw of 0.4 gives a
                // speed of 60.
                particle.velocity *= (float)rnd.NextDouble() * ParticleVelocityScale;

                // Adding the source velocity makes the whole cloud drift with the thing that
                // exploded.
                particle.velocity += vel;

                particle.color.X = 1.0f;
                particle.color.Y = 1.0f;
                particle.color.Z = 0.0f;
                particle.color.W = 1.0f;

                // Each particle lasts a random 0 to 2.5 seconds, so the burst thins out gradually
                // rather than vanishing at once.
                particle.life = (float)rnd.NextDouble() * 2.5f;

                particles.Add(particle);
            }

            deadParticles.Clear();

            // A uniform scale of 10 with the default ParticleSizeScale, which Render passes to the
            // shader as the particle size.
            Matrix.CreateScale(ParticleSizeScale, out scaleMatrix);
        }

        public void Update(float delta)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].position += particles[i].velocity * delta;
                particles[i].life -= delta;

                // A particle is dropped only once its life goes below zero, so one at exactly 0
                // lasts one more frame.
                if (particles[i].life < 0.0f)
                {
                    deleted.Add(particles[i]);
                }
            }

            for (int i = 0; i < deleted.Count; i++)
            {
                particles.Remove(deleted[i]);
                deadParticles.Add(deleted[i]);

            }
            deleted.Clear();
        }

        public void Render(ref Matrix viewProj)
        {
            scaleMatrixParam.SetValue(scaleMatrix);

            for (int i = 0; i < particles.Count; i++)
            {
                // Each particle gets a world matrix that is only a translation, so every particle
                // is drawn at the same scale and orientation.
                Matrix.CreateTranslation(ref particles[i].position, out worldMat);
                Matrix.Multiply(ref worldMat, ref viewProj, out worldViewProjMat);
                worldViewProjectionParam.SetValue(worldViewProjMat);

                particleColor.SetValue(particles[i].color);

                // A new random value for each particle every frame, which the shader can use to
                // vary each draw.
                randomNumber.SetValue((float)rnd.NextDouble());


                foreach (ModelMesh mesh in model.Meshes)
                {
                    mesh.Draw();
                }

            }

        }

        /// <summary>
        /// Reaches 0 once every spawned particle has expired, and is also 0 before the first Spawn.
        /// </summary>
        public int LiveParticles { get { return particles.Count; } }
    }
}
