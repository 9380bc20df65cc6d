/*
 * Carries the type and source element of a dispatched game event, plus two flags that handlers
 * set: processed halts dispatch, and shouldDropTool defaults to true.
 */
using UnityEngine;
using System;

public class GameEvent {
    public enum Type {
        ObjectClicked,
        ApplyingTool
    }

    private Type m_type;
    private GameElement m_author;
    public bool processed = false;

    public bool shouldDropTool = true;

    public GameEvent(Type t, GameElement authr) {
        m_type = t;
        m_author = authr;
    }

    public Type type {
        get {
            return m_type;
        }
    }

    public GameElement author {
        get {
            return m_author;
        }
    }
}
