/*
 * Declares six screen positions for popups and a delegate type that handles a GameEvent.
 */
using UnityEngine;
using System.Xml.Serialization;


public enum GameCirclePopupLocation
{
	BOTTOM_LEFT,           
	BOTTOM_CENTER,         
	BOTTOM_RIGHT,          
	TOP_LEFT,              
	TOP_CENTER,            
	TOP_RIGHT,             
}

public delegate void GameEventHandler(GameEvent gameEvent);
