// Stand-in for the GameAnalytics SDK: sends nothing and prints each event that was asked for.
using UnityEngine;

public static class GA {

	public static class API {

		public static class Business {

			public static void NewEvent(string eventName, string currency, int amount) {
				Debug.Log("[GA] Business.NewEvent " + eventName + " " + currency + " " + amount);
			}
		}

		public static class Design {

			public static void NewEvent(string eventName) {
				Debug.Log("[GA] Design.NewEvent " + eventName);
			}
		}
	}
}
