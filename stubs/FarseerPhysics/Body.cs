// Stand-in for the FarseerGames.FarseerPhysics API, handing the work to Aether.Physics2D.
using FarseerGames.FarseerPhysics.Mathematics;
using nkast.Aether.Physics2D.Dynamics;
using AetherBody = nkast.Aether.Physics2D.Dynamics.Body;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public class Body
    {
        internal readonly AetherBody Inner = new AetherBody();
        internal Vector2 Force;
        internal bool Removed;
        private float mass;

        internal Body(float mass)
        {
            Inner.BodyType = BodyType.Dynamic;
            Inner.FixedRotation = true;
            Inner.SleepingAllowed = false;
            Mass = mass;
        }

        public Vector2 Position
        {
            get => PhysicsSimulator.ToPixels(Inner.Position);
            set => Inner.Position = PhysicsSimulator.ToAether(value);
        }

        public Vector2 LinearVelocity
        {
            get => PhysicsSimulator.ToPixels(Inner.LinearVelocity);
            set => Inner.LinearVelocity = PhysicsSimulator.ToAether(value);
        }

        // Kept here as well, because Aether reports 0 for static bodies and recomputes the
        // mass from density whenever the body type or its fixtures change.
        public float Mass
        {
            get => mass;
            set
            {
                mass = value;
                if (Inner.BodyType == BodyType.Dynamic)
                {
                    Inner.Mass = value;
                }
            }
        }

        public bool IgnoreGravity
        {
            get => Inner.IgnoreGravity;
            set => Inner.IgnoreGravity = value;
        }

        public bool IsStatic
        {
            get => Inner.BodyType == BodyType.Static;
            set
            {
                Inner.BodyType = value ? BodyType.Static : BodyType.Dynamic;
                Mass = mass;
            }
        }

        // Accumulated here and handed to Aether for the next Update only.
        public void ApplyForce(Vector2 force) => Force = Force + force;

        public void ClearForce() => Force = Vector2.Zero;
    }
}
