/*
 * Sets up ad services once at startup and offers banner, interstitial and rewarded-video calls
 * that other scripts reach through the static instance. Awake stores the instance, initializes
 * monetization with the game id and test flag, keeps the object alive across scene loads and
 * schedules a switch to build index 1 after four seconds. The banner is loaded and then polled
 * every half second until its placement reports ready. Interstitial and rewarded calls show
 * content only if the placement is ready at the moment of the call, and otherwise do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Monetization;
using UnityEngine.Advertisements;
using ShowResult = UnityEngine.Monetization.ShowResult;

public class AdsManager : MonoBehaviour
{
    public bool testmode;
    public static AdsManager instance;
    public string gameid = string.Empty;
    public string bannerid = string.Empty;
    public string interstitialid = string.Empty;
    public string rewardvideoid = string.Empty;

    void Awake()
    {
        // GameManager and Menu call through this static reference, so this object must exist
        // before their Start runs; if there are duplicates, the last Awake to run wins.
        instance = this;

        Monetization.Initialize(gameid, testmode);
        DontDestroyOnLoad(this.gameObject);

        // Invoke looks the method up by its name string, so renaming nextscene stops this scene
        // change without any compile error.
        Invoke("nextscene", 4f);
    }

    void nextscene()
    {
        SceneManager.LoadScene(1);
    }

    public void showbanner()
    {
        Advertisement.Banner.Load(bannerid);
        StartCoroutine(ShowBannerWhenReady());
    }

    IEnumerator ShowBannerWhenReady()
    {
        // There is no timeout: if the banner placement never becomes ready, the coroutine keeps
        // waiting for as long as this object lives.
        while (!Advertisement.IsReady(bannerid))
        {
            yield return new WaitForSeconds(0.5f);
        }
        Advertisement.Banner.Show(bannerid);
    }

    public void hidebanner()
    {
        Advertisement.Banner.Hide(true);
    }

    public void showInterstitialAd()
    {
        if (Monetization.IsReady(interstitialid))
        {
            ShowAdPlacementContent ad = Monetization.GetPlacementContent(interstitialid) as ShowAdPlacementContent;
                     
            if (ad != null)
            { 
                ad.Show();
            }
        }
    }

    public void showRewardVideoAd()
    {
        if (Monetization.IsReady(rewardvideoid))
        {
            ShowAdPlacementContent ad = Monetization.GetPlacementContent(rewardvideoid) as ShowAdPlacementContent;

            if (ad != null)
            { 
                ad.Show(HandleShowResult);
            }
        }
    }

    public bool isrewardedadloaded()
    {
        if (Monetization.IsReady(rewardvideoid))
        {
           return true;
        }
        return false;
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("The ad was successfully shown.");
            
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.Log("The ad was skipped before reaching the end.");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("The ad failed to be shown.");
        }
    }
}
