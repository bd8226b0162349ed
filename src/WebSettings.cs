/*
 * Keeps a set of static string and int settings that start from built-in defaults and are
 * overridden by PlayerPrefs values at Start. They are then refreshed from a web request once 86400
 * seconds have passed since the last stored successful fetch. A decoded JSON object overwrites
 * every setting and persists it with the fetch time, so the next Start loads the new values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using OldPrime31;

using UnityEngine;

public class WebSettings : MonoBehaviour
{
	/// <summary>
	/// Static, so all instances share it: a second Start while a request is pending starts no other
	/// request.
	/// </summary>
	private static bool _isUpdating = false;

	//Settings
	public static string admobPubId = "YOUR_ADMOB_PUBLISHER_ID";
	public static string admobInterAd = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
	public static string admobBannerAd = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
	public static string chartboostAppid = "YOUR_CHARTBOOST_APP_ID";
	public static string chartboostSecret = "YOUR_CHARTBOOST_APP_SIGNATURE";
	public static string flurryKey = string.Empty;
	public static string interstitialPrimary = "admob";
	public static string interstitialSecondary = "chartboost";
	public static int interstitialDailyLimit = 10;

	//Vars
	private static int _maxInterval = 86400; //24 hours

	//Web Settings Url
	private static string WebSettingsUrl = "http://settings.example/ballon/settings.php";
	
	void Start()
	{

		_loadPrefValues();

		this.gameObject.name = "WebSettings" ;
		// Keeps the object across scene loads so the coroutine running on it can finish.
		DontDestroyOnLoad (this) ;

		//Try to get new settings from web
		_updateVars();
	}

	/// <summary>
	/// Each read falls back to the field's current value, so unset keys keep the defaults.
	/// </summary>
	private static void _loadPrefValues()
	{
		admobPubId = PlayerPrefs.GetString("admobPubId", admobPubId);
		admobInterAd = PlayerPrefs.GetString("admobInterAd", admobInterAd);
		admobBannerAd = PlayerPrefs.GetString("admobBannerAd", admobBannerAd);
		chartboostAppid = PlayerPrefs.GetString("chartboostAppid", chartboostAppid);
		chartboostSecret = PlayerPrefs.GetString("chartboostSecret", chartboostSecret);
		flurryKey = PlayerPrefs.GetString("flurryKey", flurryKey);
		interstitialPrimary = PlayerPrefs.GetString("interstitialPrimary", interstitialPrimary);
		interstitialSecondary = PlayerPrefs.GetString("interstitialSecondary", interstitialSecondary);
		interstitialDailyLimit = PlayerPrefs.GetInt("interstitialDailyLimit", interstitialDailyLimit);
	}
	
	private void _updateVars()
	{
		// Whole seconds since the Unix epoch from local time; with a stored update at 1000, a new
		// fetch starts only once this exceeds 87400, and a missing key reads as 0.
		TimeSpan span = (DateTime.Now - new DateTime(1970, 1, 1));
		int unixTimestamp = (int)span.TotalSeconds;
		int  lastSettingsUpdate = PlayerPrefs.GetInt("lastSettingsUpdate", 0);

		if(_isUpdating == false && (lastSettingsUpdate + _maxInterval) < unixTimestamp)
		{
			_isUpdating = true;

			WWW www = new WWW(WebSettingsUrl);
			StartCoroutine(WaitForSettingsRequest(www));
		}
	}

	private IEnumerator WaitForSettingsRequest(WWW www)
	{
		yield return www;
		
		if (www.error == null)
		{
			try
			{
				DateTime now = DateTime.Now;
				TimeSpan span = (now - new DateTime(1970, 1, 1));
				int unixTimestamp = (int)span.TotalSeconds;

				var Result = Json.jsonDecode(www.text);
				// Any other result leaves the settings and stored time unchanged, so the next
				// Start retries.
				if(Result is Hashtable)
				{
					 admobPubId = (string)((Hashtable)Result)["admobPubId"];
					 admobInterAd = (string)((Hashtable)Result)["admobInterAd"];
					 admobBannerAd = (string)((Hashtable)Result)["admobBannerAd"];
					 chartboostAppid = (string)((Hashtable)Result)["chartboostAppid"];
					 chartboostSecret = (string)((Hashtable)Result)["chartboostSecret"];
					 flurryKey = (string)((Hashtable)Result)["flurryKey"];
					 interstitialPrimary = (string)((Hashtable)Result)["interstitialPrimary"];
					 interstitialSecondary = (string)((Hashtable)Result)["interstitialSecondary"];
					 // The decoded number is unboxed as double before truncating to int.
					 interstitialDailyLimit = ( int )(double) ((Hashtable)Result)["interstitialDailyLimit"];


					PlayerPrefs.SetInt("lastSettingsUpdate", unixTimestamp);
					PlayerPrefs.SetString("admobPubId", admobPubId);
					PlayerPrefs.SetString("admobInterAd", admobInterAd);
					PlayerPrefs.SetString("admobBannerAd", admobBannerAd);
					PlayerPrefs.SetString("chartboostAppid", chartboostAppid);
					PlayerPrefs.SetString("chartboostSecret", chartboostSecret);
					PlayerPrefs.SetString("flurryKey", flurryKey);
					PlayerPrefs.SetString("interstitialPrimary", interstitialPrimary);
					PlayerPrefs.SetString("interstitialSecondary", interstitialSecondary);
					PlayerPrefs.SetInt("interstitialDailyLimit", interstitialDailyLimit);

				}

			}
			catch(Exception e)
			{
				// Fields assigned before the exception keep their new values for this session, but
				// none are written to PlayerPrefs.
				Debug.Log("WebSettingsWWWError: " + e.ToString());
				_isUpdating = false;
			}
		}
		else
		{
			Debug.Log("WebSettingsWWWError: " + www.error);
		}
		_isUpdating = false;

	}
}
