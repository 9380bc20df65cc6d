/*
 * Decimal combination lock built on Password, with the digits 0 to 9 as its alphabet. The key and
 * start position are written as decimal text, left-padded with zeros to length; for example, key
 * 42 with length 4 becomes "0042". A number with more digits than length keeps all its digits.
 * Increase and Decrease cycle a single digit through 0 to 9, and every write goes through the base
 * indexer, so a matching combination triggers the unlock check.
 */
using System;

public class DecimalPassword : Password
{
    public DecimalPassword(UInt64 key, UInt64 startPosition, int length)
    {
        for (char c = '0'; c <= '9'; ++c)
            m_alphabet.Add(c);

        if (key.ToString().Length < length)
        {
            m_key = new char[length];
            for (int i = 0; i < length; i++)
            {
                // Position i copies the digit that lies length minus digit-count places to the
                // left. For "42" with length 4, i = 2 reads digit 0 ('4') and i = 3 reads digit 1
                // ('2').
                if (i + key.ToString().Length < length)
                    m_key[i] = '0';
                else
                    m_key[i] = key.ToString().ToCharArray()[i + key.ToString().Length - length];
            }
        }
        else
            m_key = key.ToString().ToCharArray();

        if (startPosition.ToString().Length < length)
        {
            m_currentPassword = new char[length];
            for (int i = 0; i < length; i++)
            {
                if (i + startPosition.ToString().Length < length)
                    m_currentPassword[i] = '0';
                else
                    m_currentPassword[i] = startPosition.ToString().ToCharArray()[i + startPosition.ToString().Length - length];
            }
        }
        else
            m_currentPassword = startPosition.ToString().ToCharArray();
    }

    public void Increase(int index)
    {
        // Wraps around: 9 becomes 0, and in Decrease 0 becomes 9.
        if (this[index] == 9)
            this[index] = 0;
        else this[index]++;
    }

    public void Decrease(int index)
    {
        if (this[index] == 0)
            this[index] = 9;
        else this[index]--;
    }

    /// <summary>
    /// Hides the char indexer with a digit view. Only callers holding a DecimalPassword reference
    /// see ints. The setter writes the first character of the value's text, so it is meant for the
    /// values 0 to 9.
    /// </summary>
    public new int this[int i]
    {
        get
        {
            return int.Parse(base[i].ToString());
        }
        set
        {
            base[i] = value.ToString().ToCharArray()[0];
        }
    }
}
