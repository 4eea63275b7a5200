using System;
using System.Runtime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Symbiosis.Physics
{
    /// <summary>
    /// Represents a tri-mesh object that has been loaded from a valid tri-mesh 
    /// content pipeline file.
    /// </summary>
    public sealed class PhysicsTriMesh : IDisposable
    {
        #region Build-time Data

        public Vector3[] vertices;
        public int[] indices;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Create a new physics tri mesh object
        /// </summary>
        public PhysicsTriMesh()
        {
            this.vertices = null;
            this.indices = null;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose the tri-mesh object created by the physics engine.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Get the PhyTriMesh for a Model object that was loaded from XNA content
        /// tags using the PhyTriMeshReader Content Reader
        /// </summary>
        /// <returns>A PhyTriMesh for this model. None can be found, null value</returns>
        public static PhysicsTriMesh LoadFromModel(Model model)
        {
            // This instance is replaced on the next line and never returned.
            PhysicsTriMesh triMesh = new PhysicsTriMesh();
            
            triMesh = model.Tag as PhysicsTriMesh;

            return triMesh;
        }
    }
}
