/*
 * Declares Spine runtime enums for blend, mix, path and texture modes, along with the updatable,
 * constraint and texture loader contracts.
 */
namespace Spine
{
	public enum BlendMode
	{
		Normal,
		Additive,
		Multiply,
		Screen,
	}

	public interface IUpdatable
	{
		void Update ();
	}

	public interface IConstraint : IUpdatable
	{
		int Order { get; }
	}

	public enum MixDirection
	{
		In,
		Out,
	}

	public enum MixPose
	{
		Setup,
		Current,
		CurrentLayered,
	}

	public enum PositionMode
	{
		Fixed,
		Percent,
	}

	public enum RotateMode
	{
		Tangent,
		Chain,
		ChainScale,
	}

	public enum SpacingMode
	{
		Length,
		Fixed,
		Percent,
	}

	public interface TextureLoader
	{
		void Load (AtlasPage page, string path);
		void Unload (object texture);
	}

	public enum TextureWrap
	{
		MirroredRepeat,
		ClampToEdge,
		Repeat,
	}

	[System.Flags]
	public enum TransformMode
	{
		Normal = 0,
		/// <summary>
		/// OnlyTranslation is 7, setting bits 1, 2 and 4, and NoScaleOrReflection is 6, setting
		/// bits 2 and 4; bit 4 has no member of its own.
		/// </summary>
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6,
	}
}
