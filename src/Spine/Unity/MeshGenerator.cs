/*
 * Holds the mesh buffers passed to MeshGeneratorDelegate handlers, plus the UpdateBonesDelegate
 * type used by ISkeletonAnimation's events.
 */
using UnityEngine;

namespace Spine.Unity
{
	public struct MeshGeneratorBuffers
	{
		public int vertexCount;
		public Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}

	/// <summary>
	/// The struct is copied for each call, but its arrays stay shared, so element writes reach the
	/// caller while a change to vertexCount does not.
	/// </summary>
	public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

#region UpdateBonesDelegate
	public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
#endregion
}
