using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;

namespace Symbiosis.Physics
{
    public sealed class PhysicsScene
    {
        private Quaternion tempQuat;
        private Quaternion tempQuat2;
        private Matrix tempMat;
        private Vector3 tempVec;
        private Vector3 tempNormal;
        private float tempFloat;
        private int tempInt;
        private Thread processingThread = null;
        private List<PhysicsActor> actors = null;
        private List<PhysicsGlobalEffect> effects = null;
        private float frameDelta = 0;
        private float radAdd;
        private Matrix orientMatrix;
        private Matrix transMatrix;
        private Matrix worldMatrix1;
        private Matrix worldMatrix2;
        private Vector3 collisionPoint;
        private EventWaitHandle startFrame = null;
        private EventWaitHandle endFrame = null;

        private Vector3 VecUnitX = Vector3.UnitX;
        private Vector3 VecUnitY = Vector3.UnitY;
        private Vector3 VecUnitZ = Vector3.UnitZ;

        private Vector3 gravity = Vector3.Zero;

        public PhysicsScene()
        {
            actors = new List<PhysicsActor>();
            effects = new List<PhysicsGlobalEffect>();
        }

        public void StartProcessingThread()
        {
            // The wait handles are created here, so StartPhysicsFrame and WaitForPhysicsFrame must
            // not be called before this.
            processingThread = new Thread(new ThreadStart(ProcessingThreadProcess));
            // The handles of an earlier, stopped thread are closed before new ones replace them.
            if (startFrame != null) { startFrame.Close(); endFrame.Close(); }
            startFrame = new EventWaitHandle(false, EventResetMode.AutoReset);
            endFrame = new EventWaitHandle(false, EventResetMode.AutoReset);
            processingThread.Start();
        }

        public void StopProcessingThread()
        {
            // Interrupt wakes the worker from its wait with ThreadInterruptedException, which ends
            // its loop; Join waits until it has ended.
            processingThread.Interrupt();
            processingThread.Join();
            processingThread = null;
        }

        /// <summary>
        /// The delta is read by the worker thread, so it must be set before signalling the frame
        /// start.
        /// </summary>
        public void StartPhysicsFrame(float delta)
        {
            frameDelta = delta;
            startFrame.Set();
        }

        /// <summary>
        /// Returns false on timeout; the actor lists must not be changed from another thread until
        /// this has returned true.
        /// </summary>
        public Boolean WaitForPhysicsFrame(int timeout)
        {
            return endFrame.WaitOne(timeout, false);
        }

        public PhysicsActor CreateActor(Model collisionModel)
        {
            PhysicsActor actor = new PhysicsActor(this, collisionModel);
            actors.Add(actor);
            return actor;
        }

        public void RemoveActor(PhysicsActor actor)
        {
            actors.Remove(actor);
        }

        public PhysicsGlobalEffect CreateGlobalEffect()
        {
            PhysicsGlobalEffect eff = new PhysicsGlobalEffect(this);
            effects.Add(eff);
            return eff;
        }

        public void RemoveGlobalEffect(PhysicsGlobalEffect effect)
        {
            effects.Remove(effect);
        }

