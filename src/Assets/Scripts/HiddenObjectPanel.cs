/*
 * Shows the objects to find in a hidden-object scene as text labels placed in a grid on a panel,
 * and can create a return portal. AddTaskDescription lays the labels out column by column inside a
 * fixed rectangle and stores them by object name. Later lookups use that name to recolor a label
 * for completion or highlighting. A grid size requested before the panel exists is kept in a
 * static field and applied when the panel wakes. Clear removes every label and the portal before a
 * new list is built.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * this Panel intended to draw tasks on the shield panel in HO scenes
 */
public class HiddenObjectPanel : GenericPanel<HiddenObjectPanel> {
	private Sprite m_background;

	private static Point? s_pendingGridSize;
	private int m_collumns = 2;
	private int m_rows = 2;

	private Color m_ho_az_item_color = Color.black;
	private Color m_item_color = Color.black;
	[SerializeField] private Color m_completeTaskColor = Color.gray;
	private Font m_font;
	private Dictionary<string, TextMesh> m_taskDescriptions = new Dictionary<string, TextMesh>();
	private Rect m_bounds;

	[SerializeField] private bool m_needToAttachPortalBackToCurrentHOScene = false;
	[SerializeField] private Vector3 m_portalBackSize = new Vector3(725, 100, 0);
	private ActiveZone m_returnPortal;
	
	// Use this for initialization
	private void OnAwake() {
		transform.parent = IngamePanel.instance.transform;
		transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);
		
		m_background = GetObject<Sprite>("ho_panel_background");
		// Removing the mesh collider keeps the background out of mouse raycasts.
		Destroy(m_background.GetComponent<MeshCollider>());
		
		m_font = (Font)Resources.Load("gui/font/mtcorsva");
		m_item_color = Color.black; 
		m_font.material.color = m_item_color;

		// Labels go inside this rectangle, which runs x 600 to 1368 and y 0 to 152.
		m_bounds = new Rect(600, 0, 768, 152);
		m_collumns = 6;
		m_rows = 3;
		// A size given to SetDescriptionGrid before the panel woke replaces the 6 by 3 default.
		if (s_pendingGridSize != null) {
			m_collumns = s_pendingGridSize.Value.x;
			m_rows = s_pendingGridSize.Value.y;
		}
		
