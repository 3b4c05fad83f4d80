// Stand-in for the Tapjoy Unity plug-in (TapjoyPlugin / TapjoyEvent): no Tapjoy service here, so every
// call answers at once through the event its caller waits on: connect, spend, award, offers and ads fail,
// the balance is 0, events report SendEventFailed.
using System;
using System.Collections.Generic;

#pragma warning disable 67	// the success / view events are never raised

public static class TapjoyPlugin {
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action awardTapPointsSucceeded;
	public static event Action awardTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action getFullScreenAdSucceeded;
	public static event Action getFullScreenAdFailed;
	public static event Action getDisplayAdSucceeded;
	public static event Action getDisplayAdFailed;
	public static event Action videoAdStarted;
	public static event Action videoAdFailed;
	public static event Action videoAdCompleted;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;
	public static event Action showOffersFailed;

	/// <summary>
	/// Raises connectCallFailed before returning, so handlers must be subscribed first; the real
	/// plugin answers later from native code.
	/// </summary>
	public static void RequestTapjoyConnect(string appID, string secretKey, Dictionary<string, object> flags) {
		connectCallFailed?.Invoke();
	}

	/// <summary>
	/// Reports success with a balance of 0 at once.
	/// </summary>
	public static void GetTapPoints() {
		getTapPointsSucceeded?.Invoke(0);
	}

	public static int QueryTapPoints() {
		return 0;
	}

	public static void SpendTapPoints(int points) {
		spendTapPointsFailed?.Invoke();
	}

	public static void AwardTapPoints(int points) {
		awardTapPointsFailed?.Invoke();
	}

	public static void ShowOffersWithCurrencyID(string currencyID, bool selector) {
		showOffersFailed?.Invoke();
	}

	public static void ShowDisplayAd() {
		getDisplayAdFailed?.Invoke();
	}
}

public interface ITapjoyEvent {
	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
	void ContentDidAppear(TapjoyEvent tapjoyEvent);
	void ContentDidDisappear(TapjoyEvent tapjoyEvent);
	void ContentIsReady(TapjoyEvent tapjoyEvent, int status);
	void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest request);
}

public class TapjoyEvent {
	private ITapjoyEvent handler;

	public TapjoyEvent(string eventName, string eventValue, ITapjoyEvent handler) {
		this.handler = handler;
	}

	public void EnableAutoPresent(bool autoPresent) {
	}

	/// <summary>
	/// Fails at once; the event name and value given to the constructor are ignored.
	/// </summary>
	public void Send() {
		handler.SendEventFailed(this, "not supported");
	}
}

public class TapjoyEventRequest {
	public void EventRequestCompleted() {
	}
}
