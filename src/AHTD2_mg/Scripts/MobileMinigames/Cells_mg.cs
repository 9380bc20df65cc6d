/*
 * One square of a minigame grid: it stores an integer type and its column and row, and takes its
 * dimensions from a BoxCollider on the same GameObject. Field_component builds cells through
 * Create, copies their types into its map and draws cells with a nonzero type as blocked. In the
 * scene view each cell draws its outline and, when its type is nonzero, a red filled box.
 */
using UnityEngine;

public class Cells_mg : MonoBehaviourEx
{
	[SerializeField]
	private int m_type;

	/// <summary>
	/// (-1, -1) marks a cell never placed by Create; ReInit's size scan ignores it and no grid
	/// position ever matches it.
	/// </summary>
	[SerializeField]
	private Vector2 m_cellPos = new Vector2(-1f, -1f);

	public Vector3 size
	{
		get
		{
			// Reads the collider on each access; a cell without a BoxCollider fails here, which
			// Create avoids by adding one.
			return base.GetComponent<BoxCollider>().size;
		}
		set
		{
			base.GetComponent<BoxCollider>().size = value;
		}
	}

	public int type
	{
		get
		{
			return this.m_type;
		}
		set
		{
			this.m_type = value;
		}
	}

	public Point cellPos
	{
		get
		{
			// Components are truncated toward zero, so a serialized 2.7 becomes 2.
			return new Point((int)this.m_cellPos.x, (int)this.m_cellPos.y);
		}
	}

	public static Cells_mg Create(int x, int y)
	{
		GameObject gameObject = new GameObject("Cell[" + x + ":" + y + "]");
		gameObject.AddComponent<Cells_mg>();
		gameObject.AddComponent<BoxCollider>();
		Cells_mg component = gameObject.GetComponent<Cells_mg>();
		component.m_cellPos = new Vector2((float)x, (float)y);
		return component;
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		// The four lines trace the collider's rectangle around the transform position at its z;
		// with position (10, 20) and size (4, 2) the corners span x 8 to 12 and y 19 to 21.
		Gizmos.DrawLine(new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y + this.size.y / 2f, base.transform.position.z), new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y - this.size.y / 2f, base.transform.position.z));
		Gizmos.DrawLine(new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y + this.size.y / 2f, base.transform.position.z), new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y + this.size.y / 2f, base.transform.position.z));
		Gizmos.DrawLine(new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y - this.size.y / 2f, base.transform.position.z), new Vector3(base.transform.position.x + this.size.x / 2f, base.transform.position.y - this.size.y / 2f, base.transform.position.z));
		Gizmos.DrawLine(new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y - this.size.y / 2f, base.transform.position.z), new Vector3(base.transform.position.x - this.size.x / 2f, base.transform.position.y + this.size.y / 2f, base.transform.position.z));
		if (this.type != 0)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawCube(base.transform.position, this.size);
		}
	}

	public bool Cast(Vector2 mousePos)
	{
		return MG_Tools.MG_Tool_Functions.MeshCast(base.gameObject, mousePos);
	}
}
