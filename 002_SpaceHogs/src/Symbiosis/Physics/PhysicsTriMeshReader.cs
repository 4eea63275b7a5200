/*
 * Content pipeline reader that turns serialized data into a PhysicsTriMesh. The stream holds two
 * Int32 counts, then three Singles per vertex, then one Int32 per index. A mesh with 3 vertices
 * and 3 indices therefore reads 8 + 36 + 12 = 56 bytes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Symbiosis.Physics
{
    /// <summary>
    /// Defines the type which will be used to pack the physics content 
    /// defined within the PhyTriMesh 
    /// </summary>
    public sealed class PhysicsTriMeshReader : ContentTypeReader<PhysicsTriMesh>
    {
        /// <summary>
        /// existingInstance is not used; each read builds a new PhysicsTriMesh.
        /// </summary>
        protected override PhysicsTriMesh Read(ContentReader input, PhysicsTriMesh existingInstance)
        {
            int vertexCount = input.ReadInt32();
            int indexCount = input.ReadInt32();

            PhysicsTriMesh p = new PhysicsTriMesh();

            // The arrays are sized straight from the counts read above, so the counts must match
            // the data that follows them.
            p.vertices = new Vector3[vertexCount];
            p.indices = new int[indexCount];

            for (int i = 0; i < vertexCount; i++)
            {
                // Components are read in X, Y, Z order, and all vertices come before any index;
                // the writer must use this same order.
                p.vertices[i].X = input.ReadSingle();
                p.vertices[i].Y = input.ReadSingle();
                p.vertices[i].Z = input.ReadSingle();
            }

            for (int i = 0; i < indexCount; i++)
            {
                p.indices[i] = input.ReadInt32();
            }

            return p;
        }
    }
}
