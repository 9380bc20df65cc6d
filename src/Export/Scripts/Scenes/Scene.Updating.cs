/*
 * Handles per-frame input for a scene. Escape opens the in-game menu, but only while this scene is
 * on top of the screen stack, and first drops any held tool. Each frame also runs edge scrolling,
 * while Left Control and H are debug keys: Control shows zone overlays, and H, when cheats are
 * enabled, marks the next hint with a red square.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Scene : Screen
{
    void OnUpdate(float timeDelta)
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ScreenStack s = m_screenStack;
            if (s != null && s.Top() == this)
            {
                if (InventoryPanel.instance != null)
                {
                    // The menu opens only after DropFlyTime, with input blocked until then, so the
                    // dropped tool finishes flying back first.
                    InventoryPanel.instance.DropActiveTool(true, true);
                    m_inputBlocker.Show();

                    AddTimer(InventoryPanel.instance.DropFlyTime, t =>
                    {
                        m_inputBlocker.Hide();
                        IngameMenuScreen.DoShow();
                    });
                }
                else
                    IngameMenuScreen.DoShow();
            }
        }

        ScrollSceneIfNeeded(timeDelta);
        if (Input.GetKeyDown(KeyCode.LeftControl))
            HighlightZones(true);
        if (Input.GetKeyUp(KeyCode.LeftControl))
            HighlightZones(false);

        if (Input.GetKeyDown(KeyCode.H) && App.CHEATS_ENABLED)
        {
            // The global search runs first; the scene's own search runs only when it returns null.
            UnityEngine.Vector2? pos = GlobalHintCandidate();
            if (pos == null) 
            {
                pos = HintCandidate();
            }
            if(pos == null)
            {
                IngamePanel.ShowTip("Hint not found anything");
            }
            else
            {
                m_fastHint = new GameObject("fast_hint");
                ColorPlane hintView = ColorPlane.Create(new UnityEngine.Vector2(ZONE_SCROLLED_WIDTH, ZONE_SCROLLED_WIDTH));
                hintView.transform.parent = m_fastHint.transform;
                hintView.transform.localPosition = UnityEngine.Vector3.zero;
                hintView.color = UnityEngine.Color.red;
                m_fastHint.transform.position = new UnityEngine.Vector3(pos.Value.x, pos.Value.y, -5000f);

                // Reads and clears the tool name that GlobalHintCandidate saved, and shows it as a
                // tip from the "tools" table.
                string tipInfo = (string)GameState.Get("is_applytooltask_hinted", string.Empty);
                if (tipInfo != string.Empty)
                {
                    GameState.Remove("is_applytooltask_hinted");
                    IngamePanel.ShowTip(Localization.GetString(tipInfo, "tools"));
                }
                m_fastHint.transform.parent = transform;
            }

            // The flags GlobalHintCandidate set are cleared, because this key only previews the
            // hint.
            GameState.Remove("is_transition_hinted");
            GameState.Remove("is_portal_hinted");
        }

        if (Input.GetKeyUp(KeyCode.H) && App.CHEATS_ENABLED)
        {
            // The marker made on key down is destroyed on key up.
            Destroy(m_fastHint);
        }
    }
}
