/*
 * Declares an empty Screen subtype whose constructor adds no behaviour.
 */
using UnityEngine;

public class CeMenuScreen : Screen
{
    public CeMenuScreen()
    {
    }
}
