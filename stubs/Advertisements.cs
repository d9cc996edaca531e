// Stands in for the Unity Ads service (UnityEngine.Advertisements, legacy API): no network; an ad
// is ready once Initialize ran, and showing one plays an ad of no length that ends Finished.
using System;

namespace UnityEngine.Advertisements {

	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions {

		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {

		static bool initialized;

		public static void Initialize(string gameId) {
			initialized = true;
		}

		public static bool IsReady(string placementId) {
			return initialized;
		}

		public static void Show(string placementId) {
			Show(placementId, null);
		}

		public static void Show(string placementId, ShowOptions options) {
			if (options != null && options.resultCallback != null) {
				options.resultCallback(ShowResult.Finished);
			}
		}
	}
}
