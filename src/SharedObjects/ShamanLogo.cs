/*
 * Holds one process-wide static flag, waitForNotification, with no other state or logic.
 */
using UnityEngine;

public static class ShamanLogo {
    public static bool waitForNotification { get; set; }
}
