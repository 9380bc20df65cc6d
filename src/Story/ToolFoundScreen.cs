/*
 * Shows a newly obtained item on a popup screen and, when the popup closes, flies the item's icon
 * into the inventory panel, or into the knowledge box for gems. The static Show overloads store
 * the tool and callback in static pending fields and load the "tool_found_screen" screen, with an
 * optional delay. When the loaded screen's Start runs, it uses those pending values and ties
 * closing to the fade, the close button, the touch zone and the back action. Close pops the
 * screen, fires onFinish, then animates the icon along a spline. Show must come before the
 * screen's Start, and a later Show before that overwrites the pending tool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Показ полученной новой вещи, анимация чтобы передвинуть её в инвентарь.
/// </summary>
public class ToolFoundScreen : Screen
{
    /// <summary>
    /// Filled from tool.name in Init. Close and the first FlyToPanel overload read it through
    /// s_instatce to find the tool in Tools and pick a target slot.
    /// </summary>
    string m_toolId = string.Empty;
    [SerializeField]
    ActiveZone m_zoneTouch;
    /// <summary>
    /// Set in Init to the screen that was last initialised. It is static so the static FlyToPanel
    /// overloads can reach that screen's tool id.
    /// </summary>
    static ToolFoundScreen s_instatce;

    public Action<ToolFoundScreen> onFinish; // Вызывается после закрытия окошка.
    public ColorPlane m_fade; // Фон под окошком.
    public TextMesh m_title; // Заголовок фразы.
    public TextMesh m_yhvf; // Текст фразы.
    public TextMesh m_toolNameTitle; // Название полученного предмета.
    public Button  m_closeButton;
    Sprite m_toolImage;
    /// <summary>
    /// DoShow writes these two fields and Start reads them. They carry the request across the
    /// screen load and are cleared once used, so the next load starts empty.
    /// </summary>
    static Tool m_pendingTool;
    static Action<ToolFoundScreen> m_pendingCallback;

    public override void Start()
    {
        base.Start();
        m_fade.onMouseClick += Close;
        m_closeButton.onMouseClick += Close;
		m_zoneTouch.onMouseClick += Close;
        // Init runs only when a pending tool exists. Without it no icon is built and m_toolImage
        // stays unset.
        if (m_pendingTool != null)
        {
            Init(m_pendingTool);
            m_pendingTool = null;
        }
        if (m_pendingCallback != null)
        {
            onFinish += m_pendingCallback;
            m_pendingCallback = null;
        }
        PlaySound("common/tool_found");
        // The back action behaves like a click on the close button. Close clears it again.
        IngamePanel.OnBackAction = () => Close(m_closeButton);
    }

    // Показывает окошку с полученным предметом.
    static float m_showDelay = -1;
    /// <summary>
    /// Uses m_showDelay only when it is above zero, then resets it to -1. For example, Show(tool,
    /// cb, 0.5f) loads the screen after 0.5, and the next Show without a delay loads at once.
    /// </summary>
    static void DoShow(Tool tool, Action<ToolFoundScreen> onFinishCallback)
    {
        m_pendingTool = tool;
        m_pendingCallback = onFinishCallback;

        if (m_showDelay > 0)
        {
            App.LoadScreen("tool_found_screen", m_showDelay);
            m_showDelay = -1;
        }
        else
        {
            App.LoadScreen("tool_found_screen");
        }
    }

    /// <summary>
    /// Окошко для инициализации полученным предметом.
    /// </summary>
    /// <param name="tool">Предмет, который игрок получил.</param>
    void Init(Tool tool)
    {
        s_instatce = this;

        // Добавляем картинку полученного предмета в центр.
        m_toolId = tool.name;
        m_toolNameTitle.text = tool.localizedName;
        // The icon object is named "toolIcon" because the callback in Close finds it again by that
        // name and destroys it.
        GameObject go = new GameObject("toolIcon");
        go.transform.parent = transform;
        m_toolImage = go.AddComponent<Sprite>();
        Texture image = tool.image;

        // A 300 by 300 sprite with its hot spot at 150,150, which puts its pivot at the middle, so
        // local position zero centres it.
        m_toolImage.size = new Vector2(300, 300);
        m_toolImage.hotSpot = new Vector2(150, 150);
        m_toolImage.Init(null, image);
        // Attached to the touch zone while the popup is open. Close detaches it before the flight.
        m_toolImage.AttachTo(m_zoneTouch);
        m_toolImage.ignoreMouse = true;

        m_toolImage.transform.localPosition = new Vector3(0f, 0f, 1f);
        m_toolImage.Show();

        // Локализация.
        m_yhvf.text = Localization.GetString("found_tool");
    }

    public override bool freezesStackOnPush
    {
        get { return false; }
    }

    /// <summary>
    /// Закрывает окно. Вынесен в public для вызова с кнопки.
    /// </summary>
    /// <param name="closeZone">Кнопка закрытия.</param>
    public void Close(MouseResponder closeZone)
    {
        // Убирает предмет из центра и закрывает окошко.
        IngamePanel.OnBackAction = null;
        // The icon is detached from the zone and set to a fixed world position. Its z is 150 less
        // than the screen's, so it does not follow the screen as the screen is popped.
        m_toolImage.Detach();
        m_toolImage.transform.position = new Vector3(960f, 540f, transform.position.z - 150);
        // After the first close, the fade and close button stop reacting.
        m_fade.ignoreMouse = true;
        m_closeButton.Disable();
        if (m_screenStack != null)
            m_screenStack.Pop(this); // Закрываем текущее окошко.

        // onFinish runs before the icon starts flying, so listeners run while the flight is still
        // in progress.
        if (onFinish != null)
            onFinish(this); // Выполняем колбэк.

		// Goes through the string overload with this screen's tool id. Once the icon lands, the
		// inventory is reloaded and the "toolIcon" object is destroyed.
		FlyToPanel (m_toolImage, s_instatce.m_toolId, (finish) => {
			InventoryPanel.Reload(true);
			// Удаляем объект.
			Destroy(GameObject.Find("toolIcon"));
		});
    }

    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        FadeIn();
        base.OnBecameTop();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Escape opens the in-game menu only while this screen is at the top of its stack.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ScreenStack stack = m_screenStack;
            if (stack != null && stack.Top() == this)
                IngameMenuScreen.DoShow();
        }
    }

    /// <summary>
    /// Запускет полет ингеймового предмета в инвентарь
    /// </summary>
    /// <param name="obj">Элемент</param>
    /// <param name="onFinishCallback">Колбек после закрытия</param>
    public static void FlyToPanel(GameElement obj, Action<ToolFoundScreen> onFinishCallback)
    {
        // This default target is used when no inventory panel instance exists. The flight always
        // takes 1 second.
        Vector3 pos_new = new Vector3(App.ScreenWidth / 2f, 25, -5750);
        float time = 1f;
        if (GenericPanel<InventoryPanel>.instance != null)
        {
            if (!GenericPanel<InventoryPanel>.instance.opened)
            {
                InventoryPanel.DoOpen();
            }
            // The scrolling animation plays only when more than one tool is alive and the player
            // does not yet have the shown tool.
            if (Tools.GetAllAlive().Count > 1 && s_instatce != null && !Tools.Have(s_instatce.m_toolId))
                GenericPanel<InventoryPanel>.instance.PlayScrollingAnimation();
            pos_new = GenericPanel<InventoryPanel>.instance.getFirstSlot();
        }
		if(s_instatce != null)
		{
			Tool tool = Tools.Get(s_instatce.m_toolId);
			if(tool != null)
			{
				// If the shown tool is known to Tools, the target becomes the panel's free slot,
				// raised by 200 in y.
				pos_new = GenericPanel<InventoryPanel>.instance.getFreeSlot();
				pos_new.y += 200;
			}
		}

        AudioSystem.PlaySound("common/item_fly_to_panel_" + Randomizer.Int(1,3));
        FlyToPanel(obj, time, pos_new, onFinishCallback, true, false);
        // The inventory closes 0.25 s after the flight ends, which is 1.25 s in total.
        GenericPanel<InventoryPanel>.instance.AddTimer(time + 0.25f, (timer) => InventoryPanel.DoClose());
    }


    public static void FlyToPanel(GameElement obj, float time, Vector3 targetPos, Action<ToolFoundScreen> onFinishCallback,
        bool changeScale, bool isGem, bool destroyObject = true)
    {
        // The element is detached and moved to the target's z before the path is built. This keeps
        // the whole path at one depth.
        obj.Detach();
        SetChildLayer(obj.transform);
        float z = targetPos.z;
        obj.z = z;

        Transform objTransform = null;
        // For a CompositionSequence, the path starts from its first CompositionElement, or from
        // the sequence itself if it has none.
        if (obj is CompositionSequence)
        {
            List<CompositionElement> list2 = obj.GetObjects<CompositionElement>();
            objTransform = (list2.Count > 0 ? list2[0].transform : obj.transform);
        }
        else objTransform = obj.transform;

        // The path runs from the start position to targetPos through two fixed points with y 1080,
        // and is sampled into the points list.
        List<Vector3> points = BezierSpline.MakeSimpleSpline(objTransform.position, new Vector3(1680, 1080, z), targetPos,
                                                             new Vector3(240, 1080, z), 200);
        obj.gameObject.AddComponent<PositionChanger>().Change(points, 0f, time, ChangeType.StartToEnd);
        if (changeScale)
            obj.gameObject.AddComponent<ScaleChanger>().Change(new Vector3(0.34f, 0.34f, 1.0f), 0, time, ChangeType.StartToEnd);
        obj.AddTimer(time, (timer) =>
        {
            Sprite spr = obj.GetComponent<Sprite>();
            if (spr != null)
            {
                spr.Hide();
                spr.ignoreMouse = true;
            }
            if (onFinishCallback != null)
                onFinishCallback(null);
            if (destroyObject)
                Destroy(obj.gameObject);
        });
        if (isGem)
        {
            // For gems, a trail particle is attached to the moving transform and destroyed by its
            // own timer when the flight ends.
            GameObject particle = (GameObject)Instantiate(Resources.Load("particles/ho_trail"), objTransform.position,
                                                          Quaternion.identity);
            particle.transform.parent = objTransform;
            particle.transform.localPosition = new Vector3(0, 0, 1);
            particle.transform.localScale = new Vector3(1, 1, 1);
            Timer timer = particle.AddComponent<Timer>();
            timer.Init(time, (t) => { Destroy(t.gameObject); }, false);
        }
    }

    public static void FlyToPanel(GameElement obj, string toolName, Action<ToolFoundScreen> onFinishCallback, bool changeScale = true)
    {
        Vector3 pos_new = new Vector3(512f, 25f, -5750f);
        float time = 1f;

        AudioSystem.PlaySound("common/item_fly_to_panel_" + Randomizer.Int(1,3));
        // A gem goes to the knowledge box only once the box has been found. Otherwise it flies to
        // the inventory like any other tool.
        if (GemsList.IsGem(toolName) && IngamePanel.KnowledgeBoxFound)
        {
            // Resets the gem tool's state to 0.
            Tools.Get(toolName).state = 0;
            pos_new = IngamePanel.instance.KnowladgeBoxPosition;
            // The extra handler is combined with the caller's callback, so both run on landing.
            // The trailing arguments fill changeScale with true and isGem with this method's
            // changeScale.
            FlyToPanel(obj, time, pos_new, onFinishCallback + ((a) =>
            {
                KnowledgeBoxOnPanel.UpdatePanelState(false);
                if (KnowledgeBoxOnPanel.Opening)
                    KnowledgeBoxOnPanel.Instance.OnOpenBox = (box) =>
                    {
                        KnowledgeBoxOnPanel.HighLight();
                        box.OnOpenBox = null;
                    };
            }), true, changeScale);
            // Fires 0.25 s before landing, at 0.75 s. It opens and highlights the box panel unless
            // the box is already opening, in which case the OnOpenBox handler set above highlights
            // it.
            obj.AddTimer(time - 0.25f, (t) =>
            {
                if (!KnowledgeBoxOnPanel.Opening)
                {
                    KnowledgeBoxOnPanel.UpdatePanelState(true);
                    KnowledgeBoxOnPanel.HighLight();
                }
            });
        }
        else
        {
            if (GenericPanel<InventoryPanel>.instance != null)
            {
                if (!GenericPanel<InventoryPanel>.instance.opened)
                {
                    InventoryPanel.DoOpen();
                }
                if (GetPosForTool(toolName, out pos_new))
                    GenericPanel<InventoryPanel>.instance.PlayScrollingAnimation();
                // The target is raised by 200 in y unless the panel is Locked.
                pos_new.y += GenericPanel<InventoryPanel>.instance.Locked ? 0f : 200f;
            }
            FlyToPanel(obj, time, pos_new, onFinishCallback, true, false);
            GenericPanel<InventoryPanel>.instance.AddTimer(time + 0.25f, (t) => InventoryPanel.DoClose());
        }
    }

    /// <summary>
    /// Returns whether to play the scrolling animation. With more than one alive tool, an owned
    /// tool that already has a slot targets that slot and returns false, and anything else targets
    /// the first slot and returns true. With fewer alive tools it targets the first slot and
    /// returns false.
    /// </summary>
    static bool GetPosForTool(string toolName, out Vector3 targetPos)
    {
        if (Tools.GetAllAlive().Count > 1)
        {
            if (Tools.Have(toolName) && GenericPanel<InventoryPanel>.instance.getSlotForTool(toolName, out targetPos))
                return false;

            targetPos = GenericPanel<InventoryPanel>.instance.getFirstSlot();
            return true;
        }

        targetPos = GenericPanel<InventoryPanel>.instance.getFirstSlot();
        return false;
    }

    static void DoShow(FindToolTask task, Action<ToolFoundScreen> onFinishCallback)
    {
        // The task's reference object is destroyed before the popup is requested.
        Destroy(task.reference.gameObject);
        DoShow(Tools.Get(task.toolName), onFinishCallback);
    }

    /// <summary>
    /// Sets the transform and all its descendants, recursively, to the "Default" layer.
    /// </summary>
    static void SetChildLayer(Transform tr)
    {
        tr.gameObject.layer = LayerMask.NameToLayer ("Default");
        foreach(Transform child in tr)
        {
            SetChildLayer(child);
        }
    }

    /// <summary>
    /// Показывает окно получения инструмента
    /// </summary>
    /// <param name="tool">Инструмент который был получен</param>
    public static void Show(Tool tool, Action<ToolFoundScreen> onFinishCallback = null)
    {
        DoShow(tool, onFinishCallback);
    }

    public static void Show(Tool tool, Action<ToolFoundScreen> onFinishCallback, float delay)
    {
        // The delay is stored in a static field and DoShow uses it only once.
        m_showDelay = delay;
        DoShow(tool, onFinishCallback);
    }

    /// <summary>
    /// Показывает окно получения инструмента
    /// </summary>
    /// <param name="task">Задача по получению инструмента</param>
    public static void Show(FindToolTask task, Action<ToolFoundScreen> onFinishCallback)
    {
        DoShow(task, onFinishCallback);
    }

    public static void Show(FindToolTask task, Action<ToolFoundScreen> onFinishCallback, float delay)
    {
        m_showDelay = delay;
        DoShow(task, onFinishCallback);
    }
}
