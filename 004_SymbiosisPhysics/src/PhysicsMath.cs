using System;
using Microsoft.Xna.Framework;

namespace Symbiosis.Physics
{
    /// <summary>
    /// Intersection tests between collision meshes.
    /// </summary>
    public static class PhysicsMath
    {
        /// <summary>
        /// Depths up to this count as touching, not intersecting.
        /// </summary>
        private const float Touching = 1e-4f;

        /// <summary>
        /// Tests every triangle of mesh1 against every triangle of mesh2, both moved into world
        /// space by their matrices. Of the triangles of mesh1 that are hit, the one that mesh2
        /// reaches least deep behind gives the contact: normal is its outward face normal, from
        /// mesh1 toward mesh2, point2 is the deepest vertex of mesh2 behind that face, point1 its
        /// foot on the face, and push (minus normal times the depth) moves mesh1 out of mesh2.
        /// </summary>
        public static bool MeshIntersect(ref PhysicsTriMesh mesh1, ref PhysicsTriMesh mesh2, ref Matrix world1, ref Matrix world2,
            out Vector3 normal, out Vector3 push, out Vector3 point1, out Vector3 point2, out bool collision)
        {
            normal = Vector3.Zero;
            push = Vector3.Zero;
            point1 = Vector3.Zero;
            point2 = Vector3.Zero;
            collision = false;

            Vector3[] verts1 = new Vector3[mesh1.vertices.Length];
            Vector3.Transform(mesh1.vertices, ref world1, verts1);
            Vector3[] verts2 = new Vector3[mesh2.vertices.Length];
            Vector3.Transform(mesh2.vertices, ref world2, verts2);
            int[] ind1 = mesh1.indices;
            int[] ind2 = mesh2.indices;

            // Bounding boxes of mesh2's triangles, so most triangle pairs are rejected cheaply.
            BoundingBox[] boxes2 = new BoundingBox[ind2.Length / 3];
            for (int t = 0; t < boxes2.Length; t++)
            {
                boxes2[t] = TriangleBox(ref verts2[ind2[t * 3]], ref verts2[ind2[t * 3 + 1]], ref verts2[ind2[t * 3 + 2]]);
            }

            float bestDepth = float.MaxValue;

            for (int t1 = 0; t1 + 2 < ind1.Length; t1 += 3)
            {
                Vector3 a0 = verts1[ind1[t1]];
                Vector3 a1 = verts1[ind1[t1 + 1]];
                Vector3 a2 = verts1[ind1[t1 + 2]];
                BoundingBox box1 = TriangleBox(ref a0, ref a1, ref a2);

                bool hit = false;
                for (int t2 = 0; t2 < boxes2.Length && !hit; t2++)
                {
                    if (!box1.Intersects(boxes2[t2])) continue;

                    Vector3 b0 = verts2[ind2[t2 * 3]];
                    Vector3 b1 = verts2[ind2[t2 * 3 + 1]];
                    Vector3 b2 = verts2[ind2[t2 * 3 + 2]];

                    // Two triangles intersect when an edge of one passes through the other.
                    hit = SegmentTriangle(ref b0, ref b1, ref a0, ref a1, ref a2) ||
                          SegmentTriangle(ref b1, ref b2, ref a0, ref a1, ref a2) ||
                          SegmentTriangle(ref b2, ref b0, ref a0, ref a1, ref a2) ||
                          SegmentTriangle(ref a0, ref a1, ref b0, ref b1, ref b2) ||
                          SegmentTriangle(ref a1, ref a2, ref b0, ref b1, ref b2) ||
                          SegmentTriangle(ref a2, ref a0, ref b0, ref b1, ref b2);
                }
                if (!hit) continue;

                // Front faces wind clockwise, as XNA draws them, so this normal points out of mesh1.
                Vector3 faceNormal = Vector3.Cross(a2 - a0, a1 - a0);
                if (faceNormal.LengthSquared() == 0.0f) continue;
                faceNormal.Normalize();

                // The deepest vertex of mesh2 behind this face.
                float depth = 0.0f;
                Vector3 deepest = verts2[0];
                for (int v = 0; v < verts2.Length; v++)
                {
                    float behind = Vector3.Dot(a0 - verts2[v], faceNormal);
                    if (behind > depth)
                    {
                        depth = behind;
                        deepest = verts2[v];
                    }
                }

                if (depth < bestDepth)
                {
                    collision = true;
                    bestDepth = depth;
                    normal = faceNormal;
                    point2 = deepest;
                    point1 = deepest + faceNormal * depth;
                    push = -faceNormal * depth;
                }
            }

            // A face that mesh2 does not reach behind separates the two: they only touch.
            if (collision && bestDepth <= Touching)
            {
                collision = false;
                normal = push = point1 = point2 = Vector3.Zero;
            }
            return collision;
        }

        private static BoundingBox TriangleBox(ref Vector3 v0, ref Vector3 v1, ref Vector3 v2)
        {
            return new BoundingBox(Vector3.Min(v0, Vector3.Min(v1, v2)), Vector3.Max(v0, Vector3.Max(v1, v2)));
        }

        /// <summary>
        /// True when the segment from p to q touches the triangle v0, v1, v2.
        /// </summary>
        private static bool SegmentTriangle(ref Vector3 p, ref Vector3 q, ref Vector3 v0, ref Vector3 v1, ref Vector3 v2)
        {
            const float epsilon = 1e-7f;
            Vector3 dir = q - p;
            Vector3 edge1 = v1 - v0;
            Vector3 edge2 = v2 - v0;
            Vector3 pvec = Vector3.Cross(dir, edge2);
            float det = Vector3.Dot(edge1, pvec);
            if (Math.Abs(det) < epsilon) return false;

            float invDet = 1.0f / det;
            Vector3 tvec = p - v0;
            float u = Vector3.Dot(tvec, pvec) * invDet;
            if (u < 0.0f || u > 1.0f) return false;

            Vector3 qvec = Vector3.Cross(tvec, edge1);
            float v = Vector3.Dot(dir, qvec) * invDet;
            if (v < 0.0f || u + v > 1.0f) return false;

            float t = Vector3.Dot(edge2, qvec) * invDet;
            return t >= 0.0f && t <= 1.0f;
        }
    }
}
