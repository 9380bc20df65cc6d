/*
 * Shows a credits screen that stacks logos and localized text lines under one child object, then
 * scrolls that column upward until it passes a limit and loads the main menu. Start places the
 * elements from top to bottom, lowering the running m_MaxPositionY by each element's height plus a
 * gap. DoUpdate then reuses that final value to work out when scrolling ends.
 */
using UnityEngine;
using System;

public class Credits : Screen {

	[SerializeField()]
	private Font MainFont;


	[SerializeField()]
	private Texture Logo2;

	[SerializeField()]
	private Texture m_gameLogoTextureCE;

	[SerializeField()]
	private Texture m_gameLogoTexture;



	[SerializeField()]
	private float ScrollSpeed = 30f;

	[SerializeField()]
	private Vector2 Size = new Vector2(1024,768);

	[SerializeField()]
	private Button m_btnClose;

	[SerializeField()]
	private Sprite m_closeBg;

	private GameObject m_ScrolledObject;

	/// <summary>
	/// Layout cursor that starts at -100 and grows more negative as each element is placed, ending
	/// at the bottom of the column.
	/// </summary>
	private float m_MaxPositionY;

	public override void Start ()
	{
		base.Start ();

		InventoryPanel.Hide();
		IngamePanel.HideDynamically();

		m_btnClose.onMouseClick += (obj) => {
			App.LoadLevel("main_menu");
		};

		
		m_ScrolledObject = new GameObject("ScrolledArea");
		m_ScrolledObject.transform.parent = gameObject.transform;

		m_ScrolledObject.transform.localPosition = new Vector3(466,100,-200);
		m_ScrolledObject.AddComponent<GameElement>();

		m_MaxPositionY = 0;
		m_MaxPositionY -= 100;

		if (Logo2 != null) {
			var sprite = Sprite.Create("Logo2",null,Logo2);
			sprite.HotSpotToCenter();
			sprite.AttachTo(m_ScrolledObject);
			sprite.transform.localPosition = new Vector3(0,m_MaxPositionY,0);
			m_MaxPositionY -= sprite.renderer.bounds.size.y + 10;
		}


		// When the collector's edition logo is set, it replaces the regular logo before placement.
		if (App.COLLECTORS_EDITION && m_gameLogoTextureCE != null) {
			m_gameLogoTexture = m_gameLogoTextureCE;
		}


		if (m_gameLogoTexture != null) {
			var sprite = Sprite.Create("Logo3",null, m_gameLogoTexture);
			sprite.HotSpotToCenter();
			sprite.AttachTo(m_ScrolledObject);
			sprite.transform.localPosition = new Vector3(0,m_MaxPositionY,0);
			sprite.transform.localScale = new Vector3(0.7f,0.7f,1);
			// Only half of this scaled logo's rendered height is subtracted, unlike Logo2 above.
			m_MaxPositionY -= sprite.renderer.bounds.size.y/2 + 10;
		}

		m_MaxPositionY -= 25;

		var keys = Localization.TableKeys("credits");

		foreach (var key in keys) {
			var text = LocalizedText.Create(key, "credits");
			text.AttachTo(m_ScrolledObject);
			text.transform.localScale = new Vector3(10,10,1);
			var ttMesh = text.GetComponent<TextMesh>();
			ttMesh.font = MainFont;
			ttMesh.lineSpacing = 1;
			ttMesh.renderer.sharedMaterial = MainFont.material;
			ttMesh.AlignWords(367);
			ttMesh.alignment = TextAlignment.Center;
			ttMesh.anchor = TextAnchor.UpperCenter;


			if (App.isPhone) {
				ttMesh.characterSize = 1.5f;
				text.alignWords = 500;
			}

			// Keys containing "title" are drawn in yellow, with an extra 20-unit gap above them.
			if (key.Contains("title")) {
				ttMesh.renderer.material.color = Color.yellow;
				m_MaxPositionY -= 20;
			} else {
				ttMesh.renderer.material.color = Color.white;
			}

			ttMesh.transform.localPosition = new Vector3(0, m_MaxPositionY,0);
			m_MaxPositionY -= ttMesh.renderer.bounds.size.y + 10;
		}

		// The column stays hidden for the first half second, after which a timer enables it.
		m_ScrolledObject.SetActive(false);

		AddTimer(.5f,delegate(Timer t) { 
			m_ScrolledObject.SetActive(true);
		});

	}


	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate (timeDelta);

		if (m_ScrolledObject != null) {
			m_ScrolledObject.transform.localPosition += new Vector3(0,timeDelta * ScrollSpeed ,0);
		}

		// Exits once the column has risen past its total height plus 1.3 screen heights. With
		// m_MaxPositionY at -2000 and Size.y at 768, the limit is 2998.4, which takes about 97
		// seconds from the starting y of 100 at the default 30 units per second.
		if (m_ScrolledObject.transform.localPosition.y > Mathf.Abs(m_MaxPositionY - Size.y * 1.3f)) {
			App.LoadLevel("main_menu");
		}

	}

}