        private void ProcessingThreadProcess()
        {
            Thread processingThread = this.processingThread;

            // Pins the worker to hardware thread 5 on the Xbox 360 and gives it top priority so
            // the frame finishes quickly.
#if XBOX
            processingThread.SetProcessorAffinity(new int[] { 5 });
#endif
            processingThread.Priority = ThreadPriority.Highest;

            try
            {
                while (true)
                {
                    //Block, then do all processing
                    startFrame.WaitOne();

                    // The count is captured once per frame, so actors added or removed while the
                    // frame runs can make indexing go out of range.
                    tempInt = actors.Count;

                    for (int i = 0; i < tempInt; i++)
                    {
                        PhysicsActor mainActor = actors[i];
                        if (!mainActor.objActive) continue;

                        //Parse the actor list. For every actor...
                        for (int j = i + 1; j < tempInt; j++)
                        {
                            PhysicsActor testActor = actors[j];
                            if (!testActor.objActive) continue;

                            //...go through every other actor and determine if they intersect.
                            Vector3.Subtract(ref mainActor.objPosition, ref testActor.objPosition, out tempVec);

                            radAdd = mainActor.objCollisionSphereRadius + testActor.objCollisionSphereRadius; //To make this simple, add sphere radii together. It makes this faster.
                            tempFloat = tempVec.LengthSquared();      //Get the length of the intersect vector between actors. If less than the sum of the radii, perform full intersect test, else continue processing.
                            // Compares squared lengths to avoid a square root; for radii 2 and 3,
                            // centres up to 5 apart (25 squared) pass on to the narrow test.
                            if (radAdd * radAdd >= tempFloat)
                            {
                                if (mainActor.objCollisionMesh != null && testActor.objCollisionMesh != null)
                                {
                                    PhysicsTriMesh mesh1 = mainActor.objCollisionMesh; //The full collision mesh of actor 1.
                                    PhysicsTriMesh mesh2 = testActor.objCollisionMesh; //The full collision mesh of actor 2.
                                    //mesh1 and mesh2 are in local space. Get the world matrices of the meshes, and then we can get on with intersect testing.

                                    Matrix.CreateFromQuaternion(ref mainActor.objOrientation, out orientMatrix);
                                    Matrix.CreateTranslation(ref mainActor.objPosition, out transMatrix);
                                    Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix1);

                                    Matrix.CreateFromQuaternion(ref testActor.objOrientation, out orientMatrix);
                                    Matrix.CreateTranslation(ref testActor.objPosition, out transMatrix);
                                    Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix2);

                                    //Now for some intersect testing.
                                    if (PhysicsMath.MeshIntersect(ref mesh1, ref mesh2, ref worldMatrix1, ref worldMatrix2, out tempNormal, out tempVec, out Vector3 p1, out Vector3 p2, out bool _))
                                    {
                                        //The objects intersect.
                                        Matrix.Invert(ref worldMatrix1, out worldMatrix1);
                                        Matrix.Invert(ref worldMatrix2, out worldMatrix2);

                                        Vector3 cp;
                                        Vector3.Add(ref p1, ref p2, out cp);
                                        Vector3.Multiply(ref cp, 0.5f, out cp);

                                        //Respond to intersection.
                                        if (!mainActor.objIsSurreal)
                                        {
                                            //Apply force to actor 1
                                            Vector3.Transform(ref cp, ref worldMatrix1, out collisionPoint);
                                            mainActor.ApplyForce(tempVec * 10 * mainActor.objElasticity, collisionPoint);

                                            mainActor.objPosition += tempVec * 0.05f;
                                        }

                                        if (!testActor.objIsSurreal)
                                        {
                                            //Apply force to actor 2
                                            if (mainActor.objIsSurreal)
                                            {
                                                Vector3.Transform(ref cp, ref worldMatrix2, out collisionPoint);

                                                // Scales the push by momentum divided by the frame
                                                // time, so a zero frameDelta makes this infinite.
                                                float force = testActor.objMass * testActor.objVelocity.Length() / frameDelta;
                                                testActor.ApplyForce(tempNormal* force * (1 + mainActor.objElasticity), collisionPoint);
                                                // Moved out of the surreal actor by the depth, as in
                                                // the branch below; otherwise a resting actor sinks.
                                                testActor.objPosition += tempNormal * Vector3.Distance(p1, p2);
                                                System.Diagnostics.Debug.WriteLine(tempNormal.ToString());
                                            }
                                            else
                                            {
                                                Vector3.Transform(ref cp, ref worldMatrix2, out collisionPoint);
                                                testActor.ApplyForce(tempNormal * 50 * testActor.objElasticity, collisionPoint);

                                                //Force movement collection
                                                Vector3.Subtract(ref p1, ref p2, out tempVec);
                                                tempFloat = tempVec.Length();

                                                // Moves the second actor out along the normal by the
                                                // gap between the two contact points, removing the
                                                // overlap in one step.
                                                testActor.objPosition += tempNormal * tempFloat;
                                                testActor.objVelocity += tempNormal * testActor.objVelocity.Length();
                                            }
                                        }
                                    }
                                }
                                else if (mainActor.objCollisionMesh != null || testActor.objCollisionMesh != null)
                                {
                                    //Non-destructive collision response.
                                    //Determine which of the two is a mesh collision actor - this is the background one.
                                    PhysicsActor meshActor;
                                    PhysicsActor other;
                                    if (mainActor.objCollisionMesh != null) { meshActor = mainActor; other = testActor; }
                                    else { meshActor = testActor; other = mainActor; }


                                }
                                else
                                {
                                    //Non-destructive collision response.
                                    Vector3.Subtract(ref mainActor.objPosition, ref testActor.objPosition, out tempNormal); //Collision normal direction vector.
                                    tempNormal.Normalize();

                                    // Begin callbacks run on the physics thread and fire on every
                                    // frame the spheres overlap, not only on first contact.
                                    if (actors[i].CollisionDelegate != null) actors[i].CollisionDelegate(actors[j], ActorCollisionEventType.Begin);
                                    if (actors[j].CollisionDelegate != null) actors[j].CollisionDelegate(actors[i], ActorCollisionEventType.Begin);

                                    // Actors at one point have no normal to be pushed apart along.
                                    if (tempFloat == 0.0f) continue;

                                    // The impulse uses rv times 1.8 in place of (1 + e), so it
                                    // behaves like a fixed restitution of 0.8, independent of
                                    // objElasticity.
                                    float elasticityConstant = 1.8f;
                                    Vector3 rv = mainActor.objVelocity - testActor.objVelocity;
                                    // Actors already moving apart get no impulse, which would pull
                                    // them back together.
                                    if (Vector3.Dot(rv, tempNormal) >= 0.0f) continue;

                                    float factor = -Vector3.Dot(rv * elasticityConstant, tempNormal);
                                    // A zero-mass actor gives 1/0 = infinity here, so factor
                                    // becomes zero and neither velocity changes.
                                    factor /= Vector3.Dot(tempNormal, tempNormal) * (1.0f / mainActor.objMass + 1.0f / testActor.objMass);

                                    if (!mainActor.objIsSurreal && mainActor.objMass != 0.0f) mainActor.objVelocity += (factor / mainActor.objMass) * tempNormal;
                                    if (!testActor.objIsSurreal && testActor.objMass != 0.0f) testActor.objVelocity -= (factor / testActor.objMass) * tempNormal;
                                    //Go on TO THE NEXT ACTOR.
                                }
                            }
                        }
                    }

                    for (int i = 0; i < tempInt; i++)
                    {
                        PhysicsActor actor = actors[i];
                        if (!actor.objActive) continue;

                        // Only actors with positive mass are integrated; surreal ones still move
                        // with their current velocity but ignore forces and gravity.
                        if (actor.Mass > 0.0f)
                        {
                            //0-mass actors are not affected by this.
                            if (!actor.objIsSurreal)
                            {
                                // Gravity is scaled by mass and then divided out again, so every
                                // actor gets the same acceleration.
                                Vector3.Multiply(ref gravity, actor.objMass, out tempVec);
                                Vector3.Add(ref actor.netForce, ref tempVec, out actor.netForce);

                                // Global effects add their force, weakened by the actor's distance
                                // from the effect unless it is scene-wide.
                                for (int e = 0; e < effects.Count; e++)
                                {
                                    PhysicsGlobalEffect effect = effects[e];
                                    tempFloat = Vector3.Distance(actor.objPosition, effect.Position);
                                    switch (effect.Attenuation)
                                    {
                                        case DistanceAttenuation.InverseDistance: tempFloat = 1.0f / tempFloat; break;
                                        case DistanceAttenuation.InverseSquareDistance: tempFloat = 1.0f / (tempFloat * tempFloat); break;
                                        case DistanceAttenuation.InverseSquareRootDistance: tempFloat = 1.0f / (float)Math.Sqrt(tempFloat); break;
                                        default: tempFloat = 1.0f; break;
                                    }
                                    actor.netForce += effect.Force * tempFloat;
                                }

                                Vector3.Divide(ref actor.netForce, actor.objMass, out tempVec);
                                Vector3.Multiply(ref tempVec, frameDelta, out tempVec);
                                Vector3.Add(ref actor.objVelocity, ref tempVec, out actor.objVelocity);

                                Vector3.Divide(ref actor.netTorque, actor.objMoment, out tempVec);
                                Vector3.Multiply(ref tempVec, frameDelta, out tempVec);
                                Vector3.Add(ref actor.objAngularVelocity, ref tempVec, out actor.objAngularVelocity);
                            }

                            Vector3.Multiply(ref actor.objVelocity, frameDelta, out tempVec);
                            Vector3.Add(ref actor.objPosition, ref tempVec, out actor.objPosition);

                            // Spin is applied as three axis rotations in X, Y, Z order each frame;
                            // the order matters for large steps.
                            Quaternion.CreateFromAxisAngle(ref VecUnitX, actor.objAngularVelocity.X * frameDelta, out tempQuat);
                            Quaternion.Multiply(ref actor.objOrientation, ref tempQuat, out actor.objOrientation);

                            Quaternion.CreateFromAxisAngle(ref VecUnitY, actor.objAngularVelocity.Y * frameDelta, out tempQuat);
                            Quaternion.Multiply(ref actor.objOrientation, ref tempQuat, out actor.objOrientation);

                            Quaternion.CreateFromAxisAngle(ref VecUnitZ, actor.objAngularVelocity.Z * frameDelta, out tempQuat);
                            Quaternion.Multiply(ref actor.objOrientation, ref tempQuat, out actor.objOrientation);
                        }
                    }

                    // Forces of every actor, including inactive ones, are cleared, so force
                    // applied to an inactive actor never carries over.
                    for (int i = 0; i < tempInt; i++)
                    {
                        PhysicsActor actor = actors[i];
                        actor.netForce.X = 0;
                        actor.netForce.Y = 0;
                        actor.netForce.Z = 0;
                        actor.netTorque.X = 0;
                        actor.netTorque.Y = 0;
                        actor.netTorque.Z = 0;
                    }
                    // Signals the waiting game thread only after the clear, so the next frame
                    // never sees stale forces.
                    endFrame.Set();
                }
            }
            catch (ThreadInterruptedException)
            {
            }
        }


        public Vector3 GravityVector
        {
            get { return gravity; }
            set { gravity = value; }
        }
    }
}
