using UnityEngine;

/// <summary>
/// A plain rectangle of one colour (fades, blockers, close zones).
/// </summary>
public class ColorPlane : SpriteBase
{
	/// <summary>
	/// Makes the rectangle size big, around the current hot spot.
	/// </summary>
	public void Init(Vector2 size)
	{
		CreateRenderer();
		m_size = size;
		Resize();
	}

	/// <summary>
	/// A new plane named name, of the given size, centred on its position.
	/// </summary>
	public static ColorPlane Create(string name, Vector2 size)
	{
		GameObject go = new GameObject(name);
		ColorPlane plane = go.AddComponent<ColorPlane>();
		plane.hotSpot = size / 2f;
		plane.Init(size);
		return plane;
	}

	public static ColorPlane Create(Vector2 size)
	{
		return Create("color_plane", size);
	}
}
