using UnityEngine;
using Screens;
using VELDATIX.Utils;

/// <summary>
/// Лого-экран на старте
/// </summary>
public class LogoScreenEx : LogoScreen
{
}
