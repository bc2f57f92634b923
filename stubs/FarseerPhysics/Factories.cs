// Stand-in for the FarseerGames.FarseerPhysics API, handing the work to Aether.Physics2D.
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using AVector2 = nkast.Aether.Physics2D.Common.Vector2;
using Fixture = nkast.Aether.Physics2D.Dynamics.Fixture;

namespace FarseerGames.FarseerPhysics.Factories
{
    public class BodyFactory
    {
        private BodyFactory()
        {
        }

        public static BodyFactory Instance { get; } = new BodyFactory();

        /// <summary>
        /// This stub ignores width and height. Farseer uses them to set the body's moment of
        /// inertia.
        /// </summary>
        public Body CreateRectangleBody(PhysicsSimulator simulator, float width, float height, float mass)
        {
            Body body = new Body(mass);
            simulator.Add(body);
            return body;
        }
    }

    public class GeomFactory
    {
        private GeomFactory()
        {
        }

        public static GeomFactory Instance { get; } = new GeomFactory();

        public Geom CreateRectangleGeom(PhysicsSimulator simulator, Body body, float width, float height)
        {
            float scale = PhysicsSimulator.MetresPerPixel;
            Fixture fixture = body.Inner.CreateRectangle(width * scale, height * scale, 1, AVector2.Zero);
            body.Mass = body.Mass;
            return new Geom(body, fixture);
        }
    }
}
