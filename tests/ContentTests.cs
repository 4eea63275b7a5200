using System;
using System.Diagnostics;
using System.IO;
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

        static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "XnaGames.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        // Builds one model with the Symbiosis TriMesh Processor in MonoGame's content builder.
        static (int exitCode, string output, string outputDir) BuildModel(string source)
        {
            string dir = Path.Combine(Path.GetTempPath(), "trimesh-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Content.mgcb"),
                "/platform:DesktopGL\n" +
                "/reference:" + Path.Combine(Root, "005_SymbiosisContentProcessors/bin/SymbiosisContentProcessors.dll") + "\n" +
                "/importer:FbxImporter\n/processor:PhysicsTriMeshProcessor\n" +
                "/build:" + source + ";model\n");
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Root,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (string arg in new[] { "mgcb", "/@:" + Path.Combine(dir, "Content.mgcb"), "/outputDir:" + Path.Combine(dir, "out"), "/intermediateDir:" + Path.Combine(dir, "obj"), "/workingDir:" + dir + "/" })
                start.ArgumentList.Add(arg);
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output, Path.Combine(dir, "out"));
            }
        }

        [Fact]
        public void TriMeshProcessorTagsTheModelWithItsMesh()
        {
            var build = BuildModel(Path.Combine(Root, "001_CollisionTest/Content/box.obj"));
            Assert.True(build.exitCode == 0, build.output);

            ContentManager content = new ContentManager(SpaceHogsGame.Instance.Services, build.outputDir);
            Model model = content.Load<Model>("model");
            PhysicsTriMesh mesh = Assert.IsType<PhysicsTriMesh>(model.Tag);

            // The cube's 6 faces, 4 corners and 2 triangles each.
            Assert.Equal(24, mesh.vertices.Length);
            Assert.Equal(36, mesh.indices.Length);
            Assert.All(mesh.vertices, v => Assert.Equal(new Vector3(0.5f), new Vector3(Math.Abs(v.X), Math.Abs(v.Y), Math.Abs(v.Z))));
            Assert.All(mesh.indices, i => Assert.InRange(i, 0, 23));
            Assert.Same(mesh, PhysicsTriMesh.LoadFromModel(model));
        }

        [Fact]
        public void TriMeshProcessorRejectsVertexElementsItCannotRead()
        {
            var build = BuildModel(Path.Combine(Root, "tests/colored.obj"));

            Assert.NotEqual(0, build.exitCode);
            Assert.Contains("Invalid vertex declaration element type!", build.output);
        }
    }
}
