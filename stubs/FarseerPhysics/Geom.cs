// Stand-in for the FarseerGames.FarseerPhysics API, handing the work to Aether.Physics2D.
using FarseerGames.FarseerPhysics.Dynamics;
using Category = nkast.Aether.Physics2D.Dynamics.Category;
using Fixture = nkast.Aether.Physics2D.Dynamics.Fixture;
using FarseerCategories = FarseerGames.FarseerPhysics.Enums.CollisionCategories;

namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>
    /// The library's handler also receives the contact list as a third argument; this stub passes
    /// only the two geometries.
    /// </summary>
    public delegate bool CollisionEventHandler(Geom geometry1, Geom geometry2);

    public class Geom
    {
        internal readonly Fixture Inner;

        public CollisionEventHandler OnCollision;

        internal Geom(Body body, Fixture fixture)
        {
            Body = body;
            Inner = fixture;
            Inner.Tag = this;
            Inner.CollisionCategories = Category.All;
        }

        public Body Body { get; }

        public float RestitutionCoefficient
        {
            get => Inner.Restitution;
            set => Inner.Restitution = value;
        }

        public float FrictionCoefficient
        {
            get => Inner.Friction;
            set => Inner.Friction = value;
        }

        public FarseerCategories CollisionCategories
        {
            get => (FarseerCategories)Inner.CollisionCategories;
            set => Inner.CollisionCategories = (Category)value;
        }

        public FarseerCategories CollidesWith
        {
            get => (FarseerCategories)Inner.CollidesWith;
            set => Inner.CollidesWith = (Category)value;
        }

        public object Tag { get; set; }
    }
}
