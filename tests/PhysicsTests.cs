/*
 * Tests the threaded PhysicsScene. Each test builds a scene, starts its processing thread, adds
 * actors with a hand-made box or plane mesh or with no mesh, runs one or two frames, stops the
 * thread and checks positions and velocities against worked values. Step waits at most five
 * seconds for a frame, so a stalled thread fails the test instead of hanging it. Actors without a
 * mesh are checked only through their radius, which is how the sphere tests make them collide.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Symbiosis.Physics;
using Xunit;

namespace Tests
{
    public class PhysicsTests
    {
        // A cube of side 1 with clockwise front faces, as the content pipeline gives them.
        static PhysicsTriMesh Box()
        {
            PhysicsTriMesh mesh = new PhysicsTriMesh();
            // Bits 0, 1 and 2 of i choose −0.5 or 0.5 on X, Y and Z, so vertex 5 (binary 101) is
            // (0.5, −0.5, 0.5).
            mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) != 0 ? 0.5f : -0.5f, (i & 2) != 0 ? 0.5f : -0.5f, (i & 4) != 0 ? 0.5f : -0.5f)).ToArray();
            // Each quad lists one face's corners in order; for example, 1, 3, 2, 0 are the four
            // corners with Z −0.5.
            int[][] quads = { new[] { 1, 3, 2, 0 }, new[] { 6, 7, 5, 4 }, new[] { 2, 6, 4, 0 }, new[] { 5, 7, 3, 1 }, new[] { 4, 5, 1, 0 }, new[] { 3, 7, 6, 2 } };
            // Quad a, b, c, d is split into triangles a, b, c and a, c, d, which keeps its
            // winding; six quads give 36 indices.
            mesh.indices = quads.SelectMany(q => new[] { q[0], q[1], q[2], q[0], q[2], q[3] }).ToArray();
            return mesh;
        }

        // A square of side 20 at Y 0 whose front face looks up.
        static PhysicsTriMesh Plane()
        {
            PhysicsTriMesh mesh = new PhysicsTriMesh();
            mesh.vertices = new[] { new Vector3(-10, 0, -10), new Vector3(10, 0, -10), new Vector3(10, 0, 10), new Vector3(-10, 0, 10) };
            // PhysicsMath takes a face normal as Cross(c − a, b − a). For triangle 1, 2, 3 that
            // gives (0, 400, 0) before normalizing, which points up.
            mesh.indices = new[] { 1, 2, 3, 1, 3, 0 };
            return mesh;
        }

        static PhysicsActor Actor(PhysicsScene scene, PhysicsTriMesh mesh, float radius, Vector3 position, float mass)
        {
            // The actor is created with no model, and its mesh is set directly afterward.
            PhysicsActor actor = scene.CreateActor(null);
            actor.objCollisionMesh = mesh;
            actor.CollisionSphereRadius = radius;
            actor.Position = position;
            actor.Mass = mass;
            actor.Active = true;
            return actor;
        }

        /// <summary>
        /// The default delta is one frame at 60 frames per second.
        /// </summary>
        static void Step(PhysicsScene scene, float delta = 1.0f / 60.0f)
        {
            scene.StartPhysicsFrame(delta);
            Assert.True(scene.WaitForPhysicsFrame(5000));
        }

        static PhysicsScene Scene()
        {
            PhysicsScene scene = new PhysicsScene();
            scene.StartProcessingThread();
            return scene;
        }

        [Fact]
        public void ActorFallsUnderGravity()
        {
            PhysicsScene scene = Scene();
            scene.GravityVector = new Vector3(0, -10, 0);
            PhysicsActor actor = Actor(scene, null, 1, new Vector3(0, 5, 0), 2);
            Step(scene, 0.5f);
            scene.StopProcessingThread();

            Assert.Equal(-5.0f, actor.Velocity.Y, 3);
            // Velocity is 2 × (−10 × 0.5) / 2 = −5. The position 2.5 is 5 + (−5 × 0.5), so the
            // move uses the velocity already updated this frame, not the 3.75 that an exact fall
            // would give.
            Assert.Equal(2.5f, actor.Position.Y, 3);
        }

        [Fact]
        public void SpheresOnCollisionCourseBounceApartAndReportIt()
        {
            PhysicsScene scene = Scene();
            // Centres 1.8 apart with radii of 1 overlap by 0.2 before the frame runs.
            PhysicsActor left = Actor(scene, null, 1, new Vector3(-0.9f, 0, 0), 1);
            PhysicsActor right = Actor(scene, null, 1, new Vector3(0.9f, 0, 0), 1);
            left.Velocity = new Vector3(1, 0, 0);
            right.Velocity = new Vector3(-1, 0, 0);
            List<PhysicsActor> hits = new List<PhysicsActor>();
            left.CollisionDelegate = (other, type) => { if (type == ActorCollisionEventType.Begin) hits.Add(other); };
            Step(scene);

            // Exactly one Begin event, naming the other sphere, is expected for the first contact.
            Assert.Equal(new[] { right }, hits);
            Assert.True(left.Velocity.X < 0 && right.Velocity.X > 0);

            // Still overlapping but moving apart, they are not pulled back together.
            Vector3 leftVelocity = left.Velocity;
            Step(scene);
            scene.StopProcessingThread();
            // The velocity must come out unchanged while the spheres still overlap.
            Assert.Equal(leftVelocity, left.Velocity);
        }

        [Fact]
        public void SpheresWithoutMassOrAtOnePointKeepTheirVelocities()
        {
            PhysicsScene scene = Scene();
            // The massless sphere overlaps the one at X 1. The test requires the massless one to
            // keep its velocity and the other to stay still.
            PhysicsActor massless = Actor(scene, null, 1, Vector3.Zero, 0);
            massless.Velocity = new Vector3(1, 0, 0);
            PhysicsActor hit = Actor(scene, null, 1, new Vector3(1, 0, 0), 1);
            // The first and second spheres share a centre, so the line between them has no
            // direction; both must keep their velocities.
            PhysicsActor first = Actor(scene, null, 1, new Vector3(100, 0, 0), 1);
            first.Velocity = new Vector3(1, 0, 0);
            PhysicsActor second = Actor(scene, null, 1, new Vector3(100, 0, 0), 1);
            Step(scene);
            scene.StopProcessingThread();

            Assert.Equal(new Vector3(1, 0, 0), massless.Velocity);
            Assert.Equal(Vector3.Zero, hit.Velocity);
            Assert.Equal(new Vector3(1, 0, 0), first.Velocity);
            Assert.Equal(Vector3.Zero, second.Velocity);
        }

        [Fact]
        public void AppliedForceActsForOneFrameOnly()
        {
            PhysicsScene scene = Scene();
            PhysicsActor actor = Actor(scene, null, 1, Vector3.Zero, 2);
            // A force of 10 on a mass of 2 gives an acceleration of 5, so a frame of 0.1 s adds
            // 0.5 to the velocity.
            actor.ApplyForceCenterOfMass(new Vector3(0, 10, 0));
            Step(scene, 0.1f);
            Assert.Equal(0.5f, actor.Velocity.Y, 3);
            Assert.Equal(Vector3.Zero, actor.FrameForce);
            Step(scene, 0.1f);
            scene.StopProcessingThread();

            Assert.Equal(0.5f, actor.Velocity.Y, 3);
        }

        [Fact]
        public void BoxLyingIntoPlaneIsPushedOutAlongItsNormal()
        {
            PhysicsScene scene = Scene();
            // 14.2 just covers the plane's half-diagonal, 10√2 ≈ 14.14, and the box's 0.87 covers
            // its own, √3 / 2 ≈ 0.866.
            PhysicsActor plane = Actor(scene, Plane(), 14.2f, Vector3.Zero, 1000);
            plane.objIsSurreal = true;
            // At Y 0.4 the box's bottom is at −0.1, so it lies 0.1 deep in the plane.
            PhysicsActor box = Actor(scene, Box(), 0.87f, new Vector3(1, 0.4f, 2), 10);
            box.Velocity = new Vector3(0, -1, 0);
            Step(scene);
            scene.StopProcessingThread();

            // Moved up by the depth of 0.1, and bounced up at half the speed it came in.
            Assert.Equal(0.5f + 0.5f / 60, box.Position.Y, 3);
            Assert.Equal(0.5f, box.Velocity.Y, 3);
            Assert.Equal(new Vector3(1, 0, 2), new Vector3(box.Position.X, 0, box.Position.Z));
        }

        [Fact]
        public void OverlappingBoxesAreSeparated()
        {
            PhysicsScene scene = Scene();
            PhysicsActor lower = Actor(scene, Box(), 0.87f, Vector3.Zero, 10);
            // The boxes overlap by 0.2 on Y, since their faces meet at 0.5 and 0.3.
            PhysicsActor upper = Actor(scene, Box(), 0.87f, new Vector3(0, 0.8f, 0), 10);
            Step(scene);
            scene.StopProcessingThread();

            // The upper box leaves the lower one through its top face.
            Assert.True(upper.Position.Y - lower.Position.Y >= 1.0f);
            Assert.Equal(0, upper.Position.X, 4);
            Assert.True(upper.Velocity.Y > 0 && lower.Velocity.Y < 0);
        }

        [Fact]
        public void BoxesApartMakeNoContact()
        {
            PhysicsScene scene = Scene();
            PhysicsActor first = Actor(scene, Box(), 0.87f, Vector3.Zero, 10);
            // Within each other's bounding spheres, but a corner gap apart.
            PhysicsActor second = Actor(scene, Box(), 0.87f, new Vector3(1.05f, 1.05f, 0), 10);
            Step(scene);
            scene.StopProcessingThread();

            // The centres are 1.05√2 ≈ 1.485 apart, less than the 1.74 of the two radii, so only
            // the mesh test can find that they do not touch; their faces are 0.05 apart on both X
            // and Y.
            Assert.Equal(Vector3.Zero, first.Position);
            Assert.Equal(new Vector3(1.05f, 1.05f, 0), second.Position);
            Assert.Equal(Vector3.Zero, second.Velocity);
        }

        [Theory]
        [InlineData(DistanceAttenuation.GlobalForce, 1.0f)]
        [InlineData(DistanceAttenuation.NoAttenuation, 1.0f)]
        [InlineData(DistanceAttenuation.InverseDistance, 0.25f)]
        [InlineData(DistanceAttenuation.InverseSquareDistance, 0.0625f)]
        [InlineData(DistanceAttenuation.InverseSquareRootDistance, 0.5f)]
        public void GlobalEffectPushesByItsAttenuation(DistanceAttenuation attenuation, float scale)
        {
            PhysicsScene scene = Scene();
            // The actor is 4 from the origin, so the expected scales are 1/4, 1/16 and 1/2. With a
            // mass of 1 and a 1 s frame, the velocity equals the scaled force.
            PhysicsActor actor = Actor(scene, null, 1, new Vector3(4, 0, 0), 1);
            PhysicsActor surreal = Actor(scene, null, 1, new Vector3(0, 50, 0), 1);
            surreal.objIsSurreal = true;
            PhysicsGlobalEffect effect = scene.CreateGlobalEffect();
            effect.Attenuation = attenuation;
            effect.Force = new Vector3(0, 8, 0);
            Step(scene, 1.0f);

            Assert.Equal(8 * scale, actor.Velocity.Y, 4);
            // The surreal actor must be untouched by the effect.
            Assert.Equal(Vector3.Zero, surreal.Velocity);

            effect.Release();
            Step(scene, 1.0f);
            scene.StopProcessingThread();
            // Once the effect is released, a second frame must leave the velocity as it was.
            Assert.Equal(8 * scale, actor.Velocity.Y, 4);
        }

        [Fact]
        public void StopProcessingThreadEndsTheThread()
        {
            PhysicsScene scene = Scene();
            PhysicsActor actor = Actor(scene, null, 1, Vector3.Zero, 1);
            actor.Velocity = Vector3.One;
            Step(scene);
            scene.StopProcessingThread();

            // No thread is left to run a frame.
            scene.StartPhysicsFrame(1.0f);
            Assert.False(scene.WaitForPhysicsFrame(300));
            // Only the first frame moved the actor, by the velocity of one over 1/60 s.
            Assert.Equal(Vector3.One / 60, actor.Position);
        }
    }
}
