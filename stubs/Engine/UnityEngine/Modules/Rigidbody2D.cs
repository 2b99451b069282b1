// Stand-in for UnityEngine.Rigidbody2D: holds its constraints; no physics is simulated.
namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezePosition = 3,
		FreezeRotation = 4,
		FreezeAll = 7
	}

	public sealed class Rigidbody2D : Component
	{
		public RigidbodyConstraints2D constraints { get; set; }
	}
}
