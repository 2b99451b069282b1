// Stand-in for UnityEngine.U2D.SpriteAtlas: a blank atlas asset.
namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
	}
}
