/*
 * Runs the main menu. Four tabs (missions, helicopters, settings and exit) swap a single visible
 * panel tracked in currentscreen, and all progress is read from and written to PlayerPrefs.
 * Mission buttons are unlocked up to the Missions value, and choosing one records Missionnum and
 * opens the helicopter tab with a play button. The helicopter tab shows which of the models at
 * indices 0 to 2 are owned and selected, lets the player browse them and buy them with Coins, and
 * stores SelectedHelicopter. Settings toggle the Music and Sound flags that also set volumes, and
 * play loads scene 2 behind a timed loading bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    [Header("Menu")]
    public GameObject missionpressedbtn;
    public GameObject missionunpressedtbn;
    public GameObject helipressedbtn;
    public GameObject heliunpressedbtn;
    public GameObject settingpressedbtn;
    public GameObject settingunpressedbtn;
    public GameObject exitpressedbtn;
    public GameObject exitunpressedbtn;
    public Text cointext;
    public Text scoretext;
    public string rateuslink = string.Empty;
    public AudioClip buttonsound;

    [Header("Mission")]
    public GameObject missionpanel;
    public Animator[] missionanimator;
    public GameObject[] missionlock;
    public GameObject firsthalf;
    public GameObject secondhalf;
    public GameObject missionrightbtn;
    public GameObject missionleftbtn;

    [Header("Helicopter")]
    public GameObject helicopterpanel;

    public GameObject[] helicopters;
    public GameObject heli2lock;
    public GameObject heli2unlock;
    public GameObject heli3lock;
    public GameObject heli3unlock;

    public GameObject helirightbtn;
    public GameObject helileftbtn;
    public GameObject playgamebtn;

    public GameObject[] heliselectedtext;
    public GameObject[] heliselectbtns;

    public int heli2price;
    public int heli3price;
    int heliindex; 

    public GameObject lowcoinpanel;

    [Header("Setting")]
    public GameObject settingpanel;
    public GameObject creditspanel;
    public GameObject musiconbtn;
    public GameObject musicoffbtn;
    public GameObject soundonbtn;
    public GameObject soundoffbtn;

    public AudioSource musicaudiosource;
    public AudioSource soundaudiosource;

    public string facebookurl;
    public string twitterurl;
    public string privacyurl;

    [Header("Exit")]
    public GameObject exitpanel;

    [Header("LoadingPanel")]
    public GameObject loadingpanel;
    public Image loadingbar;
    public AsyncOperation result;

    /// <summary>
    /// Each tab handler hides this panel before showing its own, so it has to be set, which Start
    /// does, before any tab button works.
    /// </summary>
    [HideInInspector] public GameObject currentscreen;

    void Start()
    {
        currentscreen = missionpanel;
        missionpanel.SetActive(true);
        missionpressedbtn.SetActive(true);

        checkmissions();
        updatetext();
        checksounds();

        // The banner shown here is hidden again by GameManager.Start in the gameplay scene.
        AdsManager.instance.showbanner();
    }


    public void missionpressed()
    {
        currentscreen.SetActive(false);
        missionpanel.SetActive(true);
        currentscreen = missionpanel;

        missionpressedbtn.SetActive(true);
        helipressedbtn.SetActive(false);
        settingpressedbtn.SetActive(false);
        exitpressedbtn.SetActive(false);

        checkmissions();
    }

    public void helipressed()
    {
        currentscreen.SetActive(false);
        helicopterpanel.SetActive(true);
        currentscreen = helicopterpanel;

        missionpressedbtn.SetActive(false);
        helipressedbtn.SetActive(true);
        settingpressedbtn.SetActive(false);
        exitpressedbtn.SetActive(false);
        // Play stays hidden when this tab is opened directly; only selectmissionpressed turns it
        // back on after a mission is chosen.
        playgamebtn.SetActive(false);

        checkhelicopters();
    }

    public void settingpressed()
    {
        currentscreen.SetActive(false);
        settingpanel.SetActive(true);
        currentscreen = settingpanel;

        missionpressedbtn.SetActive(false);
        helipressedbtn.SetActive(false);
        settingpressedbtn.SetActive(true);
        exitpressedbtn.SetActive(false);
    }

    public void exitpressed()
    {
        currentscreen.SetActive(false);
        exitpanel.SetActive(true);
        currentscreen = exitpanel;

        missionpressedbtn.SetActive(false);
        helipressedbtn.SetActive(false);
        settingpressedbtn.SetActive(false);
        exitpressedbtn.SetActive(true);
    }

    public void rateuspressed()
    {
        Application.OpenURL(rateuslink);
    }

    public void buttonsoundpressed()
    {
        soundaudiosource.PlayOneShot(buttonsound);
    }

    void updatetext()
    {
        cointext.text = PlayerPrefs.GetInt("Coins").ToString();
        scoretext.text = PlayerPrefs.GetInt("Score").ToString();
    }

    /// <summary>
    /// Missions defaults to 0 on the first run. Locks 0 through Missions are removed and only that
    /// mission's animator is enabled, so both arrays need at least Missions+1 entries.
    /// </summary>
    void checkmissions()
    {
        int missions = PlayerPrefs.GetInt("Missions");

        for (int i = 0; i <= missions; i++)
        {
            missionlock[i].SetActive(false);
        }

        missionanimator[missions].enabled = true;

        // Missions are split across two pages, and from index 7 upward the second page opens
        // first.
        if (missions >= 7)
        {
            firsthalf.SetActive(false);
            secondhalf.SetActive(true);

            missionrightbtn.SetActive(false);
            missionleftbtn.SetActive(true);
        }

        else
        {
            firsthalf.SetActive(true);
            secondhalf.SetActive(false);

            missionrightbtn.SetActive(true);
            missionleftbtn.SetActive(false);
        }
    }

    /// <summary>
    /// The index the button passes becomes the Missionnum that MissionManager uses to pick its
    /// MissionInfo.
    /// </summary>
    public void selectmissionpressed(int index)
    {
        PlayerPrefs.SetInt("Missionnum", index);

        helipressed();
        playgamebtn.SetActive(true);
    }

    public void missionrightpressed()
    {
        missionrightbtn.SetActive(false);
        missionleftbtn.SetActive(true);

        firsthalf.SetActive(false);
        secondhalf.SetActive(true);
    }

    public void missionleftpressed()
    {
        missionrightbtn.SetActive(true);
        missionleftbtn.SetActive(false);

        firsthalf.SetActive(true);
        secondhalf.SetActive(false);
    }

    /// <summary>
    /// Helicopter2 and Helicopter3 are ownership flags set on purchase. Index 0 has no flag and is
    /// never shown as locked here.
    /// </summary>
    void checkhelicopters()
    {
        if (PlayerPrefs.GetInt("Helicopter2") == 1)
        {
            heli2lock.SetActive(false);
            heli2unlock.SetActive(true);
        }

        else
        {
            heli2lock.SetActive(true);
            heli2unlock.SetActive(false);
        }

        if (PlayerPrefs.GetInt("Helicopter3") == 1)
        {
            heli3lock.SetActive(false);
            heli3unlock.SetActive(true);
        }

        else
        {
            heli3lock.SetActive(true);
            heli3unlock.SetActive(false);
        }

        // Resets every model, select button and label, then turns on only the saved
        // SelectedHelicopter, which defaults to 0. heliselectbtns and heliselectedtext must be at
        // least as long as helicopters.
        for (int i = 0; i < helicopters.Length; i++)
        {
            helicopters[i].SetActive(false);
            heliselectbtns[i].SetActive(true);
            heliselectedtext[i].SetActive(false);
        }

        heliindex = PlayerPrefs.GetInt("SelectedHelicopter");
        helicopters[heliindex].SetActive(true);
        heliselectbtns[heliindex].SetActive(false);
        heliselectedtext[heliindex].SetActive(true);

        checkrightleft();
    }

    /// <summary>
    /// Hides whichever arrow would step past either end of the 0 to 2 range.
    /// </summary>
    void checkrightleft()
    {
        if (heliindex <= 0)
        {
            helirightbtn.SetActive(true);
            helileftbtn.SetActive(false);
        }

        else if (heliindex >= 2)
        {
            helirightbtn.SetActive(false);
            helileftbtn.SetActive(true);
        }

        else
        {
            helirightbtn.SetActive(true);
            helileftbtn.SetActive(true);
        }
    }

    /// <summary>
    /// Browsing only changes which model is visible; the select buttons and selected labels keep
    /// the state that checkhelicopters set.
    /// </summary>
    public void helirightpressed()
    {
        helicopters[heliindex].SetActive(false);
        heliindex++;

        // At index 2 a press leaves the index at 2 and shows the same model again.
        if (heliindex > 2)
        {
            heliindex = 2;
        }

        helicopters[heliindex].SetActive(true);

        checkrightleft();
    }

    public void helileftpressed()
    {
        helicopters[heliindex].SetActive(false);
        heliindex--;

        if (heliindex <0)
        {
           heliindex = 0;
        }
           
        helicopters[heliindex].SetActive(true);

        checkrightleft();
    }

    /// <summary>
    /// Saves the choice, then redraws the whole tab so the selected label moves to the new index.
    /// </summary>
    public void selecthelicopterpressed(int index)
    {
        PlayerPrefs.SetInt("SelectedHelicopter", index);
        checkhelicopters();
    }

    /// <summary>
    /// Index 1 maps to Helicopter2 and index 2 to Helicopter3; other values do nothing. For
    /// example, with 1200 coins and heli2price 1000, the player keeps 200 coins and owns and
    /// selects it; with 900 coins the low-coin panel opens.
    /// </summary>
    public void purchasehelicopterpressed(int index)
    {
        if (index == 1)
        {
            if(PlayerPrefs.GetInt("Coins") >= heli2price)
            {
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - heli2price);
                updatetext();
                PlayerPrefs.SetInt("Helicopter2", 1);
                selecthelicopterpressed(index);
            }
            else
            {
                lowcoinpanel.SetActive(true);
            }
        }

        else if (index == 2)
        {
            if (PlayerPrefs.GetInt("Coins") >= heli3price)
            {
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - heli3price);
                updatetext();
                PlayerPrefs.SetInt("Helicopter3", 1);
                selecthelicopterpressed(index);
            }
            else
            {
                lowcoinpanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Activation of scene 2 is held until startloading fills the bar, while an interstitial is
    /// requested after the load begins.
    /// </summary>
    public void playgamepressed()
    {
        loadingpanel.SetActive(true);

        result = SceneManager.LoadSceneAsync(2);
        result.allowSceneActivation = false;
        InvokeRepeating("startloading", 0.1f, 0.07f);

        AdsManager.instance.showInterstitialAd();
    }

    /// <summary>
    /// Missing keys are written as 1, meaning on, so GameManager, which treats a missing Music key
    /// as 0, sees music on in later runs. When on, music plays at half volume and sound at full
    /// volume.
    /// </summary>
    void checksounds()
    {
        if(!PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Music", 1);
        }

        if (!PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Sound", 1);
        }

        if (PlayerPrefs.GetInt("Music") == 1)
        {
            musiconbtn.SetActive(true);
            musicoffbtn.SetActive(false);
            musicaudiosource.volume = 0.5f;
        }

        else
        {
            musiconbtn.SetActive(false);
            musicoffbtn.SetActive(true);
            musicaudiosource.volume = 0f;
        }

        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            soundonbtn.SetActive(true);
            soundoffbtn.SetActive(false);
            soundaudiosource.volume = 1f;
        }

        else
        {
            soundonbtn.SetActive(false);
            soundoffbtn.SetActive(true);
            soundaudiosource.volume = 0f;
        }
    }

    /// <summary>
    /// Flips the stored flag between 0 and 1, then reapplies the buttons and volume through
    /// checksounds.
    /// </summary>
    public void musicpressed()
    {
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            PlayerPrefs.SetInt("Music", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Music", 1);
        }

       checksounds();
    }

    public void soundpressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
        }

        checksounds();
    }

    public void facebookpressed()
    {
       Application.OpenURL(facebookurl);
    }

    public void twitterpressed()
    {
        Application.OpenURL(twitterurl);
    }

    public void privacypressed()
    {
        Application.OpenURL(privacyurl);
    }

    public void feedbackpressed()
    {
        SendEmail();
    }

    /// <summary>
    /// Opens a mailto link with the subject escaped and an empty body.
    /// </summary>
    void SendEmail()
    {
        string email = "feedback@gamestudio.example";
        string subject = MyEscapeURL("Feedback Email");
        string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void creditpressed()
    {
        creditspanel.SetActive(true);
    }

    public void yespressed()
    {
        Application.Quit();
    }

    /// <summary>
    /// Cancelling the exit prompt returns to the mission tab.
    /// </summary>
    public void nopressed()
    {
        missionpressed();
    }

    /// <summary>
    /// Same timing as GameManager.startloading: 0.01 per 0.07 second tick, about 7 seconds to fill.
    /// CancelInvoke clears every invoke on this component.
    /// </summary>
    void startloading()
    {
        loadingbar.fillAmount += 0.01f;

        if (loadingbar.fillAmount >= 1f)
        {
            CancelInvoke();
            result.allowSceneActivation = true;
        }
    }
}
