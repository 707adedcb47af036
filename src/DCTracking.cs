/*
 * Forwards an effect point and its string dictionary, converted by DCEvent.dicToMap, to the static
 * Android tracking class; a null pointId returns without any call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCTracking {
	
	private static string JAVA_CLASS = "com.dataeye.tracking.DCTracking";
	
	private static AndroidJavaObject task = new AndroidJavaClass(JAVA_CLASS);

	public static void setEffectPoint(string pointId, Dictionary<string,string> dictionary) {
		if(pointId == null) {
			return;
		}
		using (AndroidJavaObject map = DCEvent.dicToMap(dictionary)) {
			task.CallStatic("setEffectPoint", new object[] { pointId, map });
		}
	}
}
