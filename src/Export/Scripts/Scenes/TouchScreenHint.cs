using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Navigation cursors of the touch screen, where there is no mouse to hover: the first tap on a portal
/// shows the portal's cursor over it (and marks the portal "cursorShowed"), the second tap goes.
/// The cursors are copies of App's cursors, put no lower than minLowBound so that the panels do not hide them.
/// </summary>
public static class TouchScreenHint
{
    public const string USERINFO_CURSOR_SHOWED = "cursorShowed";

    public static float minLowBound = 0.0f;

    private class NavigationCursor
    {
        public MouseResponder responder;
        public Sprite cursor;
    }

    private static List<NavigationCursor> s_navigationCursors = new List<NavigationCursor>();

    /// <summary>
    /// A visible copy of a cursor object at the position, child of parent.
    /// </summary>
    public static Sprite CopyCursor(GameObject cursor, Vector3 position, Transform parent)
    {
        GameObject copy = (GameObject)Object.Instantiate(cursor);
        copy.name = cursor.name;
        copy.transform.parent = parent;
        copy.transform.position = position;
        Sprite sprite = copy.GetComponent<Sprite>();
        sprite.Show();
        return sprite;
    }

    public static void ShowNavigationCursor(MouseResponder responder)
    {
        object showed;
        if (responder.userInfo.TryGetValue(USERINFO_CURSOR_SHOWED, out showed) && (bool)showed)
        {
            return;
        }

        GameObject cursor;
        if (App.cursors == null || !App.cursors.TryGetValue(responder.cursor, out cursor))
        {
            return;
        }

        Vector3 pos = responder.transform.position;
        Sprite copy = CopyCursor(cursor, new Vector3(pos.x, Mathf.Max(pos.y, minLowBound), pos.z - 100.0f), responder.transform);
        copy.ignoreMouse = true;

        responder.userInfo[USERINFO_CURSOR_SHOWED] = true;
        s_navigationCursors.Add(new NavigationCursor { responder = responder, cursor = copy });
    }

    /// <summary>
    /// Removes the navigation cursors shown in the scene; its portals need a first tap again.
    /// </summary>
    public static void DestroyAllNavigationCursor(Scene scene)
    {
        s_navigationCursors.RemoveAll(nav =>
        {
            if (nav.cursor == null || nav.responder == null)
            {
                return true;
            }
            if (scene != null && !nav.responder.transform.IsChildOf(scene.transform))
            {
                return false;
            }
            nav.responder.userInfo[USERINFO_CURSOR_SHOWED] = false;
            Object.Destroy(nav.cursor.gameObject);
            return true;
        });
    }
}
