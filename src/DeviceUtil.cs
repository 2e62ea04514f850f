using UnityEngine;

public static class DeviceUtil {
    
    public static float DeviceDiagonalSizeInInches () {
        // Screen.dpi is 0 on some devices; the size is then unknown and counts as 0 (not a tablet).
        if (Screen.dpi == 0)
            return 0;
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        return Mathf.Sqrt (Mathf.Pow (screenWidth, 2) + Mathf.Pow (screenHeight, 2));
	}

	public static bool isTablet(){
		// Screens with a diagonal over 7 inches count as tablets; a 1080×1920 screen at 400 dpi is
		// about 5.5 inches.
		return DeviceDiagonalSizeInInches() > 7.0f;
	}
}
