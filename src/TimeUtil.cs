using UnityEngine;

public static class TimeUtil {

	/// <summary>
	/// Race time as minutes:seconds.hundredths, e.g. 83.456 gives "1:23.46".
	/// </summary>
	public static string formatTime(float seconds){
		int hundredths = (int)Mathf.Round(Mathf.Abs(seconds) * 100f);
		int minutes = hundredths / 6000;
		int secs = (hundredths / 100) % 60;

		return minutes + ":" + secs.ToString("00") + "." + (hundredths % 100).ToString("00");
	}
}
