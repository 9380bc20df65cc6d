/*
 * Shows one guide page: a text block anchored at its upper left and a column of reduced images.
 * LoadResources creates the text and sprites and must come before Init, which positions the images
 * and wires their clicks. Clicking an image enlarges it to the page centre and clicking it again
 * shrinks it back; m_activeImage allows one enlarged image at a time. FadeIn and FadeOut animate
 * opacity over SHOW_HIDE_PAGE_TIME.
 */
using System.IO;
using UnityEngine;

public class SGPageView : GameElement 
{	
	private const float DECREASE_SCALE = 0.37f;
	private const float IMAGE_ANIM_TIME = 0.2f;
	private const float SPACE_BETWEEN_IMAGE = 10;
	private const float TEXT_ALIGN = 650;
	public const float SHOW_HIDE_PAGE_TIME = 0.3f;	
	[SerializeField] private TextMesh m_text;
	[SerializeField] private Sprite[] m_images; 
	
	public float opacity 
	{
		// The getter returns 0 when there are no images. The setter clamps the value to 0..1 and
		// applies it to every sprite and to the text's alpha, keeping the text's RGB.
		get { return m_images.Length > 0 ? m_images[0].opacity : 0; } 
		set
		{
			float val = Mathf.Clamp01(value);
			foreach (Sprite sprite in m_images) 
			{
				sprite.opacity = val;
			}
			
			Color startColor = m_text.renderer.material.color;
			Color newColor = startColor;
			newColor.a = val;
			m_text.renderer.material.color = newColor;
		}
	}

	private readonly Vector3 START_IMG_POS = new Vector3(350, 270 , -1);
	private readonly Vector3 TEXT_POS = new Vector3(-540, 400, -1);
	
	private Sprite m_activeImage;
	private Vector3 m_imagePosBeforActivation;
	
	public void LoadResources(string text, string[] imageNames)
	{
		float textSize = 8f;

		// Texts longer than 1000 characters get size 7.2 instead of 8.
		if (text.Length > 1000)
		{
			textSize = 7.2f;
		}

		m_text = TextMeshExtensions.CreateTextMesh(text, "trajanbold", textSize, true, TEXT_ALIGN, "\t");
		m_text.anchor = TextAnchor.UpperLeft;
		m_text.transform.parent = transform;
		m_text.transform.localPosition = TEXT_POS;
		m_text.renderer.sharedMaterial.color = new Color(1, 0.9f,0.57f,1);
		
		
		m_images = new Sprite[imageNames.Length];
		for (int i = 0 ; i < imageNames.Length ; ++i)
		{
			Texture texture = null;
			// With an external localization kit, a matching .jpg under extra_data/sg wins and is
			// read synchronously by spinning until the WWW request is done. Without the kit, or
			// when that file is absent, the WebP cache supplies the texture.
			if (Localization.extLocKit != null)
			{
				string extDataPath = string.Empty;
				string protocol = string.Empty;
				
				protocol = "file://";
				extDataPath = Application.dataPath + "/extra_data/sg/";
				
				if (File.Exists(extDataPath + imageNames[i] + ".jpg"))
				{
					WWW www = new WWW(protocol + extDataPath + imageNames[i] + ".jpg");
					while(!www.isDone) {}
					texture = www.texture;
				}
				else
				{
					texture = WebPTexturesCache.GetTextureEx("strategy_guide/screens/" + imageNames[i]);
				}
			}
			else
			{
				texture = WebPTexturesCache.GetTextureEx("strategy_guide/screens/" + imageNames[i]);
			}
			
			// A missing texture is logged and replaced with the placeholder image.
			if (texture == null)
			{
				Debug.Log("no texture: " + imageNames[i]);				
				texture = WebPTexturesCache.GetTextureEx("strategy_guide/no_texture");
			}

			m_images[i] = Sprite.Create(texture.name, Shader.Find("evnodor/Sprites/Normal"), texture, new Vector2(1216, 684));
			m_images[i].transform.parent = transform;
			m_images[i].hotSpot = new Vector2(m_images[i].width / 2, m_images[i].height / 2);
			m_images[i].Resize();
		}
	}
	
	public void Init()
	{		
		for (int i = 0 ; i < m_images.Length ; ++i) 
		{
			// Images stack downward from START_IMG_POS, one step per image of reduced height plus
			// 10. For a height of 684 the step is 684 × 0.37 + 10 = 263.08, so the second image
			// lands near y 6.92.
			m_images[i].transform.localPosition = new Vector3(START_IMG_POS.x, START_IMG_POS.y - (m_images[i].height * DECREASE_SCALE + SPACE_BETWEEN_IMAGE) * i, START_IMG_POS.z);
			m_images[i].scale = new Vector2(DECREASE_SCALE, DECREASE_SCALE);	
			m_images[i].onMouseClick += delegate(MouseResponder image) 
			{
				// A click on the enlarged image shrinks it, and a click on another image enlarges
				// it while none is enlarged; any other click is ignored.
				if (image == m_activeImage)
				{
					DeactivateImage();
				}	
				else if (m_activeImage == null)
				{
					ActivateImage(image as Sprite);
					AudioSystem.PlaySound("common/sg_click_photo");
				}
			};
		}	
	}

	void ActivateImage(Sprite image)
	{
		// Skipped while a ScaleChanger is still attached. The saved position holds the z from
		// before the step, so moving back also undoes it.
		if (m_activeImage != image && image.GetComponent<ScaleChanger>() == null) 
		{
			m_imagePosBeforActivation = image.transform.localPosition;
			
			image.z -= 1;
			image.gameObject.AddComponent<ScaleChanger>().Change(new Vector3(DECREASE_SCALE, DECREASE_SCALE, 1), Vector3.one, 0, IMAGE_ANIM_TIME);
			image.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(0, 0, image.z), 0, IMAGE_ANIM_TIME);
			m_activeImage = image;
		}	
	}
	
	void DeactivateImage()
	{
		if (m_activeImage != null && m_activeImage.GetComponent<ScaleChanger>() == null) 
		{
			// m_activeImage is cleared only when the shrink finishes, so no other image can be
			// enlarged during the animation.
			m_activeImage.gameObject.AddComponent<ScaleChanger>().Change(Vector3.one, new Vector3(DECREASE_SCALE, DECREASE_SCALE, 1), 0, IMAGE_ANIM_TIME).onFinish += () => m_activeImage = null;
			m_activeImage.gameObject.AddComponent<LocalPositionChanger>().Change(m_imagePosBeforActivation, 0, IMAGE_ANIM_TIME);
		}	
	}		
	
	public void Show()
	{
		m_text.renderer.enabled = true;
		foreach(Sprite sprite in m_images)
		{
			sprite.Show();
		}
	}
	
	public void Hide()
	{
		m_text.renderer.enabled = false;
		foreach (Sprite sprite in m_images) 
		{
			sprite.Hide();
		}
		
	}
	
	public override void FadeIn(float to)
	{
		foreach (Sprite sprite in m_images) 
		{
			sprite.gameObject.AddComponent<OpacityChanger>().Change(1, 0, SHOW_HIDE_PAGE_TIME);	
		}
		m_text.FadeInOldWay(1, SHOW_HIDE_PAGE_TIME);
	}
	
	public override void FadeOut()
	{
		foreach (Sprite sprite in m_images) 
		{
			sprite.gameObject.AddComponent<OpacityChanger>().Change(0, 0, SHOW_HIDE_PAGE_TIME);	
		}
		m_text.FadeOutOldWay(SHOW_HIDE_PAGE_TIME);
	}
}
