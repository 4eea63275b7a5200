/*
 * Steps rigid-body physics on a worker thread, one step per signal. The game thread calls
 * StartPhysicsFrame with the time step. The worker then resolves collisions for each active pair,
 * integrates forces, velocities and rotations, clears the accumulated forces, and signals
 * endFrame, which WaitForPhysicsFrame waits on. StartProcessingThread must run before the first
 * StartPhysicsFrame, because it creates both events. Actors and global effects are created through
 * the scene and kept in its lists, and the scratch fields are used only by the worker loop.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Symbiosis.Physics
{

	public sealed class PhysicsScene
	{

		private Thread processingThread = null;

		private List<PhysicsActor> actors;

		private List<PhysicsGlobalEffect> effects;

		private float frameDelta;

		/// <summary>
		/// Both events reset automatically, so each Set releases one wait. That gives one step per
		/// StartPhysicsFrame and one WaitForPhysicsFrame return per finished step.
		/// </summary>
		private EventWaitHandle startFrame;
		private EventWaitHandle endFrame;

		/// <summary>
		/// These copies exist because the ref overloads of Quaternion.CreateFromAxisAngle need
		/// variables, and Vector3.UnitX and the others are properties.
		/// </summary>
		Vector3 VecUnitX = Vector3.UnitX;
		Vector3 VecUnitY = Vector3.UnitY;
		Vector3 VecUnitZ = Vector3.UnitZ;

		public PhysicsScene()
		{
			actors = new List<PhysicsActor>();
			effects = new List<PhysicsGlobalEffect>();
		}

		public void StartProcessingThread()
		{
			processingThread = new Thread(ProcessingThreadProcess);
			startFrame = new EventWaitHandle(false, EventResetMode.AutoReset);
			endFrame = new EventWaitHandle(false, EventResetMode.AutoReset);
			processingThread.Start();
		}

		public void StopProcessingThread()
		{
			// Abort raises ThreadAbortException in the worker, which the loop catches so the
			// thread ends quietly. StartProcessingThread has to be called again before any further
			// frames.
			processingThread.Abort();
			processingThread = null;
		}

		public void StartPhysicsFrame(float delta)
		{
			// The delta is stored before the signal, so the worker reads this frame's value.
			frameDelta = delta;
			startFrame.Set();
		}

		public bool WaitForPhysicsFrame(int timeout)
		{
			// Returns false if timeout milliseconds pass without a finished step.
			return endFrame.WaitOne(timeout, false);
		}

		public PhysicsActor CreateActor(Model collisionModel)
		{
			PhysicsActor newActor = new PhysicsActor(this, collisionModel);
			actors.Add(newActor);
			return newActor;
		}

		public void RemoveActor(PhysicsActor actor)
		{
			actors.Remove(actor);
		}

		public PhysicsGlobalEffect CreateGlobalEffect()
		{
			PhysicsGlobalEffect newEffect = new PhysicsGlobalEffect(this);
			effects.Add(newEffect);
			return newEffect;
		}

		public void RemoveGlobalEffect(PhysicsGlobalEffect effect)
		{
			effects.Remove(effect);
		}

		/// <summary>
		/// An acceleration, not a force: the step multiplies it by each actor's mass and later
		/// divides by that mass, so every non-surreal actor gains the same velocity from it.
		/// </summary>
		Vector3 gravity = Vector3.Zero;

		private Quaternion tempQuat;
		private Quaternion tempQuat2;
		private Matrix tempMat;
		private Vector3 tempVec;
		private Vector3 tempNormal;
		private float tempFloat;
		private int tempInt;
		private float radAdd;

		Matrix orientMatrix;
		Matrix transMatrix;
		Matrix worldMatrix1;
		Matrix worldMatrix2;

		Vector3 collisionPoint;

		void ProcessingThreadProcess()
		{
			try
			{
				while (true)
				{
					startFrame.WaitOne();
					// The count is read once per step, and all three loops cover that many actors.
					tempInt = actors.Count;
					for (int i = 0; i < tempInt; i++)
					{
						PhysicsActor a = actors[i];
						if (a.objActive)
						{
							// Collision Detection
							for (int j = i + 1; j < tempInt; j++)
							{
								PhysicsActor b = actors[j];
								if (b.objActive)
								{
									// Broad phase: compares the squared distance with the squared
									// sum of radii, which avoids a square root. Radii 2 and 3 at
									// distance 4 give 25 >= 16, so the pair overlaps.
									Vector3.Subtract(ref a.objPosition, ref b.objPosition, out tempVec);
									radAdd = a.objCollisionSphereRadius + b.objCollisionSphereRadius;
									tempFloat = tempVec.LengthSquared();
									if (radAdd * radAdd >= tempFloat)
									{
										// When both actors have meshes, the triangles are tested
										// in world space, using matrices built from each actor's
										// orientation followed by its translation.
										if (a.objCollisionMesh != null && b.objCollisionMesh != null)
										{
											PhysicsTriMesh mesh1 = a.objCollisionMesh;
											PhysicsTriMesh mesh2 = b.objCollisionMesh;
											Matrix.CreateFromQuaternion(ref a.objOrientation, out orientMatrix);
											Matrix.CreateTranslation(ref a.objPosition, out transMatrix);
											Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix1);
											Matrix.CreateFromQuaternion(ref b.objOrientation, out orientMatrix);
											Matrix.CreateTranslation(ref b.objPosition, out transMatrix);
											Matrix.Multiply(ref orientMatrix, ref transMatrix, out worldMatrix2);

                                            

											Vector3 point1;
											Vector3 point2;
											bool collision;

											Vector3 ip, pen;

                                            

											if (PhysicsMath.MeshIntersect(ref mesh1, ref mesh2, ref worldMatrix1, ref worldMatrix2, out ip, out point1, out point2, out pen, out collision))
											{
												// Halving point2 + pen gives the contact point. The
												// inverted matrices map that point into each actor's
												// local frame before it reaches ApplyForce, which
												// does not use it.
												Matrix.Invert(ref worldMatrix1, out worldMatrix1);
												Matrix.Invert(ref worldMatrix2, out worldMatrix2);

                                                

												Vector3 middlePoint;

												Vector3.Add(ref point2, ref pen, out middlePoint);
												Vector3.Multiply(ref middlePoint, 0.5f, out middlePoint);

												// A non-surreal a gets a force along point1, scaled
												// by 10 and its elasticity, and is also moved at
												// once by 5% of point1.
												if (!a.objIsSurreal)
												{
													Vector3.Transform(ref middlePoint, ref worldMatrix1, out collisionPoint);
													a.ApplyForce(point1 * 10.0f * a.objElasticity, collisionPoint);
													a.objPosition += point1 * 0.05f;                                                                                                        
												}
												if (!b.objIsSurreal)
												{

                                                    

													// Against a surreal a, b gets a force along ip equal
													// to its momentum divided by the step, times 1 + a's
													// elasticity. For example, mass 2, speed 3 and delta
													// 0.02 give 300, which becomes 450 at elasticity
													// 0.5.
													if (a.objIsSurreal)
													{
														Vector3.Transform(ref middlePoint, ref worldMatrix2, out collisionPoint);
														float force = (b.objMass * b.objVelocity.Length()) / frameDelta;
														b.ApplyForce(ip * force * (1.0f + a.objElasticity), collisionPoint);
													}
													else
													{
														// Otherwise b is pushed along ip, moved along ip by
														// the length of point2 - pen, and given extra
														// velocity along ip equal to its current speed.
														Vector3.Transform(ref middlePoint, ref worldMatrix2, out collisionPoint);
														b.ApplyForce(ip * 50.0f * b.objElasticity, collisionPoint);
                                                                                                                                                                                                                                                                                                                                
                                                        Vector3.Subtract(ref point2, ref pen, out tempVec);
                                                        tempFloat = tempVec.Length();
                                                        b.objPosition += ip * tempFloat;
                                                        b.objVelocity += ip * b.objVelocity.Length();
                                                        


													}
												}
											}
										}
										else if (a.objCollisionMesh != null || b.objCollisionMesh != null)
										{
											// When only one actor has a mesh, the pair is
											// reordered so actor1 holds the mesh; no response and
											// no callback follow.
											PhysicsActor actor1 = a;
											PhysicsActor actor2 = b;


											if (actor1.objCollisionMesh == null)
											{
												PhysicsActor temp = actor1;
												actor1 = actor2;
												actor2 = temp;                                                                                                
											}
										}
										else
										{
											// Both actors are spheres only; the normal points from
											// b towards a.
											Vector3.Subtract(ref a.objPosition, ref b.objPosition, out tempNormal);
											tempNormal.Normalize();

											// Both callbacks run before the checks below, so they
											// fire for every overlapping sphere pair, including
											// coincident pairs and pairs already moving apart.
											if (actors[i].CollisionDelegate != null)
												actors[i].CollisionDelegate(actors[j], ActorCollisionEventType.Begin);

											if (actors[j].CollisionDelegate != null)
												actors[j].CollisionDelegate(actors[i], ActorCollisionEventType.Begin);

											// Actors at one point have no normal to be pushed
											// apart along.
											if (tempFloat == 0.0f)
												continue;

											// 1.8 acts as 1 + e in the impulse formula. Example: a
											// has mass 1 and moves at 2 along +Z towards a resting
											// b of mass 1, with normal (0, 0, -1). Then j1 = 3.6 /
											// 2 = 1.8, which leaves a at 0.2 and b at 1.8 along
											// +Z.
											float restitution = 1.8f;
											Vector3 velocityDifference = a.objVelocity - b.objVelocity;
											// Actors already moving apart get no impulse, which
											// would pull them back together.
											if (Vector3.Dot(velocityDifference, tempNormal) >= 0.0f)
												continue;
											float j1 = -Vector3.Dot((velocityDifference) * restitution, tempNormal);
											// Dividing by the dot product of the normal with
											// itself, which is 1 after normalizing, keeps the
											// general impulse formula. A zero-mass actor makes
											// this infinite, so j1 becomes zero and that actor is
											// left as it is.
											j1 /= Vector3.Dot(tempNormal, tempNormal) * (1.0f / a.objMass + 1.0f / b.objMass);                                                                                                            
											// The two actors get equal and opposite impulses, each
											// scaled by its inverse mass; surreal or zero-mass
											// actors keep their velocity.
											if (!a.objIsSurreal && a.objMass != 0.0f)
											{
												a.objVelocity += (j1 / a.objMass) * tempNormal;
                                                
                                                
                                                
                                                
                                                
                                                                                                                
											}
											if (!b.objIsSurreal && b.objMass != 0.0f)
											{
												b.objVelocity -= (j1 / b.objMass) * tempNormal;
                                                                                                                                                                
											}
										}
									}
								}
							}
							// end Collision detection
						}
					}
					// Integration: only active actors with positive mass move.
					for (int i = 0; i < tempInt; i++)
					{
						PhysicsActor a = actors[i];
						if (a.objActive && a.Mass > 0.0f)
						{
							// Surreal actors skip gravity, forces and torque, but they are still
							// moved by their velocity below.
							if (!a.objIsSurreal)
							{
								// The velocity is updated first, and that new velocity is then
								// used to move the position.
								Vector3.Multiply(ref gravity, a.objMass, out tempVec);
								Vector3.Add(ref a.netForce, ref tempVec, out a.netForce);
								Vector3.Divide(ref a.netForce, a.objMass, out tempVec);
								Vector3.Multiply(ref tempVec, frameDelta, out tempVec);
								Vector3.Add(ref a.objVelocity, ref tempVec, out a.objVelocity);
								Vector3.Divide(ref a.netTorque, a.objMoment, out tempVec);
								Vector3.Multiply(ref tempVec, frameDelta, out tempVec);
								Vector3.Add(ref a.objAngularVelocity, ref tempVec, out a.objAngularVelocity);

							}
							// Example: a velocity of (0, 0, 10) with delta 0.016 moves the actor
							// 0.16 along Z.
							Vector3.Multiply(ref a.objVelocity, frameDelta, out tempVec);
							Vector3.Add(ref a.objPosition, ref tempVec, out a.objPosition);
							// Rotation is applied as three small turns about X, then Y, then Z,
							// each multiplied on the right of the current orientation.
							Quaternion.CreateFromAxisAngle(ref VecUnitX, a.objAngularVelocity.X * frameDelta, out tempQuat);
							Quaternion.Multiply(ref a.objOrientation, ref tempQuat, out a.objOrientation);
							Quaternion.CreateFromAxisAngle(ref VecUnitY, a.objAngularVelocity.Y * frameDelta, out tempQuat);
							Quaternion.Multiply(ref a.objOrientation, ref tempQuat, out a.objOrientation);
							Quaternion.CreateFromAxisAngle(ref VecUnitZ, a.objAngularVelocity.Z * frameDelta, out tempQuat);
							Quaternion.Multiply(ref a.objOrientation, ref tempQuat, out a.objOrientation);
						}

					}

					// Clears the forces and torques of every actor, active or not, so each
					// ApplyForce or ApplyTorque call counts for one step only.
					for (int i = 0; i < tempInt; i++)
					{
						PhysicsActor a = actors[i];
						a.netForce.X = 0.0f;
						a.netForce.Y = 0.0f;
						a.netForce.Z = 0.0f;
						a.netTorque.X = 0.0f;
						a.netTorque.Y = 0.0f;
						a.netTorque.Z = 0.0f;
					}

					// Releases the WaitForPhysicsFrame caller now that positions for this step are
					// final.
					endFrame.Set();
				}
			}
			catch (ThreadAbortException)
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
