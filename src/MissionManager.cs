/*
 * Builds a level from the MissionInfo that the saved Missionnum selects. Awake picks the entry,
 * and Start copies its type and counts into GameManager and spawns the matching objects. Pickup
 * missions place pickup pads and a home helipad at distinct random points. Path-clear missions
 * instantiate one path prefab, start at its path point and freeze time. Circle missions place
 * circles at distinct random points and start at a pickup point. spawnlist holds the point indices
 * not yet used, and the selected helicopter is moved, activated and handed to the follow camera
 * and the map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionManager : MonoBehaviour
{
    [Header("Missions")]
    public MissionInfo[] missionlist;
    MissionInfo missioninfo;

    [Header("Pickup")]
    public Transform[] pickupoints;
    public GameObject pickuphelipad;
    List<int> spawnlist;
    public GameObject pickupinfo;

    [Header("Path Clear")]
    public GameObject[] Paths;
    public Transform[] pathpoints;
    public GameObject pathclearinfo;

    [Header("Circle")]
    public GameObject circle;
    public Transform[] circlepoints;
    public GameObject circleinfo;

    [Header("Helicopter")]
    public GameObject[] helicopter;
    public GameObject helipad;
    public FollowTargetCamera followcameratarget;
    public MapCanvasController mapcanvascontroller;

    void Awake()
    {
        spawnlist = new List<int>();

        // Missionnum must be a valid index into missionlist.
        missioninfo = missionlist[PlayerPrefs.GetInt("Missionnum")];
    }

    void Start()
    {
        // The cast expects MissionInfo's missiontype values to follow the enum order PickUp,
        // PathClear, Circle.
        GameManager.instance.missiontype = (GameManager.MissionType)missioninfo.missiontype;

        if (GameManager.instance.missiontype == GameManager.MissionType.PickUp)
        {
            GameManager.instance.pickupcount = missioninfo.noOfPickups;

            // Each spawn removes one index, so noOfPickups plus the home helipad must not exceed
            // pickupoints.Length; for example, 5 points allow at most 4 pickups.
            for (int i = 0; i < pickupoints.Length; i++)
            {
                spawnlist.Add(i);
            }

            for (int i = 0; i < missioninfo.noOfPickups; i++)
            {
                spawnpickups(pickuphelipad);
            }

            // The home helipad is spawned last from the remaining points, and the helicopter
            // starts on it.
            spawnhelipad(helipad);

            pickupinfo.SetActive(true);
        }

        else if(GameManager.instance.missiontype == GameManager.MissionType.PathClear)
        {
            // pathindex selects both the path prefab and its start point, so Paths and pathpoints
            // are parallel arrays.
            Instantiate(Paths[missioninfo.pathindex], Paths[missioninfo.pathindex].transform.position, Quaternion.identity);

            GameObject autohelipad = Instantiate(helipad, pathpoints[missioninfo.pathindex].position, Quaternion.identity);

            int helindex = PlayerPrefs.GetInt("SelectedHelicopter");
            helicopter[helindex].transform.position = pathpoints[missioninfo.pathindex].position;
            helicopter[helindex].transform.rotation = pathpoints[missioninfo.pathindex].rotation;
            followcameratarget.Target = helicopter[helindex].transform;
            helicopter[helindex].SetActive(true);
            mapcanvascontroller.playerTransform = helicopter[helindex].transform;

            MapMarker currmap = autohelipad.GetComponent<MapMarker>();
            // In this mode the start pad's map marker is turned off.
            currmap.isActive = false;

            pathclearinfo.SetActive(true);

            // Gameplay stays frozen until disableinfopanel restores the time scale.
            Time.timeScale = 0f;
        }

        else if (GameManager.instance.missiontype == GameManager.MissionType.Circle)
        {
            GameManager.instance.circlecount = missioninfo.circlecount;

            for (int i = 0; i < circlepoints.Length; i++)
            {
                spawnlist.Add(i);
            }

            // Each circle takes a distinct point, so circlecount must not exceed
            // circlepoints.Length.
            for (int i = 0; i < missioninfo.circlecount; i++)
            {
                spawncircle();
            }

            // Circle missions reuse pathindex to choose a pickup point as the start, separate from
            // the circle indices in spawnlist.
            GameObject autohelipad = Instantiate(helipad, pickupoints[missioninfo.pathindex].position, Quaternion.identity);

            int helindex = PlayerPrefs.GetInt("SelectedHelicopter");
            helicopter[helindex].transform.position = pickupoints[missioninfo.pathindex].position;
            followcameratarget.Target = helicopter[helindex].transform;
            helicopter[helindex].SetActive(true);
            mapcanvascontroller.playerTransform = helicopter[helindex].transform;

            MapMarker currmap = autohelipad.GetComponent<MapMarker>();
            currmap.isActive = false;

            circleinfo.SetActive(true);
        }
    }

    void spawnpickups(GameObject spawnobj)
    {
        // Integer Random.Range excludes its upper bound, so index stays valid while spawnlist is
        // not empty.
        int index = Random.Range(0, spawnlist.Count);
        GameObject helipad1 = Instantiate(spawnobj, pickupoints[spawnlist[index]].position, Quaternion.identity);
        spawnlist.RemoveAt(index);

        helipad1.SetActive(true);
    }

    void spawnhelipad(GameObject spawnobj)
    {
        int index = Random.Range(0, spawnlist.Count);
        GameObject helipad1 = Instantiate(spawnobj, pickupoints[spawnlist[index]].position, Quaternion.identity);
        spawnlist.RemoveAt(index);

        helipad1.SetActive(true);

        int helindex = PlayerPrefs.GetInt("SelectedHelicopter");
        helicopter[helindex].transform.position = helipad1.transform.position;
        followcameratarget.Target = helicopter[helindex].transform;
        helicopter[helindex].SetActive(true);
        mapcanvascontroller.playerTransform = helicopter[helindex].transform;
    }

    void spawncircle()
    {
        int index = Random.Range(0, spawnlist.Count);
        GameObject spawnedcircle = Instantiate(circle, circlepoints[spawnlist[index]].position, circlepoints[spawnlist[index]].rotation);
        spawnlist.RemoveAt(index);

        spawnedcircle.SetActive(true);
    }

    /// <summary>
    /// Hides the given panel and sets the time scale back to 1, which ends the freeze that
    /// path-clear missions start with.
    /// </summary>
    public void disableinfopanel(GameObject obj)
    {
        obj.SetActive(false);

        Time.timeScale = 1f;
    }
}
