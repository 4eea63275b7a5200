/*
 * Builds .obj models through the mgcb content builder with the PhysicsTriMeshProcessor into a new
 * temporary folder, then loads the output with a ContentManager. The tests check the
 * PhysicsTriMesh placed in each model's Tag, drop a box onto a plane through the threaded physics
 * scene, and check that an unreadable vertex format fails the build. Every test needs the
 * processor assembly already built under 005_SymbiosisContentProcessors/bin and the repository
 * root found from the test binary's folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs.Game;
using Symbiosis.Physics;
using Xunit;

namespace Tests
{
    public class ContentTests
    {
        public static readonly string Root = FindRoot();

        /// <summary>
        /// Walks up from the test binary's folder until it reaches the one holding XnaGames.sln. If
        /// no such folder exists, GetDirectoryName returns null at the drive root and Path.Combine
        /// then throws.
        /// </summary>
        static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "XnaGames.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        // Builds models with the Symbiosis TriMesh Processor in MonoGame's content builder, each
        // under its file name.
        static (int exitCode, string output, string outputDir) BuildModels(params string[] sources)
        {
            // A new GUID-named folder for each call keeps builds from sharing output or
            // intermediate files.
            string dir = Path.Combine(Path.GetTempPath(), "trimesh-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // In an mgcb response file, /importer and /processor apply to every /build after them.
            // Each source is built under its bare file name, so box.obj is loaded as "box".
            File.WriteAllText(Path.Combine(dir, "Content.mgcb"),
                "/platform:DesktopGL\n" +
                "/reference:" + Path.Combine(Root, "005_SymbiosisContentProcessors/bin/SymbiosisContentProcessors.dll") + "\n" +
                "/importer:FbxImporter\n/processor:PhysicsTriMeshProcessor\n" +
                string.Concat(Array.ConvertAll(sources, source => "/build:" + source + ";" + Path.GetFileNameWithoutExtension(source) + "\n")));
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Root,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // ArgumentList passes each argument whole, so paths containing spaces need no quoting.
            foreach (string arg in new[] { "mgcb", "/@:" + Path.Combine(dir, "Content.mgcb"), "/outputDir:" + Path.Combine(dir, "out"), "/intermediateDir:" + Path.Combine(dir, "obj"), "/workingDir:" + dir + "/" })
                start.ArgumentList.Add(arg);
            using (Process process = Process.Start(start))
            {
                // Both streams are joined so a failed assertion can show whatever the builder
                // printed, on either stream.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output, Path.Combine(dir, "out"));
            }
        }

        [Fact]
        public void TriMeshProcessorTagsTheModelWithItsMesh()
        {
            var build = BuildModels(Path.Combine(Root, "001_CollisionTest/Content/box.obj"), Path.Combine(Root, "tests/twoparts.obj"));
            Assert.True(build.exitCode == 0, build.output);

            // Loading a Model needs a graphics device service, which the game instance's services
            // supply.
            ContentManager content = new ContentManager(SpaceHogsGame.Instance.Services, build.outputDir);
            Model model = content.Load<Model>("box");
            PhysicsTriMesh mesh = Assert.IsType<PhysicsTriMesh>(model.Tag);

            // The cube's 6 faces, 4 corners and 2 triangles each.
            Assert.Equal(24, mesh.vertices.Length);
            Assert.Equal(36, mesh.indices.Length);
            // Comparing absolute values checks that every vertex is some cube corner at ±0.5
            // without fixing which one.
            Assert.All(mesh.vertices, v => Assert.Equal(new Vector3(0.5f), new Vector3(Math.Abs(v.X), Math.Abs(v.Y), Math.Abs(v.Z))));
            Assert.All(mesh.indices, i => Assert.InRange(i, 0, 23));
            // LoadFromModel must return the very object held in Tag, not an equal copy.
            Assert.Same(mesh, PhysicsTriMesh.LoadFromModel(model));

            // A mesh of two parts: the second part's triangle keeps its own corners.
            Model parts = content.Load<Model>("twoparts");
            Assert.Equal(2, parts.Meshes[0].MeshParts.Count);
            PhysicsTriMesh partsMesh = Assert.IsType<PhysicsTriMesh>(parts.Tag);
            // Sorted indices equal to 0 through 5 mean each vertex is used exactly once, so the
            // second part's triangle does not reuse the first part's vertices 0 to 2.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, partsMesh.indices.OrderBy(i => i));
            // With a tolerance of 1.0, X may range from 4 to 6 for the second part's corners.
            Assert.All(partsMesh.indices.Skip(3), i => Assert.Equal(5, partsMesh.vertices[i].X, 1.0f));
        }

        [Fact]
        public void CollisionTestBoxComesToRestOnThePlane()
        {
            var build = BuildModels(Path.Combine(Root, "001_CollisionTest/Content/box.obj"), Path.Combine(Root, "001_CollisionTest/Content/plane.obj"));
            Assert.True(build.exitCode == 0, build.output);
            ContentManager content = new ContentManager(SpaceHogsGame.Instance.Services, build.outputDir);

            // Set up as CollisionTest's Game1 and BoxObject do.
            PhysicsScene scene = new PhysicsScene();
            scene.StartProcessingThread();
            PhysicsActor plane = scene.CreateActor(content.Load<Model>("plane"));
            plane.objActive = true;
            plane.objIsSurreal = true;
            plane.objMass = 1000.0f;
            PhysicsActor box = scene.CreateActor(content.Load<Model>("box"));
            box.objActive = true;
            box.objPosition = new Vector3(1.5f, 6.0f, -2.0f);
            box.objMass = 10.0f;
            scene.GravityVector = new Vector3(0.0f, -9.81f, 0.0f);
            // Six hundred frames of 1/60 s give ten simulated seconds. The fall from Y 6 to 0.5 is
            // 5.5, which takes about sqrt(2 × 5.5 / 9.81) ≈ 1.06 s, leaving time for the box to
            // settle.
            for (int frame = 0; frame < 600; frame++)
            {
                scene.StartPhysicsFrame(1.0f / 60.0f);
                Assert.True(scene.WaitForPhysicsFrame(5000));
            }
            scene.StopProcessingThread();

            // It lies on the plane: its bottom at Y 0, give or take a frame's fall.
            Assert.InRange(box.Position.Y, 0.49f, 0.51f);
            Assert.InRange(box.Velocity.Y, -0.5f, 0.5f);
        }

        [Fact]
        public void TriMeshProcessorRejectsVertexElementsItCannotRead()
        {
            var build = BuildModels(Path.Combine(Root, "tests/colored.obj"));

            // Checks both the non-zero exit code and the processor's own message, so a build that
            // fails for another reason does not pass.
            Assert.NotEqual(0, build.exitCode);
            Assert.Contains("Invalid vertex declaration element type!", build.output);
        }
    }
}
