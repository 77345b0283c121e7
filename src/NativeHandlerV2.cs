using System.Runtime.InteropServices;
using UnityEngine;


public class NativeHandlerV2 {

	[DllImport("__Internal")]
	private static extern void _ShowBannerAd();
	
	[DllImport("__Internal")]
	private static extern void _HideBannerAd();
	
	[DllImport("__Internal")]
	private static extern void _ShowInterstitial();

	[DllImport("__Internal")]
	private static extern void _ShowExitInterstitial();

	[DllImport("__Internal")]
	private static extern void _GoToUrl(string url);


	public static void ShowInterstitialAd() {
		#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass wrapper = new AndroidJavaClass("com.ixmelix.unity.NativeHandler");
		if (wrapper != null) {
			wrapper.CallStatic("showInterstitial");
		}
		#endif
	}

	public static void GoToUrl(string url) {
		#if !UNITY_EDITOR
		#if UNITY_IPHONE
		_GoToUrl(url);
		#endif
		#if UNITY_ANDROID
		AndroidJavaClass wrapper = new AndroidJavaClass("com.ixmelix.unity.NativeHandler");
		if (wrapper != null){
			wrapper.CallStatic("goToUrl", url);
		}
		#endif
		#endif
		
	}

	public static void ShowExitInterstitial() {
		#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass wrapper = new AndroidJavaClass("com.ixmelix.unity.NativeHandler");
		if (wrapper != null) {
			wrapper.CallStatic("showExitInterstitial");
		}
		#endif
	}

	public static void ShowBannerAd() {
	}

	public static void HideBannerAd() {
	}

}
