/*
 * Forwards game events to static methods of an Android Java class through Unity's Java bridge.
 * CheckExit only sees the frame in which Escape (the Android back key) is released, so it must be
 * called every frame.
 */
using UnityEngine;

public class AdHelper
{
	public static void ExitGame()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.fq.game.UnityManager"))
			jc.CallStatic("exit");
	}
	
	public static void CheckExit()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			ExitGame();
		}
	}
	
	public static void onAbortMission()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.fq.game.UnityManager"))
			jc.CallStatic("onAbortMission");
	}
	
	public static void onNotEnoughMoney()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.fq.game.UnityManager"))
			jc.CallStatic("onNotEnoughMoney");
	}
}
