using UnityEngine;
public class IdleTimer : MonoBehaviour {

    static double GetAndroidElapsedRealtime()
    {
        using AndroidJavaObject jo = new AndroidJavaObject("android.os.SystemClock");
        long time = jo.CallStatic<long> ("elapsedRealtime") / 1000;
        return System.Convert.ToDouble (time);
    }

    static double GetAppleElapsedRealtime()
    {
        
            return -1;
    }

    public static double GetIdleTime() {

        double lastUptime = System.Convert.ToDouble(SaveManager.GetString("LastSavedUptime", null));
        double nowUptime = GetElapsedTime();
        
        double d;

        if(SaveManager.HasKey("LastSavedUptime") && lastUptime < nowUptime) {
            d = nowUptime - lastUptime;
        }
        else {

            System.DateTime exitTime = System.DateTime.Now;
            if(SaveManager.HasKey("ExitTimeYear")) 
                exitTime = new System.DateTime(SaveManager.GetInt("ExitTimeYear", 0),
            SaveManager.GetInt("ExitTimeMonth", 0),
            SaveManager.GetInt("ExitTimeDay", 0),
            SaveManager.GetInt("ExitTimeHour", 0),
            SaveManager.GetInt("ExitTimeMinute", 0),
            SaveManager.GetInt("ExitTimeSecond", 0));

            System.DateTime now = System.DateTime.Now;

            d = (now - exitTime).TotalSeconds;
        }

        return d;
    }

    public static bool IsHacked() {
        double lastUptime = System.Convert.ToDouble(SaveManager.GetString("LastSavedUptime", null));
        double nowUptime = GetElapsedTime();

        if(!SaveManager.HasKey("LastSavedUptime") || nowUptime < 0 || nowUptime < lastUptime) {
            return false;
        }

        System.DateTime exitTime = System.DateTime.Now;
        if(SaveManager.HasKey("ExitTimeYear"))
            exitTime = new System.DateTime(SaveManager.GetInt("ExitTimeYear", 0),
        SaveManager.GetInt("ExitTimeMonth", 0),
        SaveManager.GetInt("ExitTimeDay", 0),
        SaveManager.GetInt("ExitTimeHour", 0),
        SaveManager.GetInt("ExitTimeMinute", 0),
        SaveManager.GetInt("ExitTimeSecond", 0));

        double d = nowUptime - lastUptime;
        if (d * 1.2 < System.DateTime.Now.Subtract(exitTime).TotalSeconds) {
            return true;
        }
        else
            return false;
    }

    public static double GetElapsedTime() {
#if UNITY_IOS
        return GetAppleElapsedRealtime();
#else
        return GetAndroidElapsedRealtime();
#endif
    }

}
