using Symbiosis.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceHogs.Game;

namespace SpaceHogs.World
{
    /// <summary>
    /// Draws the beam that is connected to the player that is
    /// capable of grabbing objects in the world.
    /// </summary>
    public class LaserBeam : WorldEntity
    {
        //The model loaded from the content manager
        Model model;
        //Effect to draw just this model with during this pass.
        Effect effect;
        EffectParameter worldViewProjectionParam;
        EffectParameter tractorBeamColor;
        /// <summary>
        /// Offset in the player's local space; Update rotates it by the player's orientation before
        /// adding the player position.
        /// </summary>
        public Vector3 myPosition;

        private Vector3 tempPosition;
        private Matrix orientation;
        private Matrix beamScaleMatrix; //makes beam longer and skinnier
        private Matrix orientMatrix;
        private Matrix worldViewProjMatrix;
        private Matrix transMatrix;
        private Matrix worldMatrix;

        public LaserBeam(GameWorld parent,  Vector3 position)
            : base(parent)
        {
            // Stretches the model 50 times along local Z and leaves X and Y unchanged, so a
            // unit-length mesh comes out 50 units long.
            beamScaleMatrix = Matrix.CreateScale(1.0f, 1.0f, 50.0f);
            myPosition = position;

            // Load the model
            model = SpaceHogsGame.Instance.Content.Load<Model>("Data\\Models\\tractorbeam");

            // Get effect
            effect = SpaceHogsGame.Instance.Content.Load<Effect>("Data\\Shaders\\Objects\\TractorBeam");
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshpart in mesh.MeshParts)
                {
                    meshpart.Effect = effect;
                }
            }

            // Get effect parameters
            worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            tractorBeamColor = effect.Parameters.GetParameterBySemantic("TRACTOR_BEAM_COLOR");

            actor = world.Physics.CreateActor(null);
            // Negative mass and a zero collision radius, so the physics system does not treat the
            // beam as a solid body.
            actor.objMass = -1.0f;
            actor.objCollisionSphereRadius = 0;
        }
        #region IWorldEntity Members

        /// <summary>
        /// Update the local position and orientation to represent where the beam should be
        /// compared to the player's position and orientation.
        /// </summary>
        /// <param name="delta">Time since the last update</param>
        public override void Update(float delta)
        {
            if (visible == true)
            {
                // Keeps the actor tied to the player: world position = player position +
                // myPosition rotated by the player's orientation.
                Matrix.CreateFromQuaternion(ref world.PlayerEntity.actor.objOrientation, out orientation);
                Vector3.Transform(ref myPosition, ref orientation, out tempPosition);
                Vector3.Add(ref world.PlayerEntity.actor.objPosition, ref tempPosition, out actor.objPosition);
            }
        }

        /// <summary>
        /// Set up and execute rendering pass for this model
        /// </summary>
        /// <param name="viewProj">View and projection matrices combined</param>
        public override void Render(ref Matrix viewProj)
        {
            if (visible == true)
            {
                // Placement is worked out again here, so the beam is drawn against the player's
                // latest position even if it moved after Update.
                Matrix.CreateFromQuaternion(ref world.PlayerEntity.actor.objOrientation, out orientation);
                Vector3.Transform(ref myPosition, ref orientation, out tempPosition);
                Vector3.Add(ref world.PlayerEntity.actor.objPosition, ref tempPosition, out actor.objPosition);

                Matrix.CreateFromQuaternion(ref world.PlayerEntity.actor.objOrientation, out orientMatrix);
                Matrix.CreateTranslation(ref actor.objPosition, out transMatrix);
                Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);

                Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);

                //Scale beam so that it stretches and doesn't pop up
                worldViewProjMatrix = beamScaleMatrix * worldViewProjMatrix;

                worldViewProjectionParam.SetValue(worldViewProjMatrix);
                tractorBeamColor.SetValue(new Vector4(1.0f, 0.0f, 1.0f, 1.0f));

                foreach (ModelMesh mesh in model.Meshes)
                {
                    mesh.Draw();
                }
            }
        }
        #endregion
    }
}
