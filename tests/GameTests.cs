/*
 * Drives the game scripts with xUnit through PlayerLoop: each test starts from a reset world,
 * builds its objects by hand, runs frames or seconds of game time, and checks recorded host calls,
 * PlayerPrefs, object state or positions. Bar builds the main bar, while Shop and Coins also run
 * one frame so the controller's Start has run. Server and Upload put a local HttpListener at
 * upload_url and answer one upload with a chosen status before a frame lets the waiting coroutine
 * go on. Parallel runs are off because all tests share the static scene, clock, prefs and call
 * lists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Prefix of each call text the host receives, as in host + "exit()".
	/// </summary>
	const string host = "com.fq.game.UnityManager.";

	/// <summary>
	/// Each test starts at frame 0 with an empty scene, no prefs and no recorded calls.
	/// </summary>
	public GameTests () { PlayerLoop.Reset(); }

	static void Near (Vector3 want, Vector3 got) {
		// Equal when every coordinate differs by under 0.001.
		Assert.Equal(new[] { want.x, want.y, want.z }, new[] { got.x, got.y, got.z }, (a, b) => System.Math.Abs(a - b) < 1e-3);
	}

	// The "UI Root" with the main bar, as a scene sets it.
	static mainbar Bar () {
		var bar = new GameObject("UI Root").AddComponent<mainbar>();
		bar.money_uilabel = new GameObject("money").AddComponent<UILabel>();
		// Pack i is worth 10 * (i + 1) coins: pack 2 adds 30, pack 3 adds 40.
		bar.iab_coin = new[] { 10, 20, 30, 40, 50, 60, 70, 80, 90 };
		return bar;
	}

	static iab_con Shop () {
		var iab = new GameObject("iab").AddComponent<iab_con>();
		iab.mainbar = Bar();
		iab.iab_id = Enumerable.Range(0, 9).Select(i => "p" + i).ToArray();
		iab.iab_button = new GameObject();
		iab.button_one_2499 = new GameObject();
		iab.button_one_9999 = new GameObject();
		iab.button_one_19999 = new GameObject();
		// After this frame the shop button is hidden and the one-time buttons show true, true,
		// false.
		PlayerLoop.Frame();
		return iab;
	}

	static void Buttons (iab_con iab, params bool[] shown) {
		// Shown state of the 2499, 9999 and 19999 packs, in that order.
		Assert.Equal(shown, new[] { iab.button_one_2499, iab.button_one_9999, iab.button_one_19999 }.Select(b => b.activeSelf));
	}

	[Fact]
	public void back_button_polled_by_mainbar_exits () {
		Bar();
		PlayerLoop.Frame();
		Assert.Empty(AndroidJavaClass.calls);
		Input.released.Add(KeyCode.Escape);
		// Update polls Escape in this frame, before Frame clears it.
		PlayerLoop.Frame();
		Assert.Equal(new[] { host + "exit()" }, AndroidJavaClass.calls);
	}

	[Fact]
	public void notices_reach_the_host () {
		AdHelper.onAbortMission();
		AdHelper.onNotEnoughMoney();
		Assert.Equal(new[] { host + "onAbortMission()", host + "onNotEnoughMoney()" }, AndroidJavaClass.calls);
	}

	[Fact]
	public void explosion_manager_hides_its_prefabs_and_plays_effects_at_a_position () {
		var m = new GameObject("effects").AddComponent<explosion_manager>();
		foreach (var name in new[] { "hit_sheild", "hit_small", "explosion_small", "explosion_big", "explosion_mid", "smoke_big", "spark", "smoke_trail", "smoke_trail_small" }) {
			var g = new GameObject(name) { tag = name };
			g.transform.parent = m.transform;
			g.AddComponent<ParticleEmitter>();
			typeof(explosion_manager).GetField(name).SetValue(m, g);
		}
		m.hitsound = new AudioClip();
		m.hitSound_b = new AudioClip();
		PlayerLoop.Frame();
		// After Start only the first three effects stay active.
		Assert.Equal(new[] { "hit_sheild", "hit_small", "explosion_small" }, m.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name));

		var pos = new Vector3(1, 2, 3);
		m.do_hit_sheild(pos);
		m.do_hit_small(pos);
		m.do_explosion_small(pos);
		// Each of these emits one particle at the position.
		foreach (var g in new[] { m.hit_sheild, m.hit_small, m.explosion_small }) Near(pos, g.GetComponent<ParticleEmitter>().emitted.Single());
		// Three effects give two sounds, each at volume 1 while "sound" is unset.
		Assert.Equal(new[] { (m.hitSound_b, 1f), (m.hitsound, 1f) }, AudioSource.played.Select(p => (p.clip, p.volume)));

		m.do_explosion_big(pos);
		m.do_explosion_mid(pos);
		m.do_smoke_big(pos);
		m.do_spark(pos);
		m.do_smoke_trail(2, pos);
		m.do_smoke_trail_small(3, pos);
		// The other effects leave tagged copies at the position; trails take a count, so 2 and 3
		// copies.
		var copies = new[] { m.explosion_big, m.explosion_mid, m.smoke_big, m.spark, m.smoke_trail, m.smoke_trail_small }.Select(p => GameObject.FindGameObjectsWithTag(p.tag));
		Assert.Equal(new[] { 1, 1, 1, 1, 2, 3 }, copies.Select(c => c.Length));
		foreach (var g in copies.SelectMany(c => c)) Near(pos, g.transform.position);

		PlayerPrefs.SetInt("sound", 1);
		m.do_hit_small(pos);
		// With "sound" at 1 the sound plays at volume 0.
		Assert.Equal(0f, AudioSource.played.Last().volume);
	}

	[Fact]
	public void smoke_trail_is_randomised_pushed_and_destroyed () {
		var g = new GameObject("smoke");
		var body = g.AddComponent<Rigidbody>();
		var s = g.AddComponent<smork_trail>();
		s.force = 10;
		var trail = s.trailRenderer = g.AddComponent<TrailRenderer>();
		PlayerLoop.Frame();
		// Start sets drag in (0, 1] and end width in [0.5, 1.5], turns on gravity and the trail
		// and pushes upward.
		Assert.True(body.drag > 0 && body.drag <= 1);
		Assert.InRange(trail.endWidth, 0.5f, 1.5f);
		Assert.True(body.useGravity && trail.enabled && body.force.y > 0);
		// So the object is destroyed about end width plus two seconds after Start.
		PlayerLoop.Run(trail.endWidth + 1.9f);
		Assert.NotNull(GameObject.Find("smoke"));
		PlayerLoop.Run(0.2f);
		Assert.Null(GameObject.Find("smoke"));
	}

	[Fact]
	public void shield_circles_its_owner_and_bobs () {
		var s = new GameObject("ship").AddComponent<sheild_con>();
		s.sheild_obj = new GameObject("shield");
		s.sheild_obj.transform.position = new Vector3(1, 0, 0);
		// One second is 20 frames; the expected point is (1, 0, 0) turned 20 degrees about up,
		// with y at cos(time) * 0.5 + 0.5.
		PlayerLoop.Run(1);
		double a = 20 * System.Math.PI / 180;
		Near(new Vector3((float)System.Math.Cos(a), (float)System.Math.Cos(Time.time) * 0.5f + 0.5f, -(float)System.Math.Sin(a)), s.sheild_obj.transform.position);
	}

	[Fact]
	public void radar_marks_near_ships_the_boss_and_aircraft () {
		// The camera sits at the origin looking along +z.
		var cam = new GameObject();
		cam.AddComponent<Camera>();
		var m = cam.AddComponent<mark_con>();
		m.boss_mark = new GameObject();
		m.enemy_mark = new GameObject();
		m.enemy_air_mark = new GameObject();
		m.player_air_mark = new GameObject();
		GameObject thing (string tag, int layer, float x, float z) {
			var g = new GameObject { tag = tag, layer = layer };
			g.transform.position = new Vector3(x, 0.2f, z);
			return g;
		}
		var near = thing("Player", 9, 0.3f, 1);
		thing("Player", 9, 0, 2);
		var boss = thing("Player", 9, -0.2f, 0.5f);
		boss.transform.localScale = new Vector3(2, 1, 1);
		var mine = thing("air", 8, 0.1f, 0.8f);
		var theirs = thing("air", 0, -0.1f, 0.9f);
		PlayerLoop.Run(1.2f);
		// Expected marks lie on the line to the thing at z = 0.35: near at (0.3, 0.2, 1) gives
		// (0.105, 0.07, 0.35).
		Vector3 mark (GameObject g) => g.transform.position * (0.35f / g.transform.position.z);
		Near(mark(near), m.enemy_mark_all[0].transform.position);
		Near(Vector3.zero, m.enemy_mark_all[1].transform.position);
		Near(mark(boss), m.boss_mark.transform.position);
		Near(mark(mine), m.player_air_mark_all[0].transform.position);
		Near(mark(theirs), m.enemy_air_mark_all[0].transform.position);
		foreach (var parked in new[] { m.enemy_mark_all[3], m.player_air_mark_all[1], m.enemy_air_mark_all[1] })
			Near(Vector3.zero, parked.transform.localPosition);
	}

	[Fact]
	public void button_click_sends_its_message_to_the_target () {
		var iab = Shop();
		// The shop only asks the host to buy once the store is ready.
		iab.gameObject.SendMessage("iab_ready", 1);
		var button = new GameObject("buy").AddComponent<ui_message>();
		button.target = iab.gameObject;
		button.message_name = "ui_do_iap";
		button.values = 4;
		button.gameObject.SendMessage("OnClick");
		Assert.Equal(new[] { host + "iab_buy(p4)" }, AndroidJavaClass.calls);
	}

	[Fact]
	public void tutorial_shows_each_panel_then_loads_mainbar_through_loading () {
		var levels = new List<string>();
		// Records each scene load; loading gets its script, whose Start then loads mainbar.
		Application.builder = name => {
			levels.Add(name);
			if (name == "loading") new GameObject().AddComponent<loading>();
		};
		ingame.player_ship_id = 3;
		var h = new GameObject("help").AddComponent<help>();
		h.help_all = Enumerable.Range(0, 7).Select(i => new GameObject()).ToArray();
		PlayerLoop.Run(1);
		int panel = 0;
		// Seconds each of the seven panels stays up; only that panel is active meanwhile and no
		// scene loads before the last ends.
		foreach (int seconds in new[] { 4, 5, 4, 12, 6, 6, 6 }) {
			Assert.Equal(new[] { panel++ }, Enumerable.Range(0, 7).Where(i => h.help_all[i].activeSelf));
			Assert.Empty(levels);
			PlayerLoop.Run(seconds);
		}
		Assert.Equal(new[] { "loading", "mainbar" }, levels);
		// Finishing zeroes the ship id and stores help as 1.
		Assert.Equal(0, ingame.player_ship_id);
		Assert.Equal(1, PlayerPrefs.GetInt("help"));
	}

	[Fact]
	public void purchase_is_credited_through_mainbar () {
		var iab = Shop();
		Assert.False(iab.iab_button.activeSelf);
		Buttons(iab, true, true, false);
		iab.gameObject.SendMessage("iab_ready", 1);
		Assert.True(iab.iab_button.activeSelf);
		// Buying p2 adds iab_coin[2], 30 coins, and sets didiap to 1.
		iab.iab_com("p2");
		Assert.Equal(30, PlayerPrefs.GetInt("money"));
		Assert.Equal(1, PlayerPrefs.GetInt("didiap"));
		iab.iab_paid_list_com(new ArrayList { "p6" });
		Assert.Equal(new object[] { "p6" }, iab.paid_iab.ToArray());
	}

	[Fact]
	public void purchase_needs_a_ready_store_and_one_time_packs_show_in_turn () {
		var iab = Shop();
		iab.ui_do_iap(1);
		Assert.Empty(AndroidJavaClass.calls);
		iab.iab_ready(1);
		// iab_ready(0) hides the shop button again.
		iab.iab_ready(0);
		Assert.False(iab.iab_button.activeSelf);
		// Each bought one-time pack hides and the next shows: p6, then p7, then p8.
		iab.iab_com("p6");
		Buttons(iab, false, true, false);
		iab.iab_com("p7");
		Buttons(iab, false, false, true);
		iab.iab_com("p8");
		Buttons(iab, false, false, false);
	}

	[Fact]
	public void mainbar_adds_pack_coins_and_shows_money () {
		var bar = Bar();
		PlayerPrefs.SetInt("money", 5);
		bar.finish_iab(3);
		Assert.Equal(45, PlayerPrefs.GetInt("money"));
		Assert.Equal("45", bar.money_uilabel.text);
	}

	static HttpListener Server () {
		// Port 0 gets a free port from the OS, which is then let go for HttpListener.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Device.upload_url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		var server = new HttpListener();
		server.Prefixes.Add(Device.upload_url);
		server.Start();
		return server;
	}

	static HttpListenerContext Upload (HttpListener server, int status) {
		var request = server.GetContextAsync();
		// Waits up to 5 s for the upload, answers with the status, and runs a frame that lets the
		// coroutine waiting on its WWW go on.
		Assert.True(request.Wait(5000));
		request.Result.Response.StatusCode = status;
		request.Result.Response.Close();
		PlayerLoop.Frame();
		return request.Result;
	}

	static free_coin_con Coins () {
		var c = new GameObject("free coin").AddComponent<free_coin_con>();
		c.free_coin_button = new GameObject();
		c.next_time_uilabel = new GameObject().AddComponent<UILabel>();
		PlayerLoop.Frame();
		return c;
	}

	[Fact]
	public void free_coins_upload_device_details_once_and_credit_a_reward () {
		using var server = Server();
		var bar = Bar();
		var c = Coins();
		// Right after Start both the reward button and the timer label are hidden.
		Assert.False(c.free_coin_button.activeSelf || c.next_time_uilabel.gameObject.activeSelf);
		Assert.Equal(SystemInfo.deviceModel, Upload(server, 200).Request.QueryString["model"]);
		Assert.True(Device.CheckUploadState());
		// A second controller must not upload again once the flag is set: no request comes within
		// 0.5 s.
		var again = server.GetContextAsync();
		Coins();
		Assert.False(again.Wait(500));
		// The reward string's 25 coins show on the label, starting from no money.
		c.onRewardVideoAdSuccess("25");
		Assert.Equal("25", bar.money_uilabel.text);
	}

	[Fact]
	public void failed_upload_is_not_marked_sent_and_no_reward_leaves_money () {
		using var server = Server();
		Bar();
		Coins();
		Upload(server, 500);
		Assert.False(Device.CheckUploadState());
		PlayerPrefs.SetInt("money", 7);
		// A reward of "0" leaves money at 7.
		Coins().onRewardVideoAdSuccess("0");
		Assert.Equal(7, PlayerPrefs.GetInt("money"));
	}
}
