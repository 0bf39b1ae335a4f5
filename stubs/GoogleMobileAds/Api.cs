// Stand-in for the ad SDK (GoogleMobileAds.Api), not the real service: an interstitial loads at once and Show only raises its events.
using System;

namespace GoogleMobileAds.Api {
	public static class MobileAds {
		public static void Initialize(string appId){}
	}

	public class AdRequest {
		AdRequest(){}

		public class Builder {
			public AdRequest Build(){
				return new AdRequest();
			}
		}
	}

	// Only named by the banner and native express client interfaces.
	public class AdSize {
	}

	public class AdFailedToLoadEventArgs : EventArgs {
	}

	public class CustomNativeEventArgs : EventArgs {
	}

	public class InterstitialAd {
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		bool loaded, destroyed;

		public InterstitialAd(string adUnitId){}

		public void LoadAd(AdRequest request){
			loaded = !destroyed && request != null;
		}

		public bool IsLoaded(){
			return loaded;
		}

		// Opens and closes at once; a shown ad must be loaded again before the next Show.
		public void Show(){
			if(!loaded)
				return;
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy(){
			destroyed = true;
			loaded = false;
		}
	}
}
