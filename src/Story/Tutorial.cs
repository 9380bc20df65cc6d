/*
 * Runs a step-by-step tutorial overlay using static state only. CreateTutorial builds a "tutorial"
 * object once, with a text window, two arrows, a skip button and full-screen blocker and click
 * zones, and grows parallel per-step lists. AddTutorialStep fills one index of those lists.
 * ShowCurrentStep reads the step number saved in GameState under "tutorial_current_step",
 * positions the window and arrow for it, and fades them in. CurrentStepDone advances that number.
 * The check flags record which optional pieces are showing, so FadeOutTutorial and FadeInTutorial
 * hide and restore the same set. CreateTutorial must run before any other member that uses the
 * built objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс отвечающий за работу обучения
/// </summary>
public class Tutorial
{
    /// <summary>
    /// Holds the original local z of the trigger that ShowCurrentStep lifted. There is one slot, so
    /// CurrentStepDone restores the trigger lifted most recently.
    /// </summary>
    static float m_trigger_temp_z;

    static GameObject tutorial;
    static TextMesh m_text;

    static TextMesh m_clicktext;

    static Sprite m_window;
    static Sprite m_arrow;
    static Sprite m_second_arrow;

    static ActiveZone m_zone_click;
    static ActiveZone m_zone_blocker;

    static Button m_skipbutton;

    static bool m_isVisible = false;
    /// <summary>
    /// These flags are set by the show and hide methods of each optional piece. They control which
    /// pieces take part in the fades.
    /// </summary>
    static bool m_secondArrowCheck = false;
    static bool m_zoneBlockerCheck = false;
    static bool m_zoneClickCheck = false;

    /// <summary>
    /// These lists are parallel and indexed by step number. Their size comes from CreateTutorial,
    /// so step indices must stay below that count.
    /// </summary>
    static List<string> m_array_text = new List<string>();
    static List<string> m_array_clicktext = new List<string>();

    static List<Vector2> m_array_window_pos = new List<Vector2>();
    static List<Vector2> m_array_arrow_pos = new List<Vector2>();

    static List<float> m_array_arrow_angle = new List<float>();

    static List<ActiveZone> m_array_trigger = new List<ActiveZone>();

    //Скрыть окошко с фразой и стрелку
    public static void FadeOutTutorial()
    {
        // Does nothing until CreateTutorial has run and IsVisible is true.
        if (IsVisible && tutorial != null)
        {
            m_window.FadeOut();
            m_arrow.FadeOut();
            m_skipbutton.Hide();
            // The texts are switched off through their renderers instead of being faded.
            m_text.renderer.enabled = false;
            m_clicktext.renderer.enabled = false;
            if (m_secondArrowCheck)
            {
                m_second_arrow.FadeOut();
            }
            if (m_zoneBlockerCheck)
            {
                m_zone_blocker.Hide();
            }
            if(m_zoneClickCheck)
            {
                m_zone_click.Hide();
            }
        }
    }

    //Показать окошко с фразой и стрелку
    public static void FadeInTutorial()
	{
        if (IsVisible && tutorial != null)
        {
            m_window.FadeIn();
            m_arrow.FadeIn();
            m_arrow.ignoreMouse = true;
            m_skipbutton.Show();
            m_text.renderer.enabled = true;
            m_clicktext.renderer.enabled = true;
            if (m_secondArrowCheck)
            {
                m_second_arrow.FadeIn();
            }
            if (m_zoneBlockerCheck)
            {
                m_zone_blocker.Show();
            }
            if(m_zoneClickCheck)
            {
                m_zone_click.Show();
            }
        }
	}

    //Показать текущий шаг обучения
    public static void ShowCurrentStep()
	{
		if(tutorial != null)
		{
			int cur_step = GetCurrentStep ();
            // For a step with a trigger zone, the input blocker is shown. The trigger is moved to
            // local z -3510 at its pos x and y, and its previous z is saved for CurrentStepDone.
            if(m_array_trigger[cur_step] != null)
            {
                ShowInputBlocker();// Закрывает доступ к остальным кнопкам POINT, используется только на определённых шагах обучения
                m_trigger_temp_z = m_array_trigger[cur_step].transform.localPosition.z;
                m_array_trigger[cur_step].transform.localPosition = new Vector3(m_array_trigger[cur_step].pos.x,
                                                                                m_array_trigger[cur_step].pos.y, -3510);
            }
			m_text.text = m_array_text[cur_step];
			// Both texts are word-wrapped to a width of 375.
			TextMeshExtensions.AlignWords(m_text, 375f);
			m_clicktext.text = m_array_clicktext[cur_step];
			TextMeshExtensions.AlignWords(m_clicktext, 375f);
			m_window.transform.localPosition = new Vector3(m_array_window_pos[cur_step].x,
															m_array_window_pos[cur_step].y,
															m_window.transform.localPosition.z);
			m_arrow.transform.localPosition = new Vector3(m_array_arrow_pos[cur_step].x,
															m_array_arrow_pos[cur_step].y,
															m_arrow.transform.localPosition.z);
			// Rotates the arrow about z by the step's angle in degrees. For example, 90 turns it a
			// quarter turn.
			m_arrow.transform.eulerAngles = new Vector3(0,0,m_array_arrow_angle[cur_step]);
            // IsVisible is set before the fade-in because FadeInTutorial checks it.
            IsVisible = true;
			FadeInTutorial();
		}
	}

    //Переход к следующему шагу при муви нексте
	public static void CurrentStepDone(int currentStep)
	{
        if(m_array_trigger[currentStep] != null)
        {
            // Puts the trigger back at the z saved when the step was shown.
            m_array_trigger[currentStep].transform.localPosition = new Vector3(m_array_trigger[currentStep].pos.x,
                                                                                m_array_trigger[currentStep].pos.y, m_trigger_temp_z);
        }
		// Stored as a float. For example, finishing step 2 stores 3, and the next GetCurrentStep
		// returns 3.
		GameState.Set ("tutorial_current_step", (float)(currentStep + 1));
	}

    //Добавить все необходимое для нового шага обучения
    public static void AddTutorialStep(int stepNumber, string textKey, string clicktextKey, Vector2 windowPos, Vector2 arrowPos, float arrowAngle, ActiveZone trigger = null)
	{
		m_array_text    		[stepNumber] = Localization.GetString(textKey, "tutorial");
        // A null click-text key gives an empty line. Both keys are looked up in the "tutorial"
        // table.
        if(clicktextKey == null)
            m_array_clicktext   [stepNumber] = string.Empty;
        else m_array_clicktext [stepNumber] = Localization.GetString(clicktextKey, "tutorial");
		m_array_window_pos  	[stepNumber] = windowPos;
		m_array_arrow_pos   	[stepNumber] = arrowPos;
		m_array_arrow_angle 	[stepNumber] = arrowAngle;
        m_array_trigger         [stepNumber] = trigger;
	}

    //Подсчет текущего шага обучения
	public static int GetCurrentStep()
	{
		// Defaults to step 0 when nothing is saved. The stored float is truncated to an int.
		return (int)(float)GameState.Get ("tutorial_current_step", 0f);
	}

    //Строит область блокировки кнопки
    static void CreateZoneInputBlocker()
    {
        // A hidden full-screen collider centred on the screen at local z -20 under the tutorial
        // root.
        GameObject zone_blocker = new GameObject("tutorial_blocker");
        zone_blocker.transform.parent = tutorial.transform;
        zone_blocker.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -20);
        m_zone_blocker = zone_blocker.AddComponent<ActiveZone>();
        zone_blocker.AddComponent<BoxCollider>().size = new Vector3(App.ScreenWidth, App.ScreenHeight);
        m_zone_blocker.Hide();
    }
    /// <summary>
    /// Needs CreateTutorial first, because that is where m_zone_blocker is built.
    /// </summary>
    public static void ShowInputBlocker()
    {
        m_zone_blocker.Show();
        m_zoneBlockerCheck = true;
    }
    public static void HideInputBlocker()
    {
        m_zone_blocker.Hide();
        m_zoneBlockerCheck = false;
    }

    //Построение зоны для перехода к следующему шагу при муви нексте
    static void CreateZoneForClick()
    {
        GameObject zone_click = new GameObject("tutorial_zone_click");
        zone_click.transform.parent = tutorial.transform;
        zone_click.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -30);
        m_zone_click = zone_click.AddComponent<ActiveZone>();
        zone_click.AddComponent<BoxCollider>().size = new Vector3(App.ScreenWidth, App.ScreenHeight);
        m_zone_click.Hide();
    }
    
    /// <summary>
    /// Assigns, rather than adds, the click handler, so only the latest step number is advanced.
    /// One click hides the overlay and the zone, clears IsVisible and completes curStep.
    /// </summary>
    public static void HideTutorialByMouseClick(int curStep)
    {
        m_zone_click.Show();
        m_zoneClickCheck = true;
        m_zone_click.onMouseClick = (a) =>
        {
            FadeOutTutorial();
            m_zone_click.Hide();
            m_zoneClickCheck = false;
            IsVisible = false;
            CurrentStepDone(curStep);
        };
    }

    //Строит стрелку
    static void CreateSecondArrow()
    {
        // Uses the same arrow texture as the main arrow. It starts fully transparent and ignores
        // the mouse.
        m_second_arrow = Sprite.Create("tutorial_second_arrow", Shader.Find("vexillum/Sprites/Normal"), (Texture2D)Resources.Load("tutorial/texture/tutorial_arrow"));
        m_second_arrow.transform.parent = tutorial.transform;
        m_second_arrow.opacity = 0f;
        m_second_arrow.HotSpotToCenter();
        m_second_arrow.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -10);
        m_second_arrow.transform.eulerAngles = new Vector3(0, 0, 0);
        m_second_arrow.ignoreMouse = true;
        m_second_arrow.collider.enabled = false;
        m_second_arrow.collider.enabled = true;
    }
    public static void ShowSecondArrow(Vector2 arrowPos, float arrowAngle)
    {
        // The second-arrow show and hide methods do nothing before CreateTutorial has built the
        // arrow.
        if (m_second_arrow != null)
        {
            m_second_arrow.pos = arrowPos;
            m_second_arrow.transform.eulerAngles = new Vector3(0, 0, arrowAngle);
            m_second_arrow.FadeIn();
            m_secondArrowCheck = true;
            m_second_arrow.ignoreMouse = true;
        }
    }

    public static void HideSecondArrow()
    {
        if (m_second_arrow != null)
        {
            m_second_arrow.FadeOut();
            m_secondArrowCheck = false;
            m_second_arrow.ignoreMouse = true;
        }
    }

    //Создание обучения в игре или перепозиционирование обучения при повороте экрана
    public static void CreateTutorial(int stepsCount, Screen currentScreen)
	{
		// The first call builds everything. Later calls, such as after a screen rotation, only
		// move the root and the main arrow in z.
		if (tutorial == null) 
		{
			for (int i = 0; i < stepsCount; i++) 
			{
				m_array_text.Add(null);
				m_array_text.Add(null);
                m_array_clicktext.Add(null);
				m_array_window_pos.Add(new Vector2());
				m_array_arrow_pos.Add(new Vector2());
				m_array_arrow_angle.Add(0);
                m_array_trigger.Add(null);
			}
			tutorial = new GameObject ("tutorial");
			// The root sits 1000 below the current screen's z.
			tutorial.transform.position = new Vector3 (0f, 0f, currentScreen.transform.position.z - 1000f);
            CreateZoneInputBlocker();
            CreateZoneForClick();
            CreateSecondArrow();

			m_window = Sprite.Create ("window", Shader.Find ("vexillum/Sprites/Normal"),
                                      (Texture2D)Resources.Load ("tutorial/texture/tutorial_window"));
			m_window.opacity = 0f;
			m_window.transform.parent = tutorial.transform;
			m_window.HotSpotToCenter ();
			m_window.transform.localPosition = new Vector3 (App.ScreenWidth / 2, App.ScreenHeight / 2, -5);
			m_window.ignoreMouse = true;

			GameObject text_area = new GameObject ("text_area");
			text_area.transform.parent = m_window.transform;
			text_area.transform.localPosition = new Vector3 (0, 0, -2);
			m_text 					= text_area.AddComponent<TextMesh> ();
			m_text.text 			= string.Empty;
			m_text.font 			= (Font)Resources.Load ("gui/font/nrkis");
			m_text.anchor 			= TextAnchor.MiddleCenter;
			m_text.alignment		= TextAlignment.Center;
			m_text.characterSize 	= 8f;
			MeshRenderer meshrenderer = text_area.AddComponent<MeshRenderer> ();
			meshrenderer.castShadows 					= true;
			meshrenderer.receiveShadows 				= true;
			meshrenderer.material 						= m_text.font.material;
			meshrenderer.material.color 				= new Color32 (241, 238, 195, 255);
			// The text renderers start disabled and are enabled by FadeInTutorial.
			meshrenderer.enabled = false;

			GameObject click_text_area = new GameObject ("click_text_area");
			click_text_area.transform.parent = m_window.transform;
			// The click text sits offset inside the window at (160, -115), anchored at its lower
			// centre.
			click_text_area.transform.localPosition = new Vector3 (160, -115, -2);
			m_clicktext 					= click_text_area.AddComponent<TextMesh> ();
			m_clicktext.text 				= string.Empty;
			m_clicktext.font 				= (Font)Resources.Load ("gui/font/nrkis");
			m_clicktext.anchor 				= TextAnchor.LowerCenter;
			m_clicktext.characterSize 		= 6f;
			m_clicktext.alignment 			= TextAlignment.Right;
			MeshRenderer click_meshrenderer = click_text_area.AddComponent<MeshRenderer> ();
			click_meshrenderer.castShadows 					= true;
			click_meshrenderer.receiveShadows 				= true;
			click_meshrenderer.material 					= m_clicktext.font.material;
			click_meshrenderer.material.shader 				= Shader.Find ("vexillum/FontNormal");
			click_meshrenderer.enabled = false;

			m_arrow = Sprite.Create ("arrow", Shader.Find ("vexillum/Sprites/Normal"), 
                                     (Texture2D)Resources.Load ("tutorial/texture/tutorial_arrow"));
			m_arrow.opacity = 0f;
			m_arrow.transform.parent = tutorial.transform;
			m_arrow.HotSpotToCenter ();
			m_arrow.transform.localPosition = new Vector3 (App.ScreenWidth / 2, App.ScreenHeight / 2, -5010);
			m_arrow.collider.enabled = false;
			m_arrow.collider.enabled = true;
			m_arrow.ignoreMouse = true;

			m_skipbutton = Button.Create ("skip_button", Shader.Find ("vexillum/Sprites/Normal"),
                                          (Texture2D)Resources.Load ("tutorial/texture/tutorial_btn_skip"));
			m_skipbutton.transform.parent = tutorial.transform;
			m_skipbutton.width = 208;
			m_skipbutton.height = 49;
			m_skipbutton.HotSpotToCenter ();
			m_skipbutton.Resize ();
			m_skipbutton.transform.localPosition = new Vector3 (900, 730, -50);
			m_skipbutton.MouseEnterSound = "common/button_enter";
			m_skipbutton.MouseClickSound = "common/button_click";
			m_skipbutton.collider.enabled = false;
			m_skipbutton.collider.enabled = true;
			m_skipbutton.onMouseClick = OnSkipTutorialClick;
			m_skipbutton.Hide ();
		} else 
		{
			tutorial.transform.position = new Vector3 (0f, 0f, currentScreen.transform.position.z - 1000f);
			// Sets the arrow's world z to -9010 and keeps its x and y.
			m_arrow.transform.position = new Vector3(m_arrow.transform.position.x, m_arrow.transform.position.y, -9010);
		}
	}

	//Скипнули обучение
	static void OnSkipTutorialClick(MouseResponder m)
	{
		// Saves "tutorial_closed" in GameState and hides the overlay, blocker and second arrow.
		// The current step number is left as it is.
		GameState.Set ("tutorial_closed", true);
		FadeOutTutorial ();
        HideInputBlocker();// Закрывает доступ к остальным кнопкам POINT, используется только на определённых шагах обучения
        HideSecondArrow();
	}

    /// <summary>
    /// Plain wrapper around m_isVisible. Both fade methods act only while it is true.
    /// </summary>
    public static bool IsVisible
    {
        get
        {
            return m_isVisible;
        }
        set
        {
            m_isVisible = value;
        }
    }
}
