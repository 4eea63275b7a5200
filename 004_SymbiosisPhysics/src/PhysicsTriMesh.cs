using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Symbiosis.Physics
{
    public sealed class PhysicsTriMesh : IDisposable
    {
        //LSB vertex, LSB vertex, LSB vertex ... LSB index, LSB index ...
        //Read as Int32, Int32
        //(number of verts, number of indices)
        public Vector3[] vertices;
        public int[] indices;
        public PhysicsTriMesh()
        {
            vertices = null;
            indices = null;
        }

        public void Dispose()
        {
        }

        public static PhysicsTriMesh LoadFromModel(Model model)
        {
            // Returns null when the model was not built with the trimesh content processor, rather
            // than throwing.
            if(model.Tag is PhysicsTriMesh)
            {
                return (PhysicsTriMesh)model.Tag;
            }
            else return null;
        }
    }

    /// <summary>
    /// Must read fields in exactly the order the content writer emitted them, or every later value
    /// is misaligned.
    /// </summary>
    public sealed class PhysicsTriMeshReader : ContentTypeReader<PhysicsTriMesh>
    {
        protected override PhysicsTriMesh Read(ContentReader input, PhysicsTriMesh existingInstance)
        {
            // Vertex and index counts come first as two Int32 values, so both arrays can be sized
            // before any element is read.
            int numberOfVertices = input.ReadInt32();
            int numberOfIndices = input.ReadInt32();

            PhysicsTriMesh triMesh = new PhysicsTriMesh();
            triMesh.vertices = new Vector3[numberOfVertices];
            triMesh.indices = new int[numberOfIndices];
            //Actually, indices needs to be read in now because otherwise it messes up the reader.
            //It's a little bit silly, but we need to do this to read the data properly.

            for (int i = 0; i < numberOfVertices; i++)
            {
                triMesh.vertices[i].X = input.ReadSingle();
                triMesh.vertices[i].Y = input.ReadSingle();
                triMesh.vertices[i].Z = input.ReadSingle();
            }
            for (int i = 0; i < numberOfIndices; i++)
            {
                triMesh.indices[i] = input.ReadInt32();
            }


            return triMesh;
        }
    }
}
