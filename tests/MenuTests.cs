/*
 * Tests drive the menu scene through the Play harness, which starts the program with chosen saved
 * PlayerPrefs, feeds it commands and captures what it prints. Each test mostly reads three things:
 * the output text returned by run, saved PlayerPrefs values, and which named objects are active.
 * The fixed name arrays are filtered with shown, so an assertion compares exactly which members of
 * a group are visible, in array order.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// The four tab highlight buttons; filtering with shown must leave exactly the one tab that is
    /// open.
    /// </summary>
    static readonly string[] pressedbuttons = { "missionpressedbtn", "helipressedbtn", "settingpressedbtn", "exitpressedbtn" };
    /// <summary>
    /// Mission list halves and their paging arrows; a page shows its half plus the single arrow
    /// that leads to the other half.
    /// </summary>
    static readonly string[] pages = { "firsthalf", "secondhalf", "missionrightbtn", "missionleftbtn" };
    /// <summary>
    /// The three helicopter models and the browse arrows, used to check that one model is shown and
    /// which arrows are offered at each end.
    /// </summary>
    static readonly string[] models = { "helicopters[0]", "helicopters[1]", "helicopters[2]", "helirightbtn", "helileftbtn" };

    [Fact]
    public void boot_opens_the_menu_four_seconds_later()
    {
        // Only Coins and Score are saved, so Music and Sound below come from the program's
        // defaults.
        start(("Coins", 1200), ("Score", 300));
        // At 3.9 s nothing has loaded; the next 0.2 s reaches 4.1 s, so the menu appears between
        // the two.
        Assert.DoesNotContain("scene 1 loaded", run("wait 3.9"));

        string menu = run("wait 0.2");
        Assert.Contains("scene 1 loaded", menu);
        Assert.True(shown("missionpanel"));
        Assert.Equal(new[] { "missionpressedbtn" }, pressedbuttons.Where(shown));
        Assert.Contains("cointext shows 1200", menu);
        Assert.Contains("scoretext shows 300", menu);
        // With no saved setting, both switches read back as 1 (on), and on means music at 0.5 and
        // sound at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(0.5f, component<AudioSource>("musicaudiosource").volume);
        Assert.Equal(1f, component<AudioSource>("soundaudiosource").volume);
        Assert.Contains("banner ad shown", menu);
    }

    [Theory]
    [InlineData("helipressed", "helicopterpanel", "helipressedbtn")]
    [InlineData("settingpressed", "settingpanel", "settingpressedbtn")]
    [InlineData("exitpressed", "exitpanel", "exitpressedbtn")]
    public void each_tab_shows_only_its_panel_and_pressed_button(string tab, string panel, string button)
    {
        menu();
        run("Menu." + tab);
        Assert.True(shown(panel));
        Assert.False(shown("missionpanel"));
        Assert.Equal(new[] { button }, pressedbuttons.Where(shown));

        // Going back to the mission tab must undo the other tab's panel and pressed button.
        run("Menu.missionpressed");
        Assert.True(shown("missionpanel"));
        Assert.False(shown(panel));
        Assert.Equal(new[] { "missionpressedbtn" }, pressedbuttons.Where(shown));
    }

    [Fact]
    public void mission_list_opens_on_the_page_of_the_newest_unlock()
    {
        // With Missions 8, locks 9 to 14 show and 0 to 8 are open; only mission 8 animates, and
        // the list starts on the second half.
        menu(("Missions", 8));
        Assert.All(Enumerable.Range(0, 15), i => Assert.Equal(i > 8, shown("missionlock[" + i + "]")));
        Assert.True(component<Animator>("missionanimator[8]").enabled);
        Assert.False(component<Animator>("missionanimator[7]").enabled);
        Assert.Equal(new[] { "secondhalf", "missionleftbtn" }, pages.Where(shown));

        run("Menu.missionleftpressed");
        Assert.Equal(new[] { "firsthalf", "missionrightbtn" }, pages.Where(shown));
        run("Menu.missionrightpressed");
        Assert.Equal(new[] { "secondhalf", "missionleftbtn" }, pages.Where(shown));
    }

    [Fact]
    public void first_run_opens_the_first_page_with_only_mission_zero_open()
    {
        // With no Missions key, only mission 0 is open and the list starts on the first half.
        menu();
        Assert.Equal(new[] { "firsthalf", "missionrightbtn" }, pages.Where(shown));
        Assert.False(shown("missionlock[0]"));
        Assert.True(shown("missionlock[1]"));
    }

    [Fact]
    public void choosing_a_mission_saves_it_and_offers_play()
    {
        menu();
        // Selecting mission 3 saves Missionnum 3 and jumps to the garage with a play button.
        run("Menu.selectmissionpressed 3");
        Assert.Equal(3, PlayerPrefs.GetInt("Missionnum"));
        Assert.True(shown("helicopterpanel"));
        Assert.True(shown("playgamebtn"));

        // Reaching the garage through the tabs hides play again, so play is offered only right
        // after a mission is chosen.
        run("Menu.missionpressed", "Menu.helipressed");
        Assert.False(shown("playgamebtn"));
    }

    [Fact]
    public void garage_shows_owned_helicopters_browses_and_selects()
    {
        // Helicopter2 set to 1 marks the second helicopter owned; the third stays locked.
        menu(("Helicopter2", 1));
        run("Menu.helipressed");
        Assert.Equal(new[] { "heli2unlock", "heli3lock" }, new[] { "heli2lock", "heli2unlock", "heli3lock", "heli3unlock" }.Where(shown));
        Assert.Equal(new[] { "helicopters[0]", "helirightbtn" }, models.Where(shown));

        run("Menu.helirightpressed");
        Assert.Equal(new[] { "helicopters[1]", "helirightbtn", "helileftbtn" }, models.Where(shown));
        // From index 1, two presses stop at index 2, so browsing does not pass the last model; the
        // three left presses likewise stop at 0.
        run("Menu.helirightpressed", "Menu.helirightpressed");
        Assert.Equal(new[] { "helicopters[2]", "helileftbtn" }, models.Where(shown));
        run("Menu.helileftpressed", "Menu.helileftpressed", "Menu.helileftpressed");
        Assert.Equal(new[] { "helicopters[0]", "helirightbtn" }, models.Where(shown));

        run("Menu.selecthelicopterpressed 1");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedHelicopter"));
        // Names are interleaved per index as button, text, so the expected order means only index
        // 1 shows selected text and the others offer select.
        Assert.Equal(new[] { "heliselectbtns[0]", "heliselectedtext[1]", "heliselectbtns[2]" }, Enumerable.Range(0, 3).SelectMany(i => new[] { "heliselectbtns[" + i + "]", "heliselectedtext[" + i + "]" }).Where(shown));
    }

    [Fact]
    public void buying_spends_the_price_then_owns_and_selects()
    {
        menu(("Coins", 1200));
        // Buying index 1 from 1200 coins leaves 200, so its price is 1000; the helicopter is owned
        // and selected at once.
        string bought = run("Menu.helipressed", "Menu.purchasehelicopterpressed 1");
        Assert.Contains("cointext shows 200", bought);
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Helicopter2"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedHelicopter"));
        Assert.True(shown("heli2unlock"));
        Assert.True(shown("heliselectedtext[1]"));
    }

    [Fact]
    public void buying_with_too_few_coins_or_another_index_changes_nothing()
    {
        menu(("Coins", 1200));
        // Index 2 costs more than 1200, so the low coin panel appears instead.
        run("Menu.purchasehelicopterpressed 2");
        Assert.True(shown("lowcoinpanel"));

        // Indexes 0 and 3 are not for sale; coins stay 1200 and no ownership or selection key is
        // written.
        run("Menu.purchasehelicopterpressed 0", "Menu.purchasehelicopterpressed 3");
        Assert.Equal(1200, PlayerPrefs.GetInt("Coins"));
        Assert.DoesNotContain(new[] { "Helicopter2", "Helicopter3", "SelectedHelicopter" }, PlayerPrefs.HasKey);
    }

    [Fact]
    public void music_and_sound_switch_and_survive_a_restart()
    {
        menu();
        run("Menu.musicpressed", "Menu.soundpressed");
        Assert.Equal(new[] { "musicoffbtn", "soundoffbtn" }, new[] { "musiconbtn", "musicoffbtn", "soundonbtn", "soundoffbtn" }.Where(shown));
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));

        // Restarting keeps this test's PlayerPrefs file, so the saved zeros load as silent
        // sources.
        menu();
        Assert.Equal(0f, component<AudioSource>("musicaudiosource").volume);
        Assert.Equal(0f, component<AudioSource>("soundaudiosource").volume);

        run("Menu.musicpressed", "Menu.soundpressed");
        Assert.Equal(0.5f, component<AudioSource>("musicaudiosource").volume);
        Assert.Equal(1f, component<AudioSource>("soundaudiosource").volume);
    }

    [Fact]
    public void credits_show_and_buttons_click()
    {
        menu();
        string said = run("Menu.creditpressed", "Menu.buttonsoundpressed");
        Assert.True(shown("creditspanel"));
        Assert.Contains("soundaudiosource plays buttonsound", said);
    }

    [Fact]
    public void links_open_their_urls()
    {
        menu();
        // Each press prints one opened line in press order; feedback opens a mail link carrying a
        // subject.
        string said = run("Menu.rateuspressed", "Menu.facebookpressed", "Menu.twitterpressed", "Menu.privacypressed", "Menu.feedbackpressed");
        Assert.Equal(new[]
        {
            "opened https://example.com/rate",
            "opened https://example.com/facebook",
            "opened https://example.com/twitter",
            "opened https://example.com/privacy",
            "opened mailto:feedback@gamestudio.example?subject=Feedback%20Email&body=",
        }, lines(said));
    }

    [Fact]
    public void exit_returns_on_no_and_ends_the_program_on_yes()
    {
        // This run reads commands from standard input through Main; an unknown command is reported
        // and skipped, and yes quits before the last line is read.
        Console.SetIn(new StringReader("wait 5\nMenu.exitpressed\nMenu.nopressed\nNothing.here\nMenu.exitpressed\nMenu.yespressed\nMenu.exitpressed\n"));
        Game.Main();
        string[] said = lines(run());
        Assert.Contains("unknown: Nothing.here", said);
        Assert.Equal(new[] { "exitpanel shown", "exitpanel hidden", "exitpanel shown", "quit" }, said.Where(line => line.StartsWith("exitpanel") || line == "quit"));
        Assert.Equal("quit", said.Last());
    }

    [Fact]
    public void play_activates_gameplay_once_the_bar_is_full()
    {
        menu();
        // After 6.9 s of loading scene 2 is still absent; the next 0.5 s activates it and hides
        // the banner.
        string loading = run("Menu.selectmissionpressed 0", "Menu.playgamepressed", "wait 6.9");
        Assert.Contains("loadingpanel shown", loading);
        Assert.Contains("video ad shown", loading);
        Assert.DoesNotContain("scene 2 loaded", loading);

        string loaded = run("wait 0.5");
        Assert.Contains("scene 2 loaded", loaded);
        Assert.Contains("banner ad hidden", loaded);
    }
}
