/*
 * Keeps a count of remaining car ads in encrypted player prefs, defaulting to "5", and exposes the
 * most recently started instance through a static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalAds : MonoBehaviour {

    public static TotalAds staticInstance;

	// Use this for initialization
	void Awake () {
	}

    // Use this for initialization
    void Start ()
    {

        staticInstance = this;
        UpdateAds();
    }

    void UpdateAds()
    {
    }

    public void DecreaseOneAd()
    {
        // Nothing clamps the count, so a stored 0 becomes -1; a non-numeric stored value makes
        // int.Parse throw.
        int ads = int.Parse( SecurePlayerPrefs.GetString("TotalCarAds", "5", "YOUR_PREFS_PASSWORD"));
        ads--;
        SecurePlayerPrefs.SetString("TotalCarAds", ""+ads, "YOUR_PREFS_PASSWORD");
        UpdateAds();
    }

    public int getAdsCount()
    {
        return int.Parse(SecurePlayerPrefs.GetString("TotalCarAds", "5", "YOUR_PREFS_PASSWORD"));
    }

}
