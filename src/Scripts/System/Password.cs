/*
 * Combination lock: a current character array is compared position by position with a key. The
 * indexer ignores writes of characters outside the alphabet or at out-of-range positions. Every
 * accepted write runs CheckUnlocking, which calls OnUnlock when all key positions match. For
 * example, with key "1234" and current "1204", setting position 2 to '3' fires OnUnlock. Length is
 * the key's length.
 */
using System;
using System.Collections.Generic;

public class Password
{
    protected char[] m_currentPassword;
    protected char[] m_key;
    protected List<char> m_alphabet = new List<char>();
    private Action m_onUnlockHandler;

    public Password(List<char> alphabet, char[] key, char[] startPosition)
    {
        // The given list is stored as the alphabet itself, not copied.
        m_alphabet = alphabet;
        m_key = key;
        m_currentPassword = startPosition;
    }

    public Password(string alphabet, string key, string startPosition)
    {
        char[] chars = alphabet.ToCharArray();
        foreach (var i in chars)
            m_alphabet.Add(i);
        m_key = key.ToCharArray();
        m_currentPassword = startPosition.ToCharArray();
    }

    protected Password() { }

    public char this[int i]
    {
        get
        {
            // Out-of-range reads return the zero char instead of throwing.
            if (i >= 0 && i < m_currentPassword.Length)
                return m_currentPassword[i];
            else return new char();
        }
        set
        {
            if (m_alphabet.Contains(value) && i >= 0 && i < m_currentPassword.Length)
            {
                m_currentPassword[i] = value;

                CheckUnlocking();
            }
        }
    }

    /// <summary>
    /// Can be called directly and fires the handler every time the combination matches, not only on
    /// the first match.
    /// </summary>
    public bool CheckUnlocking()
    {
        for (int i = 0; i < Length; i++)
        {
            if (m_currentPassword[i] != m_key[i])
                return false;
        }

        if (m_onUnlockHandler != null)
        {
            m_onUnlockHandler();
        }
        return true;
    }

    public int Length
    {
        get
        {
            return m_key.Length;
        }
    }

    public Action OnUnlock
    {
        get
        {
            return m_onUnlockHandler;
        }
        set
        {
            m_onUnlockHandler = value;
        }
    }

    /// <summary>
    /// Counts the matches, then fills an exact-size array. For current "1011" and '1' it returns
    /// [0, 2, 3]. No match returns null, not an empty array.
    /// </summary>
    public int[] GetIndexOf(char symbol)
    {
        int k = 0;
        for (int i = 0; i < Length; i++)
        {
            if (this[i] == symbol)
                k++;
        }
        if (k == 0)
            return null;
        int[] m = new int[k];
        k = 0;
        for (int i = 0; i < Length; i++)
        {
            if (this[i] == symbol)
                m[k++] = i;
        }
        return m;
    }

    public override string ToString()
    {
        string s = string.Empty;

        foreach (var e in m_currentPassword)
            s += e;

        return s;
    }

    public char[] Key
    {
        get
        {
            return m_key;
        }
    }
}
