/*
 * Models a rectangular minigame field as a grid of Cells_mg children plus an int map of their
 * types indexed [row, column], with row 0 at the top. GenerateMap creates the child cells, and
 * Start calls ReInit to rebuild both arrays from those children and set bounds from the
 * BoxCollider. The conversion methods map world positions inside bounds to grid coordinates and
 * back, flipping the vertical axis with RevertCoordY, and the indexers keep map and cell types in
 * step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MG_Tools
{
	public class Field_component : GameElement, IField
	{
		protected int HEIGHT;

		protected int WIDTH;

		/// <summary>
		/// Unity does not serialize multidimensional arrays, so this is null after a reload until
		/// ReInit rebuilds it from the cells; needReInit reports that state.
		/// </summary>
		[SerializeField]
		private int[,] m_map;

		/// <summary>
		/// World rectangle of the field, set only through Init; cell sizes and every coordinate
		/// conversion measure from it.
		/// </summary>
		protected Rect bounds;

		private Cells_mg[,] m_cells;

		[SerializeField]
		private bool m_editable = true;

		[SerializeField]
		private bool m_showBlockedCells = true;

		public int height
		{
			get
			{
				return this.HEIGHT;
			}
		}

		public int width
		{
			get
			{
				return this.WIDTH;
			}
		}

		public float cellHeight
		{
			get
			{
				// Field height over row count: a 400-unit field with HEIGHT 4 gives 100. While
				// HEIGHT is 0, float division yields infinity or NaN.
				return (this.bounds.yMax - this.bounds.yMin) / (float)this.HEIGHT;
			}
		}

		public float cellWidth
		{
			get
			{
				return (this.bounds.xMax - this.bounds.xMin) / (float)this.WIDTH;
			}
		}

		public int[,] map
		{
			get
			{
				return this.m_map;
			}
		}

		/// <summary>
		/// Row comes first, then column. Out-of-range reads return -1 and out-of-range writes are
		/// ignored, both with a log line.
		/// </summary>
		public virtual int this[int yPos, int xPos]
		{
			get
			{
				if (this.IsInBounds(new Point(xPos, yPos)))
				{
					return this.m_map[yPos, xPos];
				}
				Debug.Log("BadPos: Not In Bounds!!!");
				return -1;
			}
			set
			{
				if (this.IsInBounds(new Point(xPos, yPos)))
				{
					// Cell and map are written together, so the gizmos and a later ReInit see the
					// same type as map lookups.
					this.m_cells[yPos, xPos].type = value;
					this.m_map[yPos, xPos] = value;
				}
				else
				{
					Debug.Log("BadPos: Not In Bounds!!!");
				}
			}
		}

		public virtual int this[Point pos]
		{
			get
			{
				return this[pos.y, pos.x];
			}
			set
			{
				this[pos.y, pos.x] = value;
			}
		}

		public Rect rect
		{
			get
			{
				return this.bounds;
			}
		}

		public Vector3 size
		{
			get
			{
				return base.GetComponent<BoxCollider>().size;
			}
			set
			{
				base.GetComponent<BoxCollider>().size = value;
			}
		}

		public bool needReInit
		{
			get
			{
				return this.m_map == null && this.GetObjects<Cells_mg>(false).Count > 0;
			}
		}

		public Cells_mg[,] Cells
		{
			get
			{
				return this.m_cells;
			}
		}

		public bool editable
		{
			get
			{
				return this.m_editable;
			}
		}

		public virtual void Init(BoxCollider collider)
		{
			this.bounds = new Rect(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.size.x, collider.bounds.size.y);
		}

		public int RevertCoordY(int val)
		{
			// Converts between bottom-up and top-down row numbering; with HEIGHT 5, 0 maps to 4
			// and 4 maps to 0.
			return this.HEIGHT - 1 - val;
		}

		public Vector3 GetNearestPos(Point coord)
		{
			// Returns the cell centre in world space with each coordinate cut to a whole number,
			// at z -100. With bounds starting at (0, 0), cells 100 by 50 and HEIGHT 4, coord (2,
			// 1) gives x 250 and, from flipped row 2, y 125.
			return new Vector3((float)((int)((float)coord.x * this.cellWidth + this.bounds.xMin + this.cellWidth / 2f)), (float)((int)((float)this.RevertCoordY(coord.y) * this.cellHeight + this.bounds.yMin + this.cellHeight / 2f)), -100f);
		}

		public Vector2 PositionOnField(Vector3 tCurrentCoord)
		{
			return new Vector2(tCurrentCoord.x - this.bounds.xMin, tCurrentCoord.y - this.bounds.yMin);
		}

		public Point GetCoordByCenter(Vector3 tCurrentCoord)
		{
			Point result = default(Point);
			float num = this.PositionOnField(tCurrentCoord).x / this.cellWidth;
			// A plain int cast would turn -0.3 into column 0, so fractions between -1 and 0 become
			// -1 and fall outside the field; values at or below -1 are truncated toward zero, so
			// -2.5 gives -2.
			if (num >= 0f)
			{
				result.x = (int)num;
			}
			else if (num < 0f && num > -1f)
			{
				result.x = -1;
			}
			else if (num <= -1f)
			{
				result.x = -(int)Mathf.Abs(num);
			}
			num = this.PositionOnField(tCurrentCoord).y / this.cellHeight;
			if (num >= 0f)
			{
				result.y = (int)num;
			}
			else if (num < 0f && num > -1f)
			{
				result.y = -1;
			}
			else if (num <= -1f)
			{
				result.y = -(int)Mathf.Abs(num);
			}
			// Both values are computed bottom-up and the row is flipped last, so a point just
			// above the top edge yields row -1.
			result.y = this.RevertCoordY(result.y);
			return result;
		}

		public bool IsInBounds(Point p)
		{
			return p.x < this.WIDTH && p.x >= 0 && p.y < this.HEIGHT && p.y >= 0;
		}

		public Point GetCoordByDir(Vector3 tCurrentCoord, Direction dir)
		{
			// Each branch probes half a cell plus 5 units past the point along the direction and
			// keeps the point's own cell on the other axis; with cells 100 wide and the point 150
			// units in, Left gives (150 - 55) / 100, column 0, and Right gives 205 / 100, column
			// 2.
			if (dir == Direction.Left)
			{
				return new Point((int)((this.PositionOnField(tCurrentCoord).x - (this.cellWidth / 2f + 5f)) / this.cellWidth), this.RevertCoordY((int)(this.PositionOnField(tCurrentCoord).y / this.cellHeight)));
			}
			if (dir == Direction.Right)
			{
				return new Point((int)((this.PositionOnField(tCurrentCoord).x + this.cellWidth / 2f + 5f) / this.cellWidth), this.RevertCoordY((int)(this.PositionOnField(tCurrentCoord).y / this.cellHeight)));
			}
			if (dir == Direction.Up)
			{
				return new Point((int)(this.PositionOnField(tCurrentCoord).x / this.cellWidth), this.RevertCoordY((int)((this.PositionOnField(tCurrentCoord).y + this.cellHeight / 2f + 5f) / this.cellHeight)));
			}
			if (dir == Direction.Down)
			{
				return new Point((int)(this.PositionOnField(tCurrentCoord).x / this.cellWidth), this.RevertCoordY((int)((this.PositionOnField(tCurrentCoord).y - (this.cellHeight / 2f + 5f)) / this.cellHeight)));
			}
			return new Point(0, 0);
		}

		public bool IsAllowDirection(Vector3 partPos, Direction dir, int type)
		{
			Point p = new Point(this.GetCoordByDir(partPos, dir).x, this.GetCoordByDir(partPos, dir).y);
			// True only when the probed cell lies inside the grid and its map value equals type
			// exactly.
			return this.IsInBounds(p) && this.m_map[p.y, p.x] == type;
		}

		public Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance)
		{
			float num = Mathf.Min(startPos.x, nextPos.x);
			float num2 = Mathf.Max(startPos.x, nextPos.x);
			float num3 = num2 - num;
			num = Mathf.Min(startPos.y, nextPos.y);
			num2 = Mathf.Max(startPos.y, nextPos.y);
			float num4 = num2 - num;
			// Movement under 0.1 on both axes counts as none and leaves distance unchanged.
			if (num4 < 0.1f && num3 < 0.1f)
			{
				return Direction.None;
			}
			if (num3 > num4)
			{
				distance = num3;
				if (startPos.x > nextPos.x)
				{
					return Direction.Left;
				}
				return Direction.Right;
			}
			else
			{
				// Equal horizontal and vertical movement returns None without setting distance.
				if (num3 >= num4)
				{
					return Direction.None;
				}
				// From (0, 0) to (3, -5) the vertical 5 exceeds the horizontal 3, so distance
				// becomes 5 and the result is Down.
				distance = num4;
				if (startPos.y > nextPos.y)
				{
					return Direction.Down;
				}
				return Direction.Up;
			}
		}

		public void ShowMap()
		{
			for (int i = 0; i < this.HEIGHT; i++)
			{
				string text = string.Empty;
				for (int j = 0; j < this.WIDTH; j++)
				{
					text = text + this.m_map[i, j] + " ";
				}
				Debug.Log(text);
			}
		}

		public void ReInit()
		{
			List<Cells_mg> list = new List<Cells_mg>();
			this.Init(base.GetComponent<BoxCollider>());
			foreach (Cells_mg current in this.GetObjects<Cells_mg>(false))
			{
				list.Add(current);
			}
			int num = 0;
			int num2 = 0;
			// The largest column and row among the children set the grid size; cells reaching (7,
			// 4) give WIDTH 8 and HEIGHT 5, and with no children both become 1.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].cellPos.x > num)
				{
					num = list[i].cellPos.x;
				}
				if (list[i].cellPos.y > num2)
				{
					num2 = list[i].cellPos.y;
				}
			}
			this.WIDTH = (num += 1);
			this.HEIGHT = (num2 += 1);
			this.m_cells = new Cells_mg[num2, num];
			for (int j = 0; j < num2; j++)
			{
				for (int k = 0; k < num; k++)
				{
					// Find runs immediately, so capturing the loop variables is fine. A grid
					// position with no matching child stays null and makes the type copy below
					// throw.
					this.m_cells[j, k] = list.Find((Cells_mg c) => c.cellPos == new Point(k, j));
				}
			}
			this.m_map = new int[num2, num];
			for (int l = 0; l < num2; l++)
			{
				for (int m = 0; m < num; m++)
				{
					this.m_map[l, m] = this.m_cells[l, m].type;
				}
			}
		}

		public void GenerateMap(int tWidth, int tHeight)
		{
			// Existing child cells and bounds are left untouched; only the arrays and counts are
			// replaced, and the new map starts all zero like the new cells' types.
			this.m_map = new int[tHeight, tWidth];
			this.HEIGHT = tHeight;
			this.WIDTH = tWidth;
			this.m_cells = new Cells_mg[tHeight, tWidth];
			// The collider size is split evenly: 800 by 400 over 8 columns and 4 rows gives cells
			// 100 by 100.
			Vector3 vector = new Vector3(this.size.x / (float)tWidth, this.size.y / (float)tHeight, 10f);
			Vector3 vector2 = new Vector3(base.transform.position.x - this.size.x / 2f + vector.x / 2f, base.transform.position.y - this.size.y / 2f + vector.y / 2f, 10f);
			for (int i = 0; i < tHeight; i++)
			{
				for (int j = 0; j < tWidth; j++)
				{
					this.m_cells[i, j] = Cells_mg.Create(j, i);
					this.m_cells[i, j].transform.parent = base.transform;
					this.m_cells[i, j].size = vector;
					// Columns run rightward from the left edge and rows run downward from the top
					// edge, so row 0 is the top row, matching RevertCoordY.
					this.m_cells[i, j].transform.position = new Vector3(vector2.x + vector.x * (float)j, base.transform.position.y + this.size.y / 2f - vector.y / 2f - vector.y * (float)i, base.transform.position.z);
				}
			}
		}

		public override void Awake()
		{
			base.Awake();
		}

		public void OnDrawGizmos()
		{
			Vector3 vector = new Vector3(this.size.x / (float)this.width, this.size.y / (float)this.height, 10f);
			Gizmos.color = Color.red;
			Gizmos.DrawLine(new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y + this.size.y / 2f), new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y - this.size.y / 2f));
			Gizmos.DrawLine(new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y + this.size.y / 2f), new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y + this.size.y / 2f));
			Gizmos.DrawLine(new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y - this.size.y / 2f), new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y - this.size.y / 2f));
			Gizmos.DrawLine(new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y - this.size.y / 2f), new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y + this.size.y / 2f));
			if (this.m_map != null)
			{
				Gizmos.color = Color.magenta;
				for (int i = 0; i < this.width; i++)
				{
					Gizmos.DrawLine(new Vector3(base.transform.position.x - this.size.x / 2f + vector.x * (float)i, base.transform.position.y + this.size.y / 2f), new Vector3(base.transform.position.x - this.size.x / 2f + vector.x * (float)i, base.transform.position.y - this.size.y / 2f));
				}
				for (int j = 0; j < this.height; j++)
				{
					Gizmos.DrawLine(new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y - this.size.y / 2f + vector.y * (float)j), new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y - this.size.y / 2f + vector.y * (float)j));
				}
				if (this.m_showBlockedCells)
				{
					for (int k = 0; k < this.width; k++)
					{
						for (int l = 0; l < this.height; l++)
						{
							// Here l counts rows upward from the bottom edge, so it is flipped
							// before indexing the top-down map.
							if (this.map[this.RevertCoordY(l), k] != 0)
							{
								Gizmos.color = new Color(255f, 0f, 0f, 250f);
								Gizmos.DrawCube(new Vector3(base.transform.position.x - this.size.x / 2f + vector.x / 2f + vector.x * (float)k, base.transform.position.y - this.size.y / 2f + vector.y / 2f + vector.y * (float)l), vector);
							}
						}
					}
				}
			}
		}

		public void Clear()
		{
			if (this.m_cells != null)
			{
				for (int i = this.width - 1; i >= 0; i--)
				{
					for (int j = this.height - 1; j >= 0; j--)
					{
						// DestroyImmediate removes each cell at once, which Unity also allows
						// outside play mode; WIDTH and HEIGHT keep their old values.
						UnityEngine.Object.DestroyImmediate(this.m_cells[j, i].gameObject);
					}
				}
			}
			this.m_cells = null;
			this.m_map = null;
		}

		public virtual void Start()
		{
			// Runs on every start because the map array is not kept by serialization.
			this.ReInit();
		}
	}
}
