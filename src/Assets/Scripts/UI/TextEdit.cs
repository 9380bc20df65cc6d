/*
 * Single-line text field on a sprite. Clicking the sprite focuses it, keystrokes from OnGUI edit
 * the stored text, and Enter ends focus. While focused, the label shows the text followed by a '|'
 * caret. UpdateText redraws it and blocks typing once the label is wider than the field minus
 * reserveRange. Callbacks report focus changes and text changes, and SymbolValidating can reject
 * characters.
 */
using System;
using UnityEngine;

public class TextEdit : MonoBehaviourEx
{
    public Sprite editField;
    public float reserveRange = 40f;
	public TextMesh textMesh;
	public float textMeshOffsetY = 0;

    public bool isFocusOnStart = true;

    #region Events

    private bool m_isLockEntered = false;

    public int maxLength = -1;

    public System.Action<TextEdit> onTextChange;
    public System.Action<TextEdit> onFocusIn;
    public System.Action<TextEdit> onFocusOut;

    public delegate bool SymbolValidatingDelegate(char symbol);
    public SymbolValidatingDelegate SymbolValidating;

    #endregion

	public Color m_textColor = Color.white;

    private string m_text = string.Empty;
    
    public bool IsFocused
    {
        get { return m_isFocused; }
    }

    private bool m_isFocused = false;

    public string Text
    {
        get { return m_text; }
        set
        {
            m_text = value;
            UpdateText();
        }
    }

	/// <summary>
	/// An existing label is moved under this object and cut at its first '|', so "Name|x" becomes
	/// "Name". The caret is added back at once only when focus won't be given on start, because
	/// focusing adds it below.
	/// </summary>
	void Start()
	{
        NotificationCenter.AddObserver("wasLoadingPageLoaded", OnLPLoaded);

        if (textMesh == null)
		    textMesh = CreateText(string.Empty, "maiandra");
        else
        {
            textMesh.transform.parent = transform;
            textMesh.transform.localPosition = new Vector3(0, textMeshOffsetY, -1f);
            textMesh.anchor = TextAnchor.MiddleCenter;

            m_text = textMesh.text;

            if (m_text.Contains("|"))
            {
                m_text = m_text.Substring(0, m_text.IndexOf("|"));
                textMesh.text = m_text + (isFocusOnStart ? string.Empty : "|");
            }
        }
        
        textMesh.renderer.sharedMaterial.color = m_textColor;
        
        // Clicking a field that is already focused does nothing, so the caret is never doubled.
        editField.onMouseClick += (responder) =>
        {
            if (!m_isFocused)
            {
                m_isFocused = true;
                
                textMesh.text = m_text + "|";

                if (onFocusIn != null)
                    onFocusIn(this);
            }
        };

        if (isFocusOnStart)
        {
            m_isFocused = true;
            textMesh.text += "|";
        }
	}

    int GetAndroidSDKVersion()
    {
        return 0;
    }

    void OnDestroy()
    {
        NotificationCenter.RemoveObserver(OnLPLoaded);
    }

    void OnLPLoaded(Notification notify)
    {
    }

    private bool isEnterPressed
    {
        get { return Input.GetKeyDown(KeyCode.Return); }
    }

    /// <summary>
    /// Enter removes the last displayed character, which is the caret, before unfocusing and
    /// calling onFocusOut.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        if (m_isFocused
            && !isEnterPressed
            )
            KeyboardListener();

        if (isEnterPressed && m_isFocused)
        {
            textMesh.text = textMesh.text.Substring(0, textMesh.text.Length - 1);
            m_isFocused = false;
            if (onFocusOut != null)
                onFocusOut(this);
        }
    }

    /// <summary>
    /// Backspace arrives as the '\b' character. Letters, digits, symbols and whitespace are
    /// inserted. Anything else goes to InputKey by key code, which only handles Backspace and
    /// Delete, so punctuation such as '.' is dropped.
    /// </summary>
    void OnGUI()
    {
        Event e = Event.current;
        
        if (e.type == EventType.KeyDown && m_isFocused)
        {
            if (e.character == '\b')
            {
                InputKey(KeyCode.Backspace);
            }
            else if ( (char.IsLetterOrDigit(e.character)
                    || char.IsSymbol(e.character)
                    || char.IsWhiteSpace(e.character)) )
            {
                // keycode doest work ((
                InputChar(e.character);
            }
            else
            {
                InputKey(e.keyCode);
            }
        }
    }

    /// <summary>
    /// Because GetAndroidSDKVersion returns 0, the text is never cleared here.
    /// </summary>
    void KeyboardListener(string inputString)
    {
        if (GetAndroidSDKVersion() >= 16)
            m_text = string.Empty;

        foreach (char c in inputString)
            InputChar(c);
    }

    /// <summary>
    /// A character is dropped when the validator rejects it, when the width lock is on, or at
    /// maxLength, where -1 means no limit. With maxLength 5 and five characters stored, a sixth is
    /// ignored.
    /// </summary>
    void InputChar(char c)
    {
        if (SymbolValidating != null)
        {
            if (!SymbolValidating(c))
            {
                return;
            }
        }

        if (!m_isLockEntered)
        {
            if (maxLength == -1 || m_text.Length < maxLength)
            {
                m_text += c;
                UpdateText();
            }
        }
    }

    /// <summary>
    /// Deleting ignores the width lock, and UpdateText then measures again, so removing characters
    /// can unlock typing.
    /// </summary>
    void InputKey(KeyCode key)
    {
        if (key == KeyCode.Backspace
            || key == KeyCode.Delete)
            if (m_text.Length > 0)
            {
                m_text = m_text.Substring(0, m_text.Length - 1);
                UpdateText();
            }
    }
    
    void KeyboardListener()
    {
    }

    private TextMesh CreateText(string text, string fontName)
    {
        TextMesh textMesh = TextMeshExtensions.CreateTextMesh(text, fontName, 12, false, 0f, string.Empty);
        textMesh.transform.parent = transform;
		textMesh.transform.localPosition = new Vector3(0, textMeshOffsetY, -1);
        textMesh.renderer.sharedMaterial.color = m_textColor;

        return textMesh;
    }

    /// <summary>
    /// With a field width of 300 and reserveRange 40, a label wider than 260 locks input. The
    /// character that crossed the limit stays, but no change is reported for it. No change is
    /// reported either when the old display was only the caret and the text is still empty.
    /// </summary>
    private void UpdateText()
    {
        // Keep old text size for change text event
        int textSizeOld = textMesh.text.Length;
        textMesh.text = m_text + "|";

        if (textMesh.renderer.bounds.size.x > editField.width - reserveRange)
            m_isLockEntered = true;
        else
        {
            m_isLockEntered = false;
            if (onTextChange != null)
                if (textSizeOld > 1 || m_text.Length > 0)
                    onTextChange(this);
        }
    }
}
