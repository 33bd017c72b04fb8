/*
 * Drives each mission kind and the panels around it through Game.run commands, then checks the
 * printed lines, the objects' state and PlayerPrefs. Each test starts with begin, a member of the
 * Play base, given an index into the fifteen-entry missionlist that Game.gameplay builds. Some
 * tests also pass key and value pairs, which the asserts treat as the starting PlayerPrefs values.
 * The test's run returns the printed text that the asserts search. "wait" commands move the
 * engine's scaled clock, so Invoke timers and coroutines come due. Objects are reached by the
 * names wire gave them, such as helicopter[0], or by the "(Clone)" names that Instantiate gives.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : Play
{
    [Fact]
    public void pickup_mission_collects_unloads_and_completes()
    {
        // Mission 6 has missiontype 0 and 1 + 6 / 3 = 3 pickups, so three pickup pads plus one
        // helipad make the four pads. Each pad stands on one of the six pickup points that wire
        // spaced 10 units apart.
        begin(6);
        GameObject[] pads = all("pickuphelipad(Clone)").Concat(all("helipad(Clone)")).ToArray();
        Assert.Equal(4, pads.Length);
        Assert.Equal(4, pads.Select(pad => pad.transform.position).Distinct().Count());
        Assert.All(pads, pad => Assert.Contains(pad.transform.position, Enumerable.Range(0, 6).Select(i => all("pickupoints[" + i + "]")[0].transform.position)));
        Transform helicopter = all("helicopter[0]")[0].transform;
        Assert.True(shown("helicopter[0]"));
        Assert.Equal(all("helipad(Clone)")[0].transform.position, helicopter.position);
        Assert.Same(helicopter, component<FollowTargetCamera>("followcameratarget").Target);
        Assert.Same(helicopter, component<MapCanvasController>("mapcanvascontroller").playerTransform);
        Assert.True(shown("pickupinfo"));

        run("MissionManager.disableinfopanel pickupinfo");
        Assert.False(shown("pickupinfo"));
        // The count of 3 is mission 6's noOfPickups.
        string hud = run("wait 1");
        Assert.Contains("pickupcounttext shows 3", hud);
        Assert.Contains("capacitytext shows 0/2", hud);

        GameObject first = Game.find("Pickup");
        // "Pickup" resolves by tag to the first active pad still tagged Pickup. The pad's tag then
        // becomes "none", so the next "Pickup" finds another pad.
        string collected = run("GameManager.checkcapacity Pickup", "GameManager.checkpickupcount");
        Assert.Contains("pickupcounttext shows 2", collected);
        Assert.Contains("capacitytext shows 1/2", collected);
        Assert.Equal("none", first.tag);
        Assert.False(first.GetComponent<MapMarker>().isActive);
        Assert.Contains("pickuphelipad(Clone) marker hidden", collected);
        Assert.False(first.transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains("pickupanimationpanel shown", collected);
        Assert.DoesNotContain("pickupremoveanimationpanel", collected);
        Assert.Equal(new[] { "donepanel shown", "pickupanimationpanel hidden" }, lines(run("wait 2.5", "wait 5")));

        Assert.Contains("capacityfullmsg shown", run("GameManager.checkcapacity Pickup", "wait 7.5"));
        // With the capacity full, a further pickup prints nothing.
        Assert.Equal("", run("GameManager.checkcapacity Pickup"));
        string unloaded = run("GameManager.checkpickupcount");
        Assert.Equal(new[] { "capacitytext shows 0/2", "pickupremoveanimationpanel shown", "capacityfullmsg hidden" }, lines(unloaded));

        Assert.Contains("landmsg shown", run("wait 7.5", "GameManager.checkcapacity Pickup", "wait 7.5"));
        Assert.Contains("gamecompletepanel shown", run("GameManager.checkpickupcount"));
    }

    [Fact]
    public void path_clear_mission_drives_the_car_past_its_hurdles()
    {
        // Mission 1 has missiontype 1 and pathindex 1, so the second path is shown and the
        // helicopter starts at pathpoints[1].
        begin(1);
        Assert.True(shown("Paths[1](Clone)"));
        Assert.Equal(all("pathpoints[1]")[0].transform.position, all("helicopter[0]")[0].transform.position);
        Assert.True(shown("pathclearinfo"));
        Assert.Equal(0f, Time.timeScale);
        // With timeScale 0, Engine.step adds zero to the clock, so no timer comes due and ten
        // seconds of frames print nothing.
        Assert.Equal("", run("wait 10"));

        // Together with the wait of 0.2 below, this pins the hurdle's appearance to between 4.9
        // and 5.1 seconds after the info panel closes.
        run("MissionManager.disableinfopanel pathclearinfo", "wait 4.9");
        Assert.False(shown("hurdles[0]"));
        run("wait 0.2");
        Assert.True(shown("hurdles[0]"));
        Transform car = all("car")[0].transform;
        Vector3 start = car.position;
        run("wait 0.5", "CarMovement.OnTriggerEnter hurdles[0]");
        Vector3 stopped = car.position;
        Assert.NotEqual(start, stopped);
        run("wait 2");
        Assert.Equal(stopped, car.position);

        string driven = run("CarMovement.switchurdle", "wait 4");
        Assert.Contains("hurdles[1] shown", driven);
        Assert.Contains("gamecompletepanel shown", driven);
        Assert.Contains("pathclearanimationpanel shown", run("GameManager.showpathclearanimation"));
    }

    [Fact]
    public void ring_mission_counts_only_the_helicopter_through_each_ring()
    {
        // Mission 2 has 3 + 2 / 3 = 3 rings, matching the three distinct ring positions and the
        // counter of "3".
        begin(2);
        run("wait 1");
        GameObject[] rings = all("circle(Clone)");
        Assert.Equal(3, rings.Select(ring => ring.transform.position).Distinct().Count());
        Assert.Equal(all("pickupoints[0]")[0].transform.position, all("helicopter[0]")[0].transform.position);
        Assert.Equal("3", component<Text>("circlecountText").text);

        // The rock is active and has a Collider but is not the helicopter, so passing it through a
        // ring changes nothing.
        new GameObject("rock").AddComponent<Collider>();
        Assert.Equal("", run("circle(Clone).OnTriggerExit rock"));
        Assert.Equal(new[] { "circlecountText shows 2", "circle(Clone) hidden" }, lines(run("circle(Clone).OnTriggerExit helicopter[0]")));
        Assert.Equal(2, rings.Count(ring => ring.activeSelf));
        Assert.Contains("gamecompletepanel shown", run("circle(Clone).OnTriggerExit helicopter[0]", "circle(Clone).OnTriggerExit helicopter[0]"));
    }

    [Fact]
    public void completing_the_newest_mission_rewards_and_unlocks_the_next()
    {
        // 550 = 50 + 500 and 600 = 100 + 500. Missions goes from 2 to 3 because the mission played
        // equals the stored Missions value.
        begin(2, ("Missions", 2), ("Coins", 100), ("Score", 50));
        string done = run("GameManager.gamecomplete");
        Assert.True(shown("gamecompletepanel"));
        Assert.Contains("gcScoretext shows 500", done);
        Assert.Contains("gcCointext shows 500", done);
        Assert.Equal(550, PlayerPrefs.GetInt("Score"));
        Assert.Equal(600, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(3, PlayerPrefs.GetInt("Missions"));

        string next = run("GameManager.nextlevelpressed", "wait 7.5");
        Assert.Contains("scene 2 loaded", next);
        Assert.Equal(3, PlayerPrefs.GetInt("Missionnum"));
        Assert.Contains("pickupinfo shown", next);

        string menu = run("GameManager.menupressed", "wait 7.5");
        Assert.Contains("scene 1 loaded", menu);
        Assert.Contains("cointext shows 600", menu);
        Assert.Contains("scoretext shows 550", menu);
        Assert.False(shown("missionlock[3]"));
    }

    [Fact]
    public void replaying_or_finishing_the_last_mission_unlocks_nothing_more()
    {
        // Replaying mission 1 below a Missions value of 5 leaves the value at 5.
        begin(1, ("Missions", 5));
        run("GameManager.gamecomplete");
        Assert.Equal(5, PlayerPrefs.GetInt("Missions"));
        Assert.True(shown("nextbutton"));

        // Index 14 is the last of the fifteen missions, so the value stays 14 and no next button
        // is shown.
        begin(14, ("Missions", 14));
        run("GameManager.gamecomplete");
        Assert.Equal(14, PlayerPrefs.GetInt("Missions"));
        Assert.False(shown("nextbutton"));
    }

    [Fact]
    public void game_over_rewards_and_stops_counting()
    {
        // 250 = 50 + 200 and 300 = 100 + 200. After game over, a ring pass no longer updates the
        // counter.
        begin(2, ("Coins", 100), ("Score", 50));
        string over = run("wait 1", "GameManager.gameover");
        Assert.True(shown("gameoverpanel"));
        Assert.Contains("goScoretext shows 200", over);
        Assert.Contains("goCointext shows 200", over);
        Assert.Equal(250, PlayerPrefs.GetInt("Score"));
        Assert.Equal(300, PlayerPrefs.GetInt("Coins"));
        Assert.DoesNotContain("circlecountText", run("circle(Clone).OnTriggerExit helicopter[0]"));

        begin(3);
        run("wait 1", "GameManager.checkcapacity Pickup", "wait 7.5", "GameManager.gameover");
        Assert.DoesNotContain("capacitytext", run("GameManager.checkpickupcount"));
    }

    [Fact]
    public void pause_holds_the_game_until_resume()
    {
        begin(0);
        run("wait 1", "GameManager.checkcapacity Pickup", "GameManager.pausepressed");
        Assert.True(shown("gamepausepanel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("", run("wait 10"));

        run("GameManager.resumepressed");
        Assert.False(shown("gamepausepanel"));
        Assert.Contains("donepanel shown", run("wait 3"));
    }

    [Fact]
    public void restart_and_menu_load_once_the_bar_is_full()
    {
        begin(2);
        // The scene loads between 6.9 and 7.4 seconds of scaled time after restartpressed.
        string restart = run("GameManager.pausepressed", "GameManager.restartpressed", "wait 6.9");
        Assert.Contains("loadingpanel shown", restart);
        Assert.Contains("video ad shown", restart);
        Assert.DoesNotContain("scene 2 loaded", restart);
        Assert.Contains("scene 2 loaded", run("wait 0.5"));

        string menu = run("GameManager.menupressed", "wait 7.5");
        Assert.Contains("video ad shown", menu);
        Assert.Contains("scene 1 loaded", menu);
    }

    [Fact]
    public void gameplay_music_is_silent_when_music_is_off()
    {
        begin(0, ("Music", 0));
        Assert.Equal(0f, component<AudioSource>("musicaudiosource").volume);
    }

    [Fact]
    public void rewarded_video_is_ready_and_shown()
    {
        begin(0);
        // "True" is printed because isrewardedadloaded returns a value. This stub's
        // Monetization.IsReady is true once Initialize has run.
        Assert.Equal(new[] { "True", "rewardedVideo ad shown", "The ad was successfully shown." }, lines(run("AdsManager.isrewardedadloaded", "AdsManager.showRewardVideoAd")));
    }
}
