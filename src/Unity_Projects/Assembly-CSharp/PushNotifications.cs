/*
 * Sends launch tags on the first run and turns tag enums into strings. Start sends the stage,
 * sales model, device type and store tags once, then stores a flag in AppState so later launches
 * skip them. Setting a tag and the registration handlers only write to the Unity log, and
 * GetPushToken returns an empty string.
 */
using UnityEngine;
using System;

public class PushNotifications : MonoBehaviour
{	
    #region Stage Enum
    public enum Stage
    {
        LAUNCHED,
        UPSELLREACHED,
        MONETIZED
    }
    #endregion
    #region SalesModel Enum
	public enum SalesModel
    {
        FULL,
        FREEMIUM,
        F2P,
        LITE
    }
    #endregion
    #region DeviceType Enum
    public enum DeviceType
    {
        Phone,
        Tablet,
        PC
    }
    #endregion
    #region UnityMessages
	private void Start()
    {
        // The flag is written after the tags, so if a conversion throws, the flag stays unset and
        // the tags are sent again on the next launch.
        if (!(AppState.Has("First_launch_reported")))
        {
            SetTag(Stage.LAUNCHED);
            SetTag(App.isFreemium ? SalesModel.FREEMIUM : SalesModel.FULL);
            // Only Phone or Tablet is picked here; this path never reports PC.
            SetTag(App.isPhone ? DeviceType.Phone : DeviceType.Tablet);
            SetTag(App.STORE);
            AppState.Set("First_launch_reported", true);			
        }
    }
    #endregion
    #region
    public static void SetListenerName( string listenerName )
    {}

    public static void SetStringTag( string tagName, string tagValue)
    {
        // Logs the call as text, for example SetStringTag("Stage", "Launched");
        Debug.Log("SetStringTag(\"" + tagName + "\", \"" + tagValue + "\");");
    }
    public static void SetTag( Stage stage )
    {
        SetStringTag("Stage", StringFromStage(stage));
    }
    public static void SetTag( SalesModel salesModel )
    {
        SetStringTag("SalesModel", StringFromSalesModel(salesModel));
    }
    public static void SetTag( App.Store store )
    {
        SetStringTag("Store", StringFromStore(store));
    }
    public static void SetTag( DeviceType device )
    {
        SetStringTag("DeviceType", StringFromDeviceType(device));
    }
    public static string GetPushToken()
    {
        return String.Empty;
    }
    #endregion
    #region Event Handlers
    /// <summary>
    /// Each of these handlers just logs the string it receives.
    /// </summary>
    void onRegisteredForPushNotifications(string token)
    {
        Debug.Log(token);
    }
    void onFailedToRegisteredForPushNotifications(string error)
    {
        Debug.Log(error);
    }
    void onPushNotificationsReceived(string payload)
    {
        Debug.Log(payload);
    }
    #endregion
    #region Conversions
    /// <summary>
    /// Maps each stage to its tag text; any value outside the enum throws ArgumentException.
    /// </summary>
    public static string StringFromStage(Stage stage)
    {
        switch(stage)
        {
        case Stage.LAUNCHED:
            return "Launched";
        case Stage.UPSELLREACHED:
            return "UpsellReached";
        case Stage.MONETIZED:
            return "Monetized";
        default:
            throw new ArgumentException("Unknown stage: " + stage);
        }
    }
    /// <summary>
    /// Maps each sales model to its tag text; values outside the enum throw ArgumentException.
    /// </summary>
    public static string StringFromSalesModel(SalesModel model)
    {
        switch(model)
        {
        case SalesModel.FULL:
            return "Full";
        case SalesModel.FREEMIUM:
            return "Freemium";
        case SalesModel.F2P:
            return "F2P";
        case SalesModel.LITE:
            return "Lite";
        default:
            throw new ArgumentException("Unknown stage: " + model);
        }
    }
    /// <summary>
    /// Store and device tags use the enum member name as it stands, for example Tablet.
    /// </summary>
    public static string StringFromStore(App.Store store)
    {
        return store.ToString();
    }
    public static string StringFromDeviceType(DeviceType device)
    {
    	return device.ToString();
    }
    #endregion
}
