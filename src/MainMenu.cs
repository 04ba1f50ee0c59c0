/*
 * Runs the main menu. Start restores timeScale, saves the rate link as "RateURL" for GameManager's
 * rate buttons, and raises "ratevalue", which GameManager uses to offer the rate dialog; the
 * buttons open level select, open a link after an interstitial, or quit.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public string rateUsLink, moreLink;
    public GoogleMobileAdsDemoScript ads;
    // Use this for initialization
    void Start()
    {
        Time.timeScale = 1;
        ads = GameObject.Find("Ads").GetComponent<GoogleMobileAdsDemoScript>();
        PlayerPrefs.SetString("RateURL", rateUsLink);
        // With the default of 1, the first visit stores 2.
        PlayerPrefs.SetInt("ratevalue", PlayerPrefs.GetInt("ratevalue", 1) + 1);
    }
    // Update is called once per frame
    void Update()
    {

    }
    public void ButtonListners(string name)
    {
        switch (name)
        {
            case "Play":
                Application.LoadLevel("LevelSelection");
                break;
            case "RateUs":
                ads.ShowInterstitial();
                Application.OpenURL(rateUsLink);
                break;
            case "More":
                ads.ShowInterstitial();
                Application.OpenURL(moreLink);
                break;
            case "Exit":
                Application.Quit();
                break;
        }
    }
}
