/*
 * Wraps the xpromo calls for Unity: each public static method forwards to a private
 * xpromo-prefixed function, and in the shown code those functions only log or return a fixed
 * value. Alongside this, the class keeps an ID-keyed texture table. CreateImage fills each texture
 * through a pinned pixel buffer, and DrawImage renders it with Unity's immediate-mode GUI.
 * Initialize must run first so that the one-pixel solid texture is white. Fade, scale and drawing
 * scratch values are static fields shared by all callers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class xpromo : MonoBehaviour
{
	/// <summary>
	/// The values cross the int boundary unchanged, and GetUIState casts back, so any int other
	/// than 0 or 100 becomes an unnamed STATE value.
	/// </summary>
	public enum STATE
	{
		Minimized = 0,
		Maximized = 100,
	}
	
	public delegate void UpsellButtonHandler(string _buttonID);
	public static event UpsellButtonHandler OnUpsellButtonPressed = null;
	
	/// <summary>
	/// CreateImage hands out IDs from here, starting at 1 because DrawImage treats ID 0 as a plain
	/// coloured rectangle.
	/// </summary>
	private static int m_NextID = 1;
	private static Dictionary<int, Texture2D> m_Textures = new Dictionary<int, Texture2D>();
	/// <summary>
	/// Once Initialize has run this holds one white pixel, which DrawImage stretches and tints with
	/// GUI.color.
	/// </summary>
	private static Texture2D m_SolidTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
	
	private static Rect m_DstRect = new Rect();
	private static Rect m_SrcRect = new Rect();
	
	private static Color32 m_Color = new Color32();
	
	/// <summary>
	/// Captured once at type initialisation, so later screen size changes are not seen by
	/// GetScreenWidth or GetScreenHeight.
	/// </summary>
	private static int m_ScreenWidth = Screen.width;
	private static int m_ScreenHeight = Screen.height;
	
	private static bool m_FadeEnable = false;
	private static float m_FadeFactor = 1.0f;
	private static float m_ScaleFactor = GetDefaultScaleFactor();
	
	private static bool xpromoInitialize(string _ClientID, string _XpromoArchive, string _UpsellArchive)
	{
		Debug.Log("[xpromo] Initialize (" + _ClientID + ", " + _XpromoArchive + ", " + _UpsellArchive + ")");
		return true;
	}
	
	private static void xpromoShutdown()
	{
		Debug.Log("[xpromo] Shutdown");
	}
	
	private static void xpromoSuspend()
	{
		Debug.Log("[xpromo] Suspend");
	}
	
	private static void xpromoResume()
	{
		Debug.Log("[xpromo] Resume");
	}
	
	private static void xpromoReport(string _Str)
	{
		Debug.Log("[xpromo] Report (" + _Str + ")");
	}
	
	private static void xpromoSignUp()
	{
		Debug.Log("[xpromo] SignUp");
	}
	
	private static void xpromoTellAFriend()
	{
		Debug.Log("[xpromo] TellAFriend");
	}
	
	private static int xpromoCreateMoreGamesUI()
	{
		Debug.Log("[xpromo] CreateMoreGamesUI");
		return 1;
	}
	
	private static int xpromoCreateLandingPageUI()
	{
		Debug.Log("[xpromo] CreateLandingPageUI");
		return 1;
	}
	
	private static int xpromoCreateUpsellScreenUI(string _Path)
	{
		Debug.Log("[xpromo] CreateUpsellScreenUI (" + _Path + ")");
		return 1;
	}
	
	private static void xpromoRenderUI(int _UI)
	{
	}
	
	private static int xpromoGetUIState(int _UI)
	{
		return (int)STATE.Minimized;
	}
	
	private static bool xpromoSetUIState(int _UI, int _State)
	{
		return false;
	}
	
	private static bool xpromoDestroyUI(int _UI)
	{
		return false;
	}
	
	private static void xpromoOnPointerPressed(int _UI, int _X, int _Y)
	{
	}
	
	private static void xpromoOnPointerReleased(int _UI, int _X, int _Y)
	{
	}
	
	private static void xpromoOnPointerMoved(int _UI, int _X, int _Y)
	{
	}
	
	private static void xpromoFillTextureData(System.IntPtr _Data)
	{
	}
	
	private static bool xpromoOnKeyPressed(int _UI, int _KeyCode)
	{
		return false;
	}
	
	private static bool xpromoOnKeyReleased(int _UI, int _KeyCode)
	{
		return false;
	}
	
	public static int GetScreenWidth()
	{
		return m_ScreenWidth;
	}
	
	public static int GetScreenHeight()
	{
		return m_ScreenHeight;
	}
	
	public static bool Initialize(string _ClientID, string _XpromoArchive, string _UpsellArchive)
	{
		// SetPixel only edits the CPU copy, and Apply uploads it; without Apply the solid texture
		// would not draw white.
		m_SolidTexture.SetPixel(0, 0, Color.white);
		m_SolidTexture.Apply();
		
		return xpromoInitialize(_ClientID, _XpromoArchive, _UpsellArchive);
	}
	
	public static void Shutdown()
	{
		xpromoShutdown();
	}
	
	public static void Suspend()
	{
		xpromoSuspend();
	}
	
	public static void Resume()
	{
		xpromoResume();
	}
	
	public static void Report(string _Str)
	{
		xpromoReport(_Str);
	}
	
	public static void TellAFriend()
	{
		xpromoTellAFriend();
	}
	
	public static void SignUp()
	{
		xpromoSignUp();
	}
	
	public static int CreateMoreGamesUI()
	{
		return xpromoCreateMoreGamesUI();
	}

	public static int CreateLandingPageUI()
	{
		return xpromoCreateLandingPageUI();
	}
	
	public static int CreateUpsellScreenUI(string _Path)
	{
		return xpromoCreateUpsellScreenUI(_Path);
	}
	
	public static void RenderUI(int _UI)
	{
		xpromoRenderUI(_UI);
	}
	
	public static void DestroyUI(int _UI)
	{
		xpromoDestroyUI(_UI);
	}
	
	public static STATE GetUIState(int _UI)
	{
		return (STATE)xpromoGetUIState(_UI);
	}
	
	public static bool SetUIState(int _UI, STATE _State)
	{
		return xpromoSetUIState(_UI, (int)_State);
	}
	
	public static void OnButtonPressed(string _ID)
	{
		LOG.Log("OnButtonPressed: " + _ID);
		
		if (OnUpsellButtonPressed != null)
		{
			OnUpsellButtonPressed(_ID);
		}
	}
	
	public static void OnPointerPressed(int _UI, int _X, int _Y)
	{
		xpromoOnPointerPressed(_UI, _X, _Y);
	}
	
	public static void OnPointerReleased(int _UI, int _X, int _Y)
	{
		xpromoOnPointerReleased(_UI, _X, _Y);
	}
	
	public static void OnPointerMoved(int _UI, int _X, int _Y)
	{
		xpromoOnPointerMoved(_UI, _X, _Y);
	}
	
	public static bool OnKeyPressed(int _UI, int _KeyCode)
	{
		return xpromoOnKeyPressed(_UI, _KeyCode);
	}
	
	public static bool OnKeyReleased(int _UI, int _KeyCode)
	{
		return xpromoOnKeyReleased(_UI, _KeyCode);
	}
	
	public static int CreateImage(int _Width, int _Height)
	{
		Texture2D _Texture = new Texture2D(_Width, _Height, TextureFormat.ARGB32, false);
		
		// Fill texture data
		
		Color32[] _Colors = _Texture.GetPixels32();
		// Pinning stops the garbage collector from moving the array while xpromoFillTextureData
		// writes through the raw address, and the handle is freed only after the pixels are copied
		// back.
		GCHandle _Handle = GCHandle.Alloc(_Colors, GCHandleType.Pinned);
		xpromoFillTextureData(_Handle.AddrOfPinnedObject());
		_Texture.SetPixels32(_Colors);
		_Texture.Apply();
		_Handle.Free();
		
		// Dictionary.Add throws on an existing key, but IDs only grow: the first image gets 1 and
		// the second gets 2.
		m_Textures.Add(m_NextID, _Texture);
		
		return m_NextID++;
	}
	
	public static void DestroyImage(int _Image)
	{
		// An ID that was never created or was already destroyed throws KeyNotFoundException here.
		m_Textures[_Image].Resize(0, 0, TextureFormat.ARGB32, false);
		m_Textures.Remove(_Image);
	}
	
	public static void DrawImage(int _Image, float _ScaleX, float _ScaleY, float _TransX, float _TransY, int _SrcX, int _SrcY, int _Width, int _Height, uint _Color)
	{
		// This sets the global GUI matrix and leaves it set for later GUI drawing, so the
		// rectangles below are in this translated and scaled space.
		GUI.matrix = Matrix4x4.TRS( new Vector3(_TransX, _TransY, 0), Quaternion.identity, new Vector3(_ScaleX, _ScaleY, 1) );
		
		// _Color is packed as ARGB, so 0x80FF0000 gives a=128, r=255, g=0 and b=0.
		m_Color.a = (byte)(_Color >> 24);
		m_Color.r = (byte)(_Color >> 16);
		m_Color.g = (byte)(_Color >> 8);
		m_Color.b = (byte)_Color;
		
		// Fade darkens only red, green and blue, never alpha; with a factor of 0.5, r=255 becomes
		// 127 after truncation.
		if (m_FadeEnable)
		{
			m_Color.r = (byte)(m_Color.r * m_FadeFactor);
			m_Color.g = (byte)(m_Color.g * m_FadeFactor);
			m_Color.b = (byte)(m_Color.b * m_FadeFactor);
		}
		
		GUI.color = m_Color;
		
		m_DstRect.Set(0, 0, _Width, _Height);
		if (_Image != 0)
		{
			Texture2D _Texture = m_Textures[_Image];
			float _TextureWidth = _Texture.width;
			float _TextureHeight = _Texture.height;
			
			// Pixel coordinates become 0 to 1 texture coordinates with a negative height, which
			// flips the source vertically; a 64×64 region at (0,0) of a 256×256 texture gives (0,
			// 0.25, 0.25, -0.25).
			m_SrcRect.Set(_SrcX / _TextureWidth, (_SrcY + _Height) / _TextureHeight, _Width / _TextureWidth, -_Height / _TextureHeight);
			
			GUI.DrawTextureWithTexCoords(m_DstRect, _Texture, m_SrcRect);
		}
		else
		{
			// The white pixel covers the whole destination rectangle, so the result is a solid
			// block in the given colour.
			m_SrcRect.Set(0, 0, 1, 1);
			
			GUI.DrawTextureWithTexCoords(m_DstRect, m_SolidTexture, m_SrcRect);
		}
	}
	
	public static void EnableFade(float _Fade)
	{
		m_FadeFactor = _Fade;
		m_FadeEnable = true;
	}
	
	public static float GetScaleFactor()
	{
		return m_ScaleFactor;
	}
	
	public static void SetScaleFactor(float _ScaleFactor)
	{
		m_ScaleFactor = _ScaleFactor;
	}
	
	private static float GetDefaultScaleFactor()
	{
		// Above 1200 pixels the factor is 4, from 480 to 1200 it is 2, and below 480 it is 1; a
		// 720-pixel screen gets 2.
		int _Height = Screen.height;
		if (_Height > 1200)
			return 4.0f;
		else if (_Height >= 480)
			return 2.0f;
		
		return 1.0f;
	}
	public static void DisableFade()
	{
		m_FadeEnable = false;
		m_FadeFactor = 1.0f;
	}
}
