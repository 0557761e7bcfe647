/*
 * Keeps the coin total as text in SecurePlayerPrefs under TotalCoins and shows it in the Text on
 * its own object, with 2000 coins when no total is stored. Adding or deducting rewrites the stored
 * total and refreshes the label at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalCoins : MonoBehaviour {

    public static TotalCoins staticInstance;

    // Use this for initialization
    void Start ()
    {

        // Set in Start, as TotalAds does.
        staticInstance = this;
        UpdateCoins();
    }

    void UpdateCoins()
    {
        GetComponent<Text>().text = getCoinsCount().ToString();
    }

    public void AddCoins(int coins)
    {
        SecurePlayerPrefs.SetString("TotalCoins", "" + (getCoinsCount() + coins), "YOUR_PREFS_PASSWORD");
        UpdateCoins();
    }

    public void deductCoins(int coins)
    {
        SecurePlayerPrefs.SetString("TotalCoins", "" + (getCoinsCount() - coins), "YOUR_PREFS_PASSWORD");
        UpdateCoins();
    }

    public int getCoinsCount()
    {
        return int.Parse(SecurePlayerPrefs.GetString("TotalCoins", "2000", "YOUR_PREFS_PASSWORD"));
    }

}
