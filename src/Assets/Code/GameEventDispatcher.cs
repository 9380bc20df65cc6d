/*
 * Routes GameEvents to handlers registered per event type, calling them from highest to lowest
 * priority until one marks the event processed. Each registration re-sorts that type's list, so
 * Dispatch can walk it in order.
 */
using System;
using System.Collections.Generic;

public class GameEventDispatcher {
    /// <summary>
    /// Pairs a handler with its priority so the list can be sorted.
    /// </summary>
    private class _EvtHandler {
        public int priority;
        private GameEventHandler m_action;

        public _EvtHandler(GameEventHandler act, int prior = 0) {
            m_action = act;
            priority = prior;
        }

        public GameEventHandler action {
            get { return m_action; }
        }
    }

    private Dictionary<GameEvent.Type, List<_EvtHandler>> m_handlers = new Dictionary<GameEvent.Type, List<_EvtHandler>>();

    public void RegisterHandler(GameEvent.Type eventType, GameEventHandler handler, int priority) {
        if (handler == null) {
            DebugUtils.Log("Trying to register empty GameEventHandler");
            return;
        }
        if (!m_handlers.ContainsKey(eventType)) {
            m_handlers.Add(eventType, new List<_EvtHandler>());
        }
        List<_EvtHandler> handlers = m_handlers[eventType];
        // Registering the same handler twice adds two entries, and it then runs twice per event.
        handlers.Add(new _EvtHandler(handler, priority));
        // Sorts in descending order, so priority 1000 runs before 0. List.Sort is not stable, so
        // handlers with equal priority have no guaranteed order.
        handlers.Sort((_EvtHandler h1, _EvtHandler h2) => {
            return h2.priority.CompareTo(h1.priority);
        });
    }

    public void RemoveHandler(GameEvent.Type eventType, GameEventHandler handler) {
        if (!m_handlers.ContainsKey(eventType)) {
            return;
        }

        List<_EvtHandler> handlers = m_handlers[eventType];
        // Removes every entry whose delegate equals the handler, duplicates included.
        handlers.RemoveAll( hnd => {
            return (hnd.action == handler);
        });
    }

    public void Dispatch(GameElement author, GameEvent.Type eventType) {
        Dispatch(new GameEvent(eventType, author));
    }

    public void Dispatch(GameEvent gameEvent) {
        // Events of a type with no registrations are ignored.
        if (m_handlers.ContainsKey(gameEvent.type)) {
            List<_EvtHandler> evts = m_handlers[gameEvent.type];
            // Handlers must not register or remove handlers of the same type during dispatch,
            // because a foreach over a changed List throws InvalidOperationException.
            foreach (_EvtHandler handler in evts) {
                handler.action(gameEvent);
                if (gameEvent.processed) {
                    break;
                }
            }
        }
    }
}
