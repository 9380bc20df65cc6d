/*
 * A mode picker with three buttons. Clicking a mode disables its button, re-enables the previously
 * chosen one, cross-fades the matching layer sprite and text, and slides the play marker to the
 * button's height. The chosen index (0, 1 or 2) becomes the dialog result only on accept. Close
 * and the fade plane pop the screen without setting it.
 */
using UnityEngine;

public class ModeSelect2 : RequestDialog<int>
{
    private const float TIME_FOR_MOVE_TO = 0.4f;
    [SerializeField] TextButton m_btRegular;
    [SerializeField] TextButton m_btAdvanced;
    [SerializeField] TextButton m_btExpert;
    [SerializeField] Button m_btClose;
    [SerializeField] TextButton m_btAccept;
    
	[SerializeField] Sprite[] m_laersModes;
	[SerializeField] Sprite m_play;
    [SerializeField] LocalizedText[] m_texts;
   
    private int m_index;
    
	private Button m_prevButton;

    private bool m_closing;

    public override void Start()
    {
        base.Start();
        if (Profiles.current.options.gameType == -1)
        {
           m_prevButton = m_btRegular;
        }

        // Regular starts selected: layer 0 is shown, and its button is disabled and remembered, so
        // the first click on another mode re-enables it.
        HideAndShow(0);
        m_btRegular.onMouseClick += click => SelectButton(click, 0);

        m_btAdvanced.onMouseClick += click => SelectButton(click, 1);
        
        m_btExpert.onMouseClick += click => SelectButton(click, 2);

        m_btAccept.onMouseClick += ok =>
        {
            result = m_index;
            Close();
        };

        m_btClose.onMouseClick += close => CloseOnly();

        m_fade.onMouseClick += closeZone => CloseOnly();

        m_btRegular.Disable();
        m_prevButton = m_btRegular;
    }

    private void HideAndShow(int index)
    {
        // m_texts is indexed with the same i, so it must be at least as long as m_laersModes, and
        // mode indices must be valid in both arrays.
        for (int i = 0; i < m_laersModes.Length; i++)
        {
            if (m_laersModes[i] != m_laersModes[index])
            {
                m_laersModes[i].FadeOut();
                m_laersModes[index].FadeIn();
                m_texts[i].FadeOut();
                m_texts[index].FadeIn();
            }
        }
    }

    public void CloseOnly()
    {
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

    protected void SelectButton(MouseResponder resp, int mode)
    {
        ValidateButtons(resp as Button);
		if(m_index != mode)
		{
        	PlaySound(m_sounds["moving"], false);
			HideAndShow(mode);
			m_index = mode;
			// Only y changes: the marker keeps its x and moves over 0.4 s to the clicked button's
			// local height.
			m_play.MoveTo(new Vector2(m_play.x, resp.transform.localPosition.y),TIME_FOR_MOVE_TO);
		}
    }

    /// <summary>
    /// Выключает данную кнопку и включает ту, которая нажималась до этого.
    /// </summary>
    protected void ValidateButtons(Button justSelected)
    {
        justSelected.Disable();

        if (m_prevButton != null)
        {
            m_prevButton.Enable();

        }

        m_prevButton = justSelected;
    }
}
