// Stand-in for the FarseerGames.FarseerPhysics API, handing the work to Aether.Physics2D.
// The game only names these namespaces in using directives; one tiny type makes each exist.
using System;

namespace FarseerGames.FarseerPhysics.Enums
{
    [Flags]
    public enum CollisionCategories
    {
        None = 0,
        All = int.MaxValue
    }
}

namespace FarseerGames.FarseerPhysics.Interfaces
{
    public interface IIsDisposed
    {
        bool IsDisposed { get; }
    }
}

namespace FarseerGames.FarseerPhysics.Controllers
{
    public abstract class Controller
    {
    }
}
