/*
 * Lets the player pick one of three modes with check boxes that act as radio buttons, and keeps
 * the dialog result as 0 (regular), 1 (expert) or 2 (hardcore). Start ticks the box for the
 * profile's saved gameType. Each box's change handler forces that box on, clears the others and
 * recomputes result. OK closes through the base dialog, while the close button and the fade plane
 * only pop the screen.
 */
using UnityEngine;

public class ModeSelect : RequestDialog<int>
{
    [SerializeField] private CheckBox m_checkBoxRegular;
    [SerializeField] private CheckBox m_checkBoxExpert;
    [SerializeField] private CheckBox m_checkBoxHardcore;
    [SerializeField] private TextButton m_buttonOK;
    [SerializeField] private Button m_buttonClose;
   
    private bool m_closing;

    public override void Start()
    {
        base.Start();

        // Any gameType outside 0 to 2, such as -1, falls through to the last branch and selects
        // regular.
        if (Profiles.current.options.gameType == 0)
        {
            m_checkBoxRegular.Value = true;
        }
        else if (Profiles.current.options.gameType == 2)
        {
            m_checkBoxHardcore.Value = true;
        }
        else if (Profiles.current.options.gameType == 1)
        {
            m_checkBoxExpert.Value = true;
        }
        else
        {
            m_checkBoxRegular.Value = true;
        }

        // result is set before any click, so accepting at once returns the preselected mode.
        result = GetResult();

        m_checkBoxRegular.onChange += a =>
        {
            // Resetting to frame 0 before playing replays the tick animation even if the box was
            // already on.
            m_checkBoxRegular.check.frame = 0;
            m_checkBoxRegular.check.PlayAnimation(ChangeType.StartToEnd);

            m_checkBoxExpert.Value = !m_checkBoxRegular.Value;
            m_checkBoxRegular.Value = true;
            m_checkBoxHardcore.Value = !m_checkBoxRegular.Value;
            m_checkBoxExpert.Value = !m_checkBoxRegular.Value;

            result = GetResult();
        };

        m_checkBoxHardcore.onChange += a =>
        {
            m_checkBoxHardcore.check.frame = 0;
            m_checkBoxHardcore.check.PlayAnimation(ChangeType.StartToEnd);

            m_checkBoxHardcore.Value = !m_checkBoxExpert.Value;
            m_checkBoxHardcore.Value = true;
            m_checkBoxRegular.Value = !m_checkBoxHardcore.Value;
            m_checkBoxExpert.Value = !m_checkBoxHardcore.Value;

            result = GetResult();
        };

        m_checkBoxExpert.onChange += a =>
        {
            m_checkBoxExpert.check.frame = 0;
            m_checkBoxExpert.check.PlayAnimation(ChangeType.StartToEnd);

            m_checkBoxRegular.Value = !m_checkBoxExpert.Value;
            m_checkBoxExpert.Value = true;
            m_checkBoxRegular.Value = !m_checkBoxExpert.Value;
            m_checkBoxHardcore.Value = !m_checkBoxExpert.Value;

            result = GetResult();
        };

        m_buttonOK.onMouseClick += ok => Close();
        m_buttonClose.onMouseClick += closeZone => CloseOnly();
        m_fade.onMouseClick += closeZone => CloseOnly();
    }

    /// <summary>
    /// Boxes are tested in regular, hardcore, expert order, so the first one that is on wins. The
    /// method returns -1 only when no box is on.
    /// </summary>
    private int GetResult()
    {
        if (m_checkBoxRegular.Value)
        {
            return 0;
        }

        if (m_checkBoxHardcore.Value)
        {
            return 2;
        }

        if (m_checkBoxExpert.Value)
        {
            return 1;
        }

        return -1;
   }

    public void CloseOnly()
    {
        // m_closing stops a second pop when both the close button and the fade plane fire.
        if (m_closing)
        {
            return;
        }

        m_closing = true;
        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }

        if (m_fade != null)
        {
            m_fade.ignoreMouse = true;
        }
    }
}
