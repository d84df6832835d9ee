// Stand-in for the ads service: a plain stand-in, not the real one. There is never an ad to show,
// so OnWin / OnLose tell the listeners the ad closed at once; a rewarded ad is reported only when
// a test calls RewardedAd.
using System.Collections.Generic;

public interface IBXListener {
	void onAdLoadClosed ();
	void onAdWinClosed ();
	void onAdLoseClosed ();
	void onAdExitClosed ();
	void RewardedAdSuccess (int idReward);
}

public class BxAds {

	private static BxAds _instance;

	private List<IBXListener> _listeners = new List<IBXListener> ();

	public static BxAds GetInstance () {
		if ( _instance == null )
			_instance = new BxAds ();
		return _instance;
	}

	public void AddListener (IBXListener listener) {
		_listeners.Add (listener);
	}

	public void RemoveListener (IBXListener listener) {
		_listeners.Remove (listener);
	}

	public void EnterGame () {
	}

	public void ExitGame () {
	}

	public void OnWin () {
		foreach ( IBXListener listener in _listeners.ToArray () )
			listener.onAdWinClosed ();
	}

	public void OnLose () {
		foreach ( IBXListener listener in _listeners.ToArray () )
			listener.onAdLoseClosed ();
	}

	public void RewardedAd (int idReward) {
		foreach ( IBXListener listener in _listeners.ToArray () )
			listener.RewardedAdSuccess (idReward);
	}
}
