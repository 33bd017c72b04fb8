/*
 * Holds the per-level game state and HUD for the three mission kinds, which other scripts reach
 * through the static instance. MissionManager writes missiontype and the pickup or circle count in
 * its Start, and initialize, run one second after Start, copies those counts into the HUD.
 * Gameplay objects change the pickup, capacity and circle counters through the public methods.
 * Completion and failure both set isgameover, show a panel and add fixed score and coin amounts to
 * PlayerPrefs. Restart, menu and next level each load a scene asynchronously behind a loading bar,
 * and activation is held until a repeating timer fills the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [Header("GamePlay")]
    public int pickupcount = 1;
    public Text pickupcounttext;
    public int pickupcapacity = 2;
    public int pickupcapacitycount;
    public Text capacitytext;
    public int circlecount;
    public Text circlecountText;

    public GameObject pickupanimationpanel;
    public GameObject pathclearanimationpanel;
    public GameObject pickupremoveanimationpanel;

    public GameObject capacityfullmsg;
    public GameObject landmsg;

    public AudioSource musicaudiosource;

    public enum MissionType { PickUp, PathClear, Circle};
    public MissionType missiontype;

    [Header("GamePause")]
    public GameObject gamepausepanel;

    [Header("GameComplete")]
    public GameObject gamecompletepanel;
    public GameObject nextbutton;
    public Text gcScoretext;
    public Text gcCointext;

    [Header("GameOver")]
    public GameObject gameoverpanel;
    [HideInInspector] public bool isgameover= false;
    public Text goScoretext;
    public Text goCointext;

    [Header("LoadingPanel")]
    public GameObject loadingpanel;
    public Image loadingbar;
    public AsyncOperation result;


    void Awake()
    {
        instance = this;

        // GetInt returns 0 for a key that was never set, so music stays muted here until
        // Menu.checksounds has stored its default of 1.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            musicaudiosource.volume = 0f;
        }
    }

    void Start()
    {
        AdsManager.instance.hidebanner();

        // By the time initialize runs a second later, MissionManager.Start has already written
        // missiontype and the counts that the HUD shows.
        Invoke("initialize", 1f);
    }

    void initialize()
    {
        if (missiontype == MissionType.PickUp)
        {
            pickupcounttext.text = pickupcount.ToString();

            capacitytext.text = pickupcapacitycount + "/" + pickupcapacity;

            pickupcounttext.transform.parent.gameObject.SetActive(true);
            capacitytext.transform.parent.gameObject.SetActive(true);
        }
        else if(missiontype == MissionType.Circle)
        {
            circlecountText.text = circlecount.ToString();

            circlecountText.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Moves one passenger from the waiting count to the carried count. For example, 3 waiting and
    /// 0/2 carried become 2 waiting and 1/2 carried.
    /// </summary>
    public void reducepickupcount()
    {
        if (missiontype == MissionType.PickUp)
        {
            pickupcount--;
            pickupcounttext.text = pickupcount.ToString();

            pickupcapacitycount++;
            capacitytext.text = pickupcapacitycount + "/" + pickupcapacity;
        }
    }

    /// <summary>
    /// Boards a passenger from this pad only while the carried count is below capacity. It then
    /// retags the pad to none and turns off its map marker and first child.
    /// </summary>
    public void checkcapacity(GameObject helipad)
    {
        if (missiontype == MissionType.PickUp)
        {
            if (pickupcapacitycount < pickupcapacity)
            {
                reducepickupcount();

                helipad.tag = "none";

                MapMarker currentmapmarker = helipad.GetComponent<MapMarker>();
                currentmapmarker.isActive = false;
                currentmapmarker.hide();

                helipad.transform.GetChild(0).gameObject.SetActive(false);

                showpickupanimation();

                // With capacity 2: boarding at the last pad leaves pickupcount at 0 and shows the
                // landing message. Otherwise, reaching 2/2 shows the capacity-full message.
                if (pickupcount <= 0)
                {
                    landmsg.SetActive(true);
                }

                else if (pickupcapacitycount >= pickupcapacity)
                {
                    capacityfullmsg.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Completes the level once no pickups remain. Otherwise, if anyone is carried, it drops them
    /// off by resetting the carried count to 0 and hiding the full message. With nothing carried,
    /// nothing happens.
    /// </summary>
    public void checkpickupcount()
    {
        if (isgameover == false)
        {
            if (missiontype == MissionType.PickUp)
            {
                if (pickupcount == 0)
                {
                    gamecomplete();
                }

                else if (pickupcapacitycount > 0)
                {
                    pickupcapacitycount = 0;
                    capacitytext.text = pickupcapacitycount + "/" + pickupcapacity;
                    showpickupremoveanimation();

                    capacityfullmsg.SetActive(false);
                }
            }
        }
    }

    void showpickupanimation()
    {
        pickupanimationpanel.SetActive(true);
    }

    void showpickupremoveanimation()
    {
        pickupremoveanimationpanel.SetActive(true);
    }

    public void reducecirclecount()
    {
        if (isgameover == false)
        {
            if (missiontype == MissionType.Circle)
            {
                circlecount--;

                circlecountText.text = circlecount.ToString();

                // Completion fires on the step that reaches exactly zero, and the isgameover flag
                // set by gamecomplete blocks any later decrements.
                if (circlecount == 0)
                {
                    gamecomplete();
                }
            }
        }
    }

    public void showpathclearanimation()
    {
        pathclearanimationpanel.SetActive(true);
    }

    /// <summary>
    /// isgameover is set first so that the guarded callers, checkpickupcount, reducecirclecount and
    /// the car's Update, stop acting. The level then awards 500 score and 500 coins on top of the
    /// saved totals.
    /// </summary>
    public void gamecomplete()
    {
        isgameover = true;
        gamecompletepanel.SetActive(true);
        
        unlocknextlevel();

        gcScoretext.text = "500";
        gcCointext.text = "500";
        PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + 500);
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 500);
    }

    /// <summary>
    /// Missions holds the highest unlocked index and Missionnum the one being played. A mission
    /// unlocks only when the highest unlocked one is completed, capped at 14. For example, Missions
    /// 3 with Missionnum 3 stores 4, while replaying Missionnum 1 changes nothing.
    /// </summary>
    void unlocknextlevel()
    {
        int maxMission = PlayerPrefs.GetInt("Missions");
        int missionnum = PlayerPrefs.GetInt("Missionnum");

        if (missionnum == 14)
        {
            nextbutton.SetActive(false);
        }

        if (maxMission == missionnum)
        {
            if (maxMission < 14)
            {
                PlayerPrefs.SetInt("Missions", maxMission + 1);
            }
        }
    }

    /// <summary>
    /// Advances the stored mission index, then reloads this scene, where MissionManager reads
    /// Missionnum in Awake.
    /// </summary>
    public void nextlevelpressed()
    {
        PlayerPrefs.SetInt("Missionnum", PlayerPrefs.GetInt("Missionnum") + 1);

        restartpressed();
    }

    public void gameover()
    {
        isgameover = true;
        gameoverpanel.SetActive(true);

        goScoretext.text = "200";
        goCointext.text = "200";
        PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + 200);
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 200);
    }

    public void pausepressed()
    {
        gamepausepanel.SetActive(true);
        // A time scale of 0 freezes deltaTime-driven movement and Invoke timers until it is set
        // back to 1.
        Time.timeScale = 0f;
    }

    public void resumepressed()
    {
        Time.timeScale = 1f;
        gamepausepanel.SetActive(false);
    }

    public void restartpressed()
    {
        // The time scale must be 1 before the InvokeRepeating below, because Invoke timers run on
        // scaled time and the loading bar would not advance while paused.
        Time.timeScale = 1f;
        loadingpanel.SetActive(true);

        AdsManager.instance.showInterstitialAd();
        result = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
        // Holding activation keeps the new scene from replacing this one until startloading has
        // filled the bar.
        result.allowSceneActivation = false;
        InvokeRepeating("startloading", 0.1f, 0.07f);

    }

    public void menupressed()
    {
        Time.timeScale = 1f;
        loadingpanel.SetActive(true);

        AdsManager.instance.showInterstitialAd();
        result = SceneManager.LoadSceneAsync(1);
        result.allowSceneActivation = false;
        InvokeRepeating("startloading", 0.1f, 0.07f);
    }

    /// <summary>
    /// Adds 0.01 every 0.07 seconds, so an empty bar fills after 100 ticks, about 7 seconds,
    /// whatever the real load progress. CancelInvoke stops every pending Invoke on this component.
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
