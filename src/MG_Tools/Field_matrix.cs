using UnityEngine;

namespace MG_Tools
{
	/// <summary>
	/// A copy of a mini-game field (Field_component) as a plain matrix: the map of cell values
	/// (rows from the top, m_map[y, x]) and the field's rectangle, to turn positions into cells and back.
	/// </summary>
	public class Field_matrix
	{
		protected int[,] m_map;

		private int m_width;
		private int m_height;
		private Rect m_bounds;

		public int width
		{
			get { return m_width; }
		}

		public int height
		{
			get { return m_height; }
		}

		public int this[Point pos]
		{
			get { return m_map[pos.y, pos.x]; }
			set { m_map[pos.y, pos.x] = value; }
		}

		private float cellWidth
		{
			get { return m_bounds.width / (float)m_width; }
		}

		private float cellHeight
		{
			get { return m_bounds.height / (float)m_height; }
		}

		public void InitByOtherField(Field_component field)
		{
			m_width = field.width;
			m_height = field.height;
			m_bounds = field.rect;
			m_map = (int[,])field.map.Clone();
		}

		private int RevertCoordY(int val)
		{
			return Mathf.Abs(val - (m_height - 1));
		}

		/// <summary>
		/// The centre of the cell, in world coordinates (z = -100, as the field's own).
		/// </summary>
		public Vector3 GetNearestPos(Point coord)
		{
			return new Vector3((float)((int)((float)coord.x * cellWidth + m_bounds.xMin + cellWidth / 2f)),
			                   (float)((int)((float)RevertCoordY(coord.y) * cellHeight + m_bounds.yMin + cellHeight / 2f)),
			                   -100f);
		}

		/// <summary>
		/// The cell under the world position (cells left of or below the field get negative numbers).
		/// </summary>
		public Point GetCoordByCenter(Vector3 position)
		{
			Point result = default(Point);
			result.x = CellIndex((position.x - m_bounds.xMin) / cellWidth);
			result.y = RevertCoordY(CellIndex((position.y - m_bounds.yMin) / cellHeight));
			return result;
		}

		private static int CellIndex(float num)
		{
			if (num >= 0f)
			{
				return (int)num;
			}
			if (num > -1f)
			{
				return -1;
			}
			return -(int)Mathf.Abs(num);
		}
	}
}
