// Stand-in of the Heyzap ads SDK: logs each call and answers through the display listeners on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options)
		{
			Debug.Log("Heyzap: start " + publisherId + (options == 1 ? " (manual fetching)" : " (automatic fetching)"));
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("Heyzap: mediation test suite");
		}
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener _listener;
		static bool _available;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		public static bool IsAvailable()
		{
			return _available;
		}

		public static void Fetch()
		{
			Debug.Log("Heyzap: interstitial fetch");
			// Always reports available on a later frame. The SDK does so only when an ad network
			// returns an ad.
			HZCallbacks.Post(() => { _available = true; report("available"); });
		}

		public static void Show()
		{
			Debug.Log("Heyzap: interstitial show");
			bool shown = _available;
			_available = false;
			HZCallbacks.Post(() => {
				if (!shown) {
					report("failed");
					return;
				}
				// Show and hide follow at once here. The SDK sends hide only when the player
				// closes the ad.
				report("show");
				report("hide");
			});
		}

		static void report(string state)
		{
			if (_listener != null)
				_listener(state, "");
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener _listener;
		static bool _available;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		public static bool IsAvailable()
		{
			return _available;
		}

		public static void Fetch()
		{
			Debug.Log("Heyzap: rewarded video fetch");
			HZCallbacks.Post(() => { _available = true; report("available"); });
		}

		public static void Show()
		{
			Debug.Log("Heyzap: rewarded video show");
			bool shown = _available;
			_available = false;
			HZCallbacks.Post(() => {
				if (!shown) {
					report("failed");
					return;
				}
				report("show");
				// Always reports the reward as complete. The SDK sends
				// incentivized_result_incomplete when the video is not finished.
				report("incentivized_result_complete");
				report("hide");
			});
		}

		static void report(string state)
		{
			if (_listener != null)
				_listener(state, "");
		}
	}

	public class HZBannerShowOptions
	{
		public string Position;
	}

	public static class HZBannerAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener _listener;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			Debug.Log("Heyzap: banner show at " + options.Position);
			HZCallbacks.Post(() => {
				if (_listener != null)
					_listener("loaded", "");
			});
		}

		public static void Destroy()
		{
			Debug.Log("Heyzap: banner destroy");
		}
	}

	// Answers posted during a frame are delivered in a later frame's Update, in order.
	static class HZCallbacks
	{
		static List<KeyValuePair<float, Action>> _pending = new List<KeyValuePair<float, Action>>();
		static HZRunner _runner;

		internal static void Post(Action callback)
		{
			if (_runner == null) {
				_pending.Clear();
				GameObject go = new GameObject("Heyzap");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<HZRunner>();
			}
			_pending.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup, callback));
		}

		internal static void Drain()
		{
			float now = Time.realtimeSinceStartup;
			List<KeyValuePair<float, Action>> due = _pending.FindAll(p => p.Key != now);
			_pending.RemoveAll(p => p.Key != now);
			foreach (KeyValuePair<float, Action> p in due)
				p.Value();
		}
	}

	class HZRunner : MonoBehaviour
	{
		void Update()
		{
			HZCallbacks.Drain();
		}
	}
}
