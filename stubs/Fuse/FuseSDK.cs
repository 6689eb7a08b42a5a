// Stand-in for the Fuse ad SDK's FuseSDK, written from its callers in src/ (not that SDK's code).
// Plain: a session starts a frame after StartSession (or after the object is enabled with StartAutomatically):
// it raises SessionStartReceived, then GameConfigurationReceived with the configuration it holds (none unless a
// test puts some in), or SessionLoginError when the app ID is empty. A preloaded zone is available half a second
// later (an empty zone ID names no zone and never gets an ad); showing an ad logs it and uses it up. Runs as the
// Android build, so the Android app ID counts.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FuseSDK : MonoBehaviour
{
	public bool StartAutomatically;
	public string AndroidAppID = string.Empty;
	public string iOSAppID = string.Empty;

	public static event Action SessionStartReceived;
	public static event Action<FuseMisc.FuseError> SessionLoginError;
	public static event Action GameConfigurationReceived;

	// The remote game configuration; only tests put values in.
	internal static Dictionary<string, string> GameConfiguration = new Dictionary<string, string>();

	static FuseSDK instance;
	static readonly HashSet<string> readyZones = new HashSet<string>();
	static readonly HashSet<string> loadingZones = new HashSet<string>();

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		if (StartAutomatically)
			StartSession();
	}

	public static void StartSession()
	{
		if (instance == null)
		{
			Debug.LogError("FuseSDK: no FuseSDK object to start a session on.");
			return;
		}
		instance.StartCoroutine(instance.RunSession());
	}

	IEnumerator RunSession()
	{
		yield return null;
		if (string.IsNullOrEmpty(AndroidAppID))
		{
			if (SessionLoginError != null)
				SessionLoginError(FuseMisc.FuseError.InvalidAppID);
			yield break;
		}
		if (SessionStartReceived != null)
			SessionStartReceived();
		if (GameConfigurationReceived != null)
			GameConfigurationReceived();
	}

	public static Dictionary<string, string> GetGameConfiguration()
	{
		return new Dictionary<string, string>(GameConfiguration);
	}

	public static bool IsAdAvailableForZoneID(string zoneId)
	{
		return readyZones.Contains(zoneId);
	}

	public static void PreloadAdForZoneID(string zoneId)
	{
		if (instance == null || string.IsNullOrEmpty(zoneId) || readyZones.Contains(zoneId) || !loadingZones.Add(zoneId))
			return;
		instance.StartCoroutine(Load(zoneId));
	}

	static IEnumerator Load(string zoneId)
	{
		yield return new WaitForSeconds(0.5f);
		loadingZones.Remove(zoneId);
		readyZones.Add(zoneId);
	}

	public static void ShowAdForZoneID(string zoneId, Dictionary<string, string> options)
	{
		if (!readyZones.Remove(zoneId))
		{
			Debug.Log("FuseSDK: no ad loaded for zone \"" + zoneId + "\".");
			return;
		}
		Debug.Log("FuseSDK: ad shown for zone \"" + zoneId + "\".");
	}

	// Static state outlives the objects, as in a real app; tests clear it between worlds.
	internal static void Reset()
	{
		SessionStartReceived = null;
		SessionLoginError = null;
		GameConfigurationReceived = null;
		GameConfiguration = new Dictionary<string, string>();
		instance = null;
		readyZones.Clear();
		loadingZones.Clear();
	}
}
