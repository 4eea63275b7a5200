/*
 * Draws a cyan beam model that is stretched along its local Z axis and kept fixed to the player's
 * ship. Both Update and Render rotate the constructor's offset by the player's orientation and add
 * the player's position, and they write the result into the beam's physics actor. The actor's
 * position therefore comes only from this calculation and not from the scene's integration.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SpaceHogs.World
{
    public class TractorBeam : WorldEntity
    {
        public TractorBeam(GameWorld parent, Vector3 position)
            : base(parent)
        {
            // Scales Z only. Render applies this scale before the world and view-projection
            // transforms, so the beam lengthens along its own axis.
            beamScaleMatrix = Matrix.CreateScale(1.0f, 1.0f, 50.0f);
            myPosition = position;
            model = Game.SpaceHogsGame.Instance.Content.Load<Model>(@"Data\Models\tractorbeam");
            effect = Game.SpaceHogsGame.Instance.Content.Load<Effect>(@"Data\Shaders\Objects\TractorBeam");

            // Every mesh part is given the beam effect, so mesh.Draw in Render uses that shader
            // and the parameter values set just before it.
            foreach (ModelMesh mesh in model.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)                
                    part.Effect = effect;  
                   
            worldViewProjectionParam = effect.Parameters.GetParameterBySemantic("WORLDVIEWPROJECTION");
            tractorBeamColor = effect.Parameters.GetParameterBySemantic("TRACTOR_BEAM_COLOR");   


            // No collision model means no mesh and a radius of 0. The negative mass fails the
            // scene's mass > 0 test, so the physics step never moves this actor.
            actor = world.Physics.CreateActor(null);            
            actor.objMass = -1.0f;
            actor.objCollisionSphereRadius = 0.0f;
        }

        /// <summary>
        /// Offset from the player's ship in the ship's local frame, not a world position.
        /// </summary>
        public Vector3 myPosition;

        public override void Update(float delta)
        {
            if (visible)
            {                
                // Rotating the offset by the ship's orientation keeps the beam on the same side of
                // the ship as the ship turns.
                Matrix.CreateFromQuaternion(ref world.PlayerEntity.actor.objOrientation, out orientation);
                Vector3.Transform(ref myPosition, ref orientation, out tempPosition);
                Vector3.Add(ref world.PlayerEntity.actor.objPosition, ref tempPosition, out actor.objPosition);                
            }           
        }

        public override void Render(ref Matrix viewProj)
        {
            if (visible)
            {                
                // The position is recomputed here, so the beam is drawn using the ship's pose at
                // draw time.
                Matrix.CreateFromQuaternion(ref world.PlayerEntity.actor.objOrientation, out orientation);
                Vector3.Transform(ref myPosition, ref orientation, out tempPosition);
                Vector3.Add(ref world.PlayerEntity.actor.objPosition, ref tempPosition, out actor.objPosition);
                Matrix.CreateFromQuaternion(ref world.PlayerEntity.actor.objOrientation, out orientMatrix);                              
                Matrix.CreateTranslation(ref actor.objPosition, out transMatrix);
                Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix);
                Matrix.Multiply(ref worldMatrix, ref viewProj, out worldViewProjMatrix);                
                // XNA uses row vectors, so placing the scale on the left applies it first, in
                // model space.
                worldViewProjMatrix = beamScaleMatrix * worldViewProjMatrix;
                worldViewProjectionParam.SetValue(worldViewProjMatrix);
                // Opaque cyan, given as RGBA.
                tractorBeamColor.SetValue(new Vector4(0.0f, 1.0f, 1.0f, 1.0f));
                foreach (ModelMesh mesh in model.Meshes)
                    mesh.Draw();                       
            }
        }

        

        private Model model;
        private Effect effect;

        private EffectParameter worldViewProjectionParam;
        private EffectParameter tractorBeamColor;

        /// <summary>
        /// Scratch values reused by the ref/out math calls on every frame.
        /// </summary>
        private Vector3 tempPosition;
        private Matrix orientation;
        private Matrix beamScaleMatrix;
        

        private Matrix orientMatrix;
        private Matrix worldViewProjMatrix;
        private Matrix transMatrix;
        private Matrix worldMatrix;
    }

}
