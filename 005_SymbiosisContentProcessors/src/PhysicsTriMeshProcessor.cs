/*
 * Builds a model with the standard model processor, then turns the first mesh's vertex positions
 * and indices into a PhysicsTriMesh that travels with the model in its Tag. Positions are read by
 * walking the first part's raw vertex bytes one declared element at a time. Indices are copied and
 * shifted by each part's vertex offset so they address the shared vertex array directly. Only the
 * first mesh is read, so any other mesh adds nothing to the physics data.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.IO;
using Symbiosis;
using Symbiosis.Physics;

namespace SymbiosisContentProcessors
{
    [ContentProcessor(DisplayName = "Symbiosis TriMesh Processor")]
    public class PhysicsTriMeshProcessor : ModelProcessor
    {
        // Processes input and returns modified ModelContent
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            ModelContent output = base.Process(input, context);

            MemoryStream vertexStream = new MemoryStream(output.Meshes[0].MeshParts[0].VertexBuffer.VertexData);
            BinaryReader vertexReader = new BinaryReader(vertexStream);

            VertexDeclarationContent vertexDec = output.Meshes[0].MeshParts[0].VertexBuffer.VertexDeclaration;
            // The count is total bytes over bytes per vertex. For example, 320 bytes at a 32-byte
            // stride (position, normal, texture coordinate) gives 10 vertices.
            int vertexCount = output.Meshes[0].MeshParts[0].VertexBuffer.VertexData.Length / vertexDec.VertexStride.Value;
            Vector3[] vertices = new Vector3[vertexCount];

            for (int i = 0; i < vertexCount; i++)
            {
                // Elements are read back to back in declaration order. Each non-position element
                // must therefore be skipped by exactly its size to leave the reader on the next
                // field.
                foreach (VertexElement element in vertexDec.VertexElements)
                {
                    // A position is read as three floats whatever format it declares.
                    if (element.VertexElementUsage == VertexElementUsage.Position)
                    {
                        vertices[i].X = vertexReader.ReadSingle();
                        vertices[i].Y = vertexReader.ReadSingle();
                        vertices[i].Z = vertexReader.ReadSingle();
                        continue;
                    }

                    switch (element.VertexElementFormat)
                    {
                        case VertexElementFormat.Vector2:
                            {
                                vertexReader.ReadSingle();
                                vertexReader.ReadSingle();
                                break;
                            }
                        case VertexElementFormat.Vector3:
                            {
                                vertexReader.ReadSingle();
                                vertexReader.ReadSingle();
                                vertexReader.ReadSingle();
                                break;
                            }
                        case VertexElementFormat.Vector4:
                            {
                                vertexReader.ReadSingle();
                                vertexReader.ReadSingle();
                                vertexReader.ReadSingle();
                                vertexReader.ReadSingle();
                                break;
                            }
                        // Only two-, three- and four-float elements can be skipped here. Any other
                        // format stops processing rather than letting the reader drift into later
                        // vertices.
                        default: throw new Exception("Invalid vertex declaration element type!");
                    }
                }
            }

            // The indices go into a plain int array so the offsets below are added to this copy,
            // not to the model's own index buffer.
            int[] indexBuffer = new int[output.Meshes[0].MeshParts[0].IndexBuffer.Count];
            output.Meshes[0].MeshParts[0].IndexBuffer.CopyTo(indexBuffer, 0);
            // The parts share these buffers, and each part's indices count from its own first
            // vertex, so that offset is added to them.
            foreach (ModelMeshPartContent part in output.Meshes[0].MeshParts)
                for (int i = part.StartIndex; i < part.StartIndex + part.PrimitiveCount * 3; i++)
                    indexBuffer[i] += part.VertexOffset;

            PhysicsTriMesh triMesh = new PhysicsTriMesh();
            triMesh.vertices = vertices;
            triMesh.indices = indexBuffer;

            // The finished triangle mesh is attached as the model's Tag, which is how it leaves
            // the processor with the model.
            output.Tag = triMesh;
            
            return output;
        }
    }
}
