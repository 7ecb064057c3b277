// Does the Unity player's part: builds each scene that the scripts load, starts at "help" as on a
// first launch, and reads the lines that the README tells of.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

// The store: ready once the main bar has started; it never completes a purchase.
class store : MonoBehaviour {
	public GameObject iab;
	IEnumerator Start () {
		// Waiting one frame means every object built with this scene has had its Start before the
		// shop hears it is ready.
		yield return null;
		iab.SendMessage("iab_ready", 1);
	}
}

static class Program {
	static T make<T> (string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

	/// <summary>
	/// Used as Application.builder: "help", "loading" and "mainbar" each get the objects their
	/// scripts expect, and any other name leaves an empty scene.
	/// </summary>
	static void build (string level) {
		if (level == "help")
			make<help>("help").help_all = Enumerable.Range(1, 7).Select(i => new GameObject("help " + i)).ToArray();
		if (level == "loading")
			make<loading>("loading");
		if (level != "mainbar")
			return;
		var bar = make<mainbar>("UI Root");
		bar.money_uilabel = make<UILabel>("money");
		// Coins per pack by index, so pack 3 adds 16000.
		bar.iab_coin = new[] { 1000, 3000, 7000, 16000, 45000, 100000, 2499, 9999, 19999 };
		var iab = make<iab_con>("iab");
		iab.mainbar = bar;
		iab.iab_id = Enumerable.Range(0, 9).Select(i => "coin_pack_" + i).ToArray();
		iab.iab_button = new GameObject("shop");
		// Buttons buy 0 to buy 8; "click buy 4" sends ui_do_iap with 4 to the shop.
		var buy = Enumerable.Range(0, 9).Select(i => make<ui_message>("buy " + i)).ToArray();
		for (int i = 0; i < 9; i++) {
			buy[i].target = iab.gameObject;
			buy[i].message_name = "ui_do_iap";
			buy[i].values = i;
		}
		iab.button_one_2499 = buy[6].gameObject;
		iab.button_one_9999 = buy[7].gameObject;
		iab.button_one_19999 = buy[8].gameObject;
		var free = make<free_coin_con>("free coin");
		free.mainbar = bar;
		free.free_coin_button = new GameObject("free coin button");
		free.next_time_uilabel = make<UILabel>("next time");
		make<store>("store").iab = iab.gameObject;
	}

	static void Main () {
		Device.upload_url = Environment.GetEnvironmentVariable("UPLOAD_URL");
		Application.builder = build;
		Application.LoadLevel("help");
		// One command per line until input ends: "wait N", "back" or "click NAME".
		for (string line; (line = Console.ReadLine()) != null;) {
			// Splitting at the first space only keeps names with spaces whole, as in "click buy
			// 4".
			var word = line.Trim().Split(' ', 2);
			// Find sees only active objects, so a hidden button is reported as not there.
			var target = word.Length == 2 && word[0] == "click" ? GameObject.Find(word[1]) : null;
			// "wait 1.5" runs 30 frames of 0.05 s each.
			if (word.Length == 2 && word[0] == "wait" && float.TryParse(word[1], out float seconds))
				PlayerLoop.Run(seconds);
			else if (word[0] == "back") {
				// Released keys last one frame: Frame clears them after Update has polled.
				Input.released.Add(KeyCode.Escape);
				PlayerLoop.Frame();
			} else if (target != null)
				target.SendMessage("OnClick");
			else
				Console.WriteLine("skipped, not known or not there: " + line);
		}
	}
}
