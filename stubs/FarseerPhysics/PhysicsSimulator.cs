// Stand-in for the FarseerGames.FarseerPhysics API, handing the work to Aether.Physics2D.
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Mathematics;
using nkast.Aether.Physics2D.Collision;
using nkast.Aether.Physics2D.Dynamics;
using nkast.Aether.Physics2D.Dynamics.Contacts;
using AVector2 = nkast.Aether.Physics2D.Common.Vector2;
using Body = FarseerGames.FarseerPhysics.Dynamics.Body;

namespace FarseerGames.FarseerPhysics
{
    public class PhysicsSimulator
    {
        // Aether's speed cap (Settings.MaxTranslation, 2 units per step) and its tolerances are
        // constants tuned for metres, so pixels are scaled: 1 Aether unit = 20 pixels.
        internal const float MetresPerPixel = 0.05f;

        private readonly World world;
        private readonly List<Body> bodies = new List<Body>();
        private readonly List<Action> pending = new List<Action>();
        private readonly Dictionary<(Fixture, Fixture), bool> verdicts = new Dictionary<(Fixture, Fixture), bool>();
        private bool stepping;

        public PhysicsSimulator(Vector2 gravity)
        {
            world = new World(ToAether(gravity));
            world.ContactManager.PreSolve += OnPreSolve;
        }

        public void Add(Body body)
        {
            body.Removed = false;
            Defer(() =>
            {
                if (!bodies.Contains(body))
                {
                    bodies.Add(body);
                    world.Add(body.Inner);
                }
            });
        }

        public void Remove(Body body)
        {
            body.Removed = true;
            Defer(() =>
            {
                if (bodies.Remove(body))
                {
                    world.Remove(body.Inner);
                }
            });
        }

        public void Update(float dt)
        {
            foreach (Body body in bodies)
            {
                body.Inner.ApplyForce(ToAether(body.Force));
                body.Force = Vector2.Zero;
            }
            verdicts.Clear();
            stepping = true;
            world.Step(dt);
            stepping = false;
            pending.ForEach(action => action());
            pending.Clear();
        }

        internal static AVector2 ToAether(Vector2 v) => new AVector2(v.X * MetresPerPixel, v.Y * MetresPerPixel);

        internal static Vector2 ToPixels(AVector2 v) => new Vector2(v.X / MetresPerPixel, v.Y / MetresPerPixel);

        // While Aether steps, its world is locked: adds and removes wait until the step is over.
        private void Defer(Action action)
        {
            if (stepping)
            {
                pending.Add(action);
            }
            else
            {
                action();
            }
        }

        // Aether calls this for every touching contact in each step, and again for continuous
        // collision sub-steps; the verdict is cached so handlers run once per pair per step.
        private void OnPreSolve(Contact contact, ref Manifold oldManifold)
        {
            (Fixture, Fixture) pair = (contact.FixtureA, contact.FixtureB);
            if (!verdicts.TryGetValue(pair, out bool enabled))
            {
                Geom a = (Geom)pair.Item1.Tag;
                Geom b = (Geom)pair.Item2.Tag;
                enabled = !a.Body.Removed && !b.Body.Removed;
                if (enabled)
                {
                    bool keepA = a.OnCollision == null || a.OnCollision(a, b);
                    bool keepB = b.OnCollision == null || b.OnCollision(b, a);
                    enabled = keepA && keepB;
                }
                verdicts[pair] = enabled;
            }
            if (!enabled)
            {
                contact.Enabled = false;
            }
        }
    }
}
