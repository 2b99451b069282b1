// Stand-in for UnityEngine.Camera: an orthographic camera mapping screen pixels to world units.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		// The first active and enabled camera of the loaded scenes. A scene here has no camera of its own
		// (scene files are not written), so when there is none, one is made in the active scene, as Unity's
		// new scenes hold a "Main Camera".
		public static Camera main
		{
			get
			{
				foreach (GameObject root in EngineLoop.Roots())
					foreach (Camera c in root.GetComponentsInChildren<Camera>())
						if (c.enabled) return c;
				return new GameObject("Main Camera").AddComponent<Camera>();
			}
		}

		// Screen pixels (origin bottom left) to world units; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = 2f * orthographicSize / Screen.height;
			Vector3 at = transform.position;
			return new Vector3(at.x + (position.x - Screen.width / 2f) * unitsPerPixel,
				at.y + (position.y - Screen.height / 2f) * unitsPerPixel,
				at.z + position.z);
		}
	}
}
