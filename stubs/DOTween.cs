// Stand-in for the DOTween asset: not DOTween. UIScript imports these namespaces and calls nothing
// in them, so they are declared empty.
namespace DG.Tweening
{
}

namespace DG.Tweening.Core
{
}

namespace DG.Tweening.Plugins.Core.PathCore
{
}

namespace DG.Tweening.Plugins.Options
{
}
