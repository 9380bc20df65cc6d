/*
 * Wraps a deferred call as an object whose Execute runs it: SimpleTransaction stores an Action,
 * and TextTransaction stores an Action<string> with its string bound at construction. A null
 * action throws NullReferenceException on Execute.
 */
using System;

abstract class Transaction
{
    public abstract void Execute ();
}

class SimpleTransaction : Transaction
{
    private Action m_action;
    public SimpleTransaction(Action action)
    {
        m_action = action;
    } 

    public override void Execute ()
    {
        m_action.Invoke ();
    }
}

class TextTransaction : Transaction
{
    private Action<string> m_action;
    private string m_text;
    public TextTransaction(Action<string> action, string text)
    {
        m_action = action;
        m_text = text;
    }
    
    public override void Execute ()
    {
        m_action.Invoke (m_text);
    }
}
