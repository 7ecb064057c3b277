/*
 * Sends the device id and model as a GET query to upload_url and, when the request ends without
 * error, sets device_uploaded in PlayerPrefs, which CheckUploadState reads.
 */
using UnityEngine;

public class Device
{
	// Receives the device details; empty: nothing is sent.
	public static string upload_url = "";
	
	public static bool CheckUploadState()
	{
		return PlayerPrefs.GetInt("device_uploaded") == 1;
	}
	
	public static WWW UploadData()
	{
		if (string.IsNullOrEmpty(upload_url))
			return null;
		return new WWW(upload_url + "?id=" + System.Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier) + "&model=" + System.Uri.EscapeDataString(SystemInfo.deviceModel));
	}
	
	public static void CheckUploadResult(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
			PlayerPrefs.SetInt("device_uploaded", 1);
	}
}
