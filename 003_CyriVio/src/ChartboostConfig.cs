/*
 * Lazily created singleton that forwards a Chartboost app id and signature to an Android Java
 * bridge object. Its constructor fetches that bridge through the Java class's static getInstance,
 * so the setters work only when reached through Instance.
 */
using UnityEngine;

public class ChartboostConfig {

	private static ChartboostConfig mInstance;
	private static AndroidJavaObject _androidBridge;

	public ChartboostConfig(){
		using (AndroidJavaClass bridgeClass = new AndroidJavaClass(AndroidBridge)) {
			_androidBridge = bridgeClass.CallStatic<AndroidJavaObject>("getInstance");
		}
	}

	private static readonly string AndroidBridge = "com.supersonic.unity.androidbridge.AndroidBridge";

	public static ChartboostConfig Instance {
		get {
			if(mInstance == null) mInstance = new ChartboostConfig();
			return mInstance;
		}
	}

	public void setAppId(string appId){
		_androidBridge.Call("setChartboostAppId", appId);
	}

	public void setAppSignature(string appSignature){
		_androidBridge.Call("setChartboostAppSignature", appSignature);
	}
}
