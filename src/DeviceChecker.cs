/*
 * Reads the device model from Android's android.os.Build.MODEL static field through Unity's Java
 * bridge on every access.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeviceChecker
{
    public static string DeviceName
    {
        get
        {
            string ret = "UnknownDevice";

            AndroidJavaClass buildCls = new AndroidJavaClass("android.os.Build");
            ret = buildCls.GetStatic<string>("MODEL");

            return ret;
        }
    }
}
