// Stand-in for Spine's Skeleton and AtlasPage: blank runtime types named by src's Spine interfaces.
namespace Spine
{
    public class Skeleton
    {
    }

    public class AtlasPage
    {
    }
}