		m_ho_az_item_color = new Color(72.0f/255, 199.0f/255, 180.0f/255);
		Hide();
	}

	public Dictionary<string, TextMesh> taskDescriptions {
		get {
			return m_taskDescriptions;
		}
	}

	/*
	 * reduce size of given TextMesh
	 */
	private void AdjustTaskDescription(TextMesh description) {
		description.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
		description.lineSpacing = 0.5f;
		description.characterSize = 10;
	}

	/*
	 * set size of task description grid
	 */
	public static void SetDescriptionGrid(ushort x, ushort y) {
		// Before the panel exists the size is stored for OnAwake. After that it changes the live
		// grid, which affects only labels added later.
		s_pendingGridSize = null;
		if (instance == null) {
			s_pendingGridSize = new Point((int)x, (int)y);
		} else {
			instance.m_collumns = x;
			instance.m_rows = y;
		}
	}

	private void Awake() {
		s_instance = this;
		OnAwake();
	}

	public static void Clear() {
		if (s_instance != null) {
			s_instance.RemoveReturnPortal();
			var values = s_instance.m_taskDescriptions;
			foreach (var description in values) {
				var textMesh = description.Value;
				GameObject.Destroy(textMesh.gameObject);
			}
            s_instance.m_taskDescriptions.Clear();
		}
	}

	public static void AddTaskDescription(FindObjectTask task, string localizerName = "common") {
		if (s_instance != null) {
			s_instance.DoAddTaskDescription(task, localizerName);
		}
	}

	private void DoAddTaskDescription(FindObjectTask task, string localizerName = "common") {
        int taskCount = m_taskDescriptions.Count;
		// Labels fill a column top to bottom before moving right. With 6 by 3 in 768 by 152, count
		// 4 gives column 1 and row 1, so xStep = 1.5*128 = 192 and yStep = 1.5*152/3 = 76, which
		// puts the label at (792, 76).
		int x = taskCount / m_rows;
		int y = taskCount % m_rows;

		float xStep = (x + 0.5f) * m_bounds.width/m_collumns;
		float yStep = (y + 0.5f) * m_bounds.height/m_rows;

		TextMesh description = CreateTaskDescription(Localization.GetString(task.reference.name, localizerName));
		description.transform.localPosition = new Vector3(m_bounds.xMin + xStep, m_bounds.yMax - yStep, -200.0f);

		try {
			
			// A duplicate object name is logged rather than thrown, and the first label stays in
			// the dictionary.
			m_taskDescriptions.Add(task.reference.name, description);
		} catch (System.ArgumentException) {
			DebugUtils.Log("element \"" + task.reference.name + "\" already exist.");
		} catch (System.Exception error) {
			DebugUtils.Log(error.ToString());
		}

		if (task.complete) {
			// Reading renderer.material gives this label its own material copy, so the shared font
			// material stays black.
			description.renderer.material.color = m_completeTaskColor;
		}

	}

	private TextMesh CreateTaskDescription(string text) {
		int taskCount = m_taskDescriptions.Count;
		
		var textMeshGo = new GameObject("title" + taskCount);
		var  textMesh = textMeshGo.AddComponent<TextMesh>();
		textMeshGo.transform.parent = transform;
		// DoAddTaskDescription overwrites this position, and AdjustTaskDescription replaces
		// characterSize 12 with 10.
		textMeshGo.transform.localPosition = new Vector3(0, 35, -30);

		textMesh.text = text;
		textMesh.font = m_font;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMeshGo.layer = 9;
		textMesh.characterSize = 12;
		AdjustTaskDescription(textMesh);

		var renderer = textMeshGo.AddComponent<MeshRenderer>();
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		renderer.sharedMaterial = textMesh.font.material;

		return textMesh;	     
	}

	/// <summary>
	/// The key is the task's reference name; the method returns null when there is no instance or
	/// no label for it.
	/// </summary>
	public static TextMesh GetTaskDestription(string text) {
		if (s_instance != null && s_instance.m_taskDescriptions.ContainsKey(text)) {
			return s_instance.m_taskDescriptions[text];
		}

		return null;
	}

	public static void HighlightAZEnclosedItem(string itemName, bool highlight) {
		TextMesh tm = GetTaskDestription(itemName);
		if (tm != null) {
			tm.renderer.material.color = highlight? s_instance.m_ho_az_item_color : s_instance.m_item_color;
		}
	}
	
	public ActiveZone CreateReturnPortal() {
		GameObject go = new GameObject("portal_back");
		m_returnPortal = go.AddComponent<ActiveZone>();
		// The portal sits at bottom centre: with the default size it spans 725 by 100, centred 50
		// units up.
		m_returnPortal.transform.position = new Vector3(App.ScreenWidth / 2, m_portalBackSize.y / 2, -990);
		m_returnPortal.cursor = Cursor.Type.MoveDown;
		BoxCollider collider = go.AddComponent<BoxCollider>();
		collider.size = m_portalBackSize;

		// Setting transform.parent keeps the world position. When attachment is requested outside
		// a hidden-object scene, the portal is left without a parent.
		if(m_needToAttachPortalBackToCurrentHOScene) {
			if (Scene.CurrentScene != null && Scene.CurrentScene.GetComponent<HiddenObjectScene>() != null) {
				m_returnPortal.transform.parent = Scene.CurrentScene.transform;	
			} else {
				LOG.Log("Current Scene is not HO (HiddenObjectPanel.cs line 157)");
			}
		} else {
			m_returnPortal.transform.parent = transform;
		}	

		return m_returnPortal;	
	}

	public void RemoveReturnPortal() {
		if (m_returnPortal != null) {
			GameObject.Destroy(m_returnPortal.gameObject);
		}
	}

	/// <summary>
	/// Draws the m_bounds rectangle in blue as an editor gizmo.
	/// </summary>
	private void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		
		Gizmos.DrawLine(new Vector3(m_bounds.xMin, m_bounds.yMin),  new Vector3(m_bounds.xMax, m_bounds.yMin));
		Gizmos.DrawLine(new Vector3(m_bounds.xMax, m_bounds.yMin),  new Vector3(m_bounds.xMax, m_bounds.yMax));
		Gizmos.DrawLine(new Vector3(m_bounds.xMax, m_bounds.yMax),  new Vector3(m_bounds.xMin, m_bounds.yMax));
		Gizmos.DrawLine(new Vector3(m_bounds.xMin, m_bounds.yMin),  new Vector3(m_bounds.xMin, m_bounds.yMax));
	}
}
