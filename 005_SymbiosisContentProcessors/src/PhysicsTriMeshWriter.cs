/*
 * Serializes a PhysicsTriMesh into compiled content as the vertex count, the index count, every
 * vertex as three floats, and then every index as an int. It names PhysicsTriMeshReader and
 * PhysicsTriMesh as the runtime types that load it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Symbiosis.Physics;
using BoundingSphere = Microsoft.Xna.Framework.BoundingSphere;

namespace SymbiosisContentProcessors
{
    [ContentTypeWriter]
    public sealed class PhysicsTriMeshWriter : Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler.ContentTypeWriter<PhysicsTriMesh>
    {
        protected override void Write(ContentWriter output, PhysicsTriMesh value)
        {
            // Both counts come first so a loader can size its arrays before the data. For example,
            // 10 vertices and 12 indices take 8 + 120 + 48 bytes.
            output.Write(value.vertices.Length);
            output.Write(value.indices.Length);

            for (int i = 0; i < value.vertices.Length; i++)
            {
                output.Write(value.vertices[i].X);
                output.Write(value.vertices[i].Y);
                output.Write(value.vertices[i].Z);
            }

            for (int i = 0; i < value.indices.Length; i++)
            {
                output.Write(value.indices[i]);
            }
        }

        /// <summary>
        /// Returned as an assembly-qualified name so the loader can resolve the reader type by name
        /// at runtime.
        /// </summary>
        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return typeof(PhysicsTriMeshReader).AssemblyQualifiedName;
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return typeof(PhysicsTriMesh).AssemblyQualifiedName;
        }
    }
}
