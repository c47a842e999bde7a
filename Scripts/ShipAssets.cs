using UnityEngine;

public class ShipAssets {
	/// <summary>
	/// The product identifier for the pro-version purchase.
	/// </summary>
	public const string PRO_VERSION_PRODUCT_ID = "proVersion";

	public ShipAssets() { }

	public int GetVersion() {
		return 0;
	}
}
