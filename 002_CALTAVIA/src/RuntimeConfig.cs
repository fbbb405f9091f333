/*
 * Holds the runtime settings, grouped into nested plain classes per area: store identifiers,
 * social login app credentials, connect service endpoints and client credentials, a support
 * contact and per-dialog-key UI offsets. Only UIDialogManagerConfig has behaviour: it turns a
 * stored float pair into a Vector3.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeConfig {
	public string GameId;

	public AppstoresConfig Appstores;
	public FacebookConnectConfig FacebookConnect;
	public GarnetecConnectConfig GarnetecConnect;
	public SupportConfig Support;
	public UIDialogManagerConfig UIDialogManager;

	public class AppstoresConfig {
		public AppstoreAppleConfig Apple;
		public AppstoreGoogleConfig Google;
	}

	public class AppstoreAppleConfig {
		public string appId;
	}

	public class AppstoreGoogleConfig {
		public string bundleId;
	}

	public class FacebookConnectConfig {
		public string AppId;
		public string ClientToken;
	}

	public class GarnetecConnectConfig {
		public string HelpUrl;
		public string BaseUrl;
		public string ClientId;
		public string ClientSecret;
	}

	public class SupportConfig {
		public string Email;
	}

	// per ui dialog key offsets
	// (dialog key i.e. BuildingInformation.UpgradeButton)
	public class UIDialogManagerConfig {
		public Dictionary<string, float[]> Offsets;

		public Vector3 GetOffset(string key) {
			return GetOffset(key, Vector3.zero);
		}

		public Vector3 GetOffset(string key, Vector3 defaultValue) {
			float[] offsets = null;

			if (Offsets.TryGetValue(key, out offsets)) {
				// Uses the first two entries as x and y and keeps z from the default, so each
				// stored array needs at least two entries; e.g. [0.1, -0.2] with default (0, 0, 5)
				// gives (0.1, -0.2, 5).
				return new Vector3(offsets[0], offsets[1], defaultValue.z);
			}

			return defaultValue;
		}
	  }
}
