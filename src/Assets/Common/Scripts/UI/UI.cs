/*
 * Holds global layout values: a design view size that defaults to 1024x768, a flag for lighter
 * graphics, and screen positions derived from the view size. The side properties centre the view
 * on the real screen, so with App.ScreenWidth 1280, leftSide is (1280-1024)/2 = 128 and rightSide
 * is (1280+1024)/2 = 1152.
 */
using UnityEngine;

public static class UI
{
    static UI()
    {
        viewSize = new Point(1024, 768);
        needOptimizeGraphics = false;
    }

    public static Point viewSize { get; set; }
    /// <summary>
    /// The cast makes this a float division whatever Point holds, so 1024 / 768 gives about 1.333.
    /// </summary>
    public static float viewSizeAspect
    {
        get { return (float)viewSize.x / viewSize.y; }
    }

    /// <summary>
    /// Включается при малом обьёме памяти устройства, чтобы уменьшить требовательность к памяти
    /// </summary>
    public static bool needOptimizeGraphics { get; set; }

    #region Wide

    /// <summary>
    /// Compatibility to page layout
    /// </summary>
    static bool m_wide;

    public static bool wide
    {
        get { return UI.m_wide; }
        set { UI.m_wide = value; }
    }

    #endregion
    #region Sides

	public static float leftSide
    {
        get { return (App.ScreenWidth - viewSize.x) / 2.0f; }
    }

	public static float rightSide
    {
        get { return (App.ScreenWidth + viewSize.x) / 2.0f; }
    }

	public static float upFrontier
    {
        get { return (App.ScreenHeight - viewSize.y) / 2.0f; }
    }

    public static Vector2 middle
    {
        get { return new Vector2(App.ScreenWidth / 2f, App.ScreenHeight / 2f); }
    }
        
    #endregion
}
