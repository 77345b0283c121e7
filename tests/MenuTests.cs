/*
 * Drives the main menu (level 0) and car select (level 1) through Play clicks and keys. The tests
 * check the loaded level, the saved prefs and Host.Log, where each device call is logged as class
 * name, method and arguments behind the prefix Bridge holds. Both constructors clear PlayerPrefs,
 * so openings, money and choices start fresh in every test.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    const string Bridge = "com.ixmelix.unity.NativeHandler.";

    public MainMenuTests() { PlayerPrefs.DeleteAll(); }

    [Fact]
    public void PlayLoadsCarSelect()
    {
        Play.Level(0);
        Play.Run("click play");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void MoreGamesOpensThePromotersAppOrTheDefaultSearch()
    {
        Play.Level(0);
        // The 0.1-second wait lets the online data arrive before the click. Log[0] is checked
        // again after the reload, so loading a level starts a fresh log.
        Play.Run("wait 0.1", "click more_games");
        Assert.Equal(Bridge + "goToUrl(market://details?id=com.example.moreapps&referrer=utm_source%3Dmore_apps%26utm_medium%3Dunity)", Host.Log[0]);
        Play.Level(0, online: false);
        Play.Run("click more_games");
        // When offline, the link falls back to the publisher search.
        Assert.Equal(Bridge + "goToUrl(market://search?q=pub:examplepublisher)", Host.Log[0]);
    }

    [Fact]
    public void WebOpensThePublishersSite()
    {
        Play.Level(0);
        Play.Run("click web");
        Assert.Equal(Bridge + "goToUrl(http://publisher.example?os=android)", Host.Log[0]);
    }

    [Fact]
    public void EscapeQuitsAndKeepsPlayerPrefs()
    {
        string file = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        Play.Level(0);
        Play.Run("key escape");
        // The variable and QuitCalled are reset before the assertion, so later tests neither write
        // this file nor see a quit.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
        Host.QuitCalled = false;
        Assert.Contains("game_openings_count=1", File.ReadAllLines(file));
    }

    [Fact]
    public void IconAdShowsOnceLoadedAndOpensItsApp()
    {
        Play.Level(0);
        Assert.Equal(0, Play.Find("ad").GetComponent<RawImage>().color.a);
        Play.Run("wait 0.1", "click ad");
        RawImage ad = Play.Find("ad").GetComponent<RawImage>();
        // The ad becomes visible only once its image has loaded, and its texture carries the file
        // name that WWW gives it.
        Assert.Equal((1f, "com.example.iconapp_400.png"), (ad.color.a, ad.texture.name));
        Assert.Equal(Bridge + "goToUrl(market://details?id=com.example.iconapp&referrer=utm_source%3Dicon_ad%26utm_medium%3Dcom.example.trafficracer)", Host.Log[0]);
    }

    [Fact]
    public void IconAdOfflineStaysHiddenAndIgnoresClicks()
    {
        Play.Level(0, online: false);
        Play.Run("wait 0.1", "click ad");
        Assert.Equal(0, Play.Find("ad").GetComponent<RawImage>().color.a);
        // When offline, the ad stays transparent and a click logs nothing.
        Assert.Empty(Host.Log);
    }

    [Theory]
    [InlineData("ok")]
    [InlineData("cancel")]
    public void RatingDialogShowsFromTheSixthStartUntilAnswered(string answer)
    {
        // Openings are kept in PlayerPrefs across loads within the test, so the first five loads
        // show no dialog and the sixth does.
        for (int start = 1; start <= 5; start++)
        {
            Play.Level(0);
            Assert.Null(Play.Find("rating_dialog"));
        }
        Play.Level(0);
        Play.Run("click " + answer);
        // Only ok reaches the bridge; either answer keeps the dialog away on the next start.
        Assert.Equal(answer == "ok" ? 1 : 0, Host.Log.Count);
        Play.Level(0);
        Assert.Null(Play.Find("rating_dialog"));
    }

    [Fact]
    public void ChosenOptionTurnsGreenAndIsKept()
    {
        Play.Level(0);
        Play.Run("click on_screen");
        Play.Level(0);
        // The choice survives a reload and marks its button green and the other button white.
        Assert.Equal(1, PrefsHelper.GetSteeringTypeIndex());
        Assert.Equal(new Color(0.18f, 1f, 0.63f), Play.Find("on_screen").GetComponent<Image>().color);
        Assert.Equal(Color.white, Play.Find("tilt").GetComponent<Image>().color);
    }

    [Fact]
    public void CanvasChildrenScaleWithTheScreenButNoScaleTagged()
    {
        UnityEngine.Screen.width = 400;
        Play.Level(0);
        UnityEngine.Screen.width = 1280;
        // The width is read at load: 400 / 1280 * 0.8 = 0.25. Resetting the width to 1280
        // afterwards keeps later tests at that width.
        Assert.Equal(400 / 1280f * 0.8f, Play.Find("play").transform.localScale.x, 5);
        Assert.Equal(1, Play.Find("web").transform.localScale.x);
    }

    [Fact]
    public void NativeHandlerReachesTheDeviceBridge()
    {
        Host.Log.Clear();
        NativeHandlerV2.ShowInterstitialAd();
        NativeHandlerV2.ShowExitInterstitial();
        NativeHandlerV2.ShowBannerAd();
        NativeHandlerV2.HideBannerAd();
        // Only the two interstitial calls are logged; the banner calls do not reach the bridge.
        Assert.Equal(new[] { Bridge + "showInterstitial()", Bridge + "showExitInterstitial()" }, Host.Log);
    }
}

public class CarSelectTests
{
    public CarSelectTests() { PlayerPrefs.DeleteAll(); }

    [Fact]
    public void NextAndPreviousWrapAndShowTheCar()
    {
        Play.Level(1);
        // Car 0 is unlocked from the start: its cost reads unlocked, the play button shows and
        // there is no lock.
        Assert.Equal(("unlocked", true, null), (Play.Text("cost"), Play.Find("play") != null, Play.Find("lock")));
        Play.Run("click previous", "wait 2");
        // Previous from car 0 wraps to car 4, the last, and next wraps back to 0.
        Assert.Equal(4, CarSelectMenuController.selectedCarIndex);
        Assert.Equal(("cost: $20000", 5f, 3f), (Play.Text("cost"), Play.Find("speed").GetComponent<Slider>().value, Play.Find("life").GetComponent<Slider>().value));
        Assert.Equal(-16, Play.Find("car_holder").transform.position.y, 1);
        Assert.NotNull(Play.Find("buy"));
        Assert.NotNull(Play.Find("lock"));
        Play.Run("click next");
        Assert.Equal(0, CarSelectMenuController.selectedCarIndex);
    }

    [Fact]
    public void BuyNeedsEnoughMoney()
    {
        PrefsHelper.SetMoney(2500);
        Play.Level(1);
        Play.Run("click next", "click next", "click buy");
        // Car 2 costs more than 2500, so nothing changes; buying car 1 then leaves $500, which
        // makes its price 2000.
        Assert.Equal(("Not enough money!", "$2500", false), (Play.Text("message"), Play.Text("money"), PrefsHelper.IsCarUnlocked(2)));
        Play.Run("click ok");
        Assert.Null(Play.Find("purchase_dialog"));
        Play.Run("click previous", "click buy");
        Assert.Equal(("Car purchased!", "$500", "unlocked"), (Play.Text("message"), Play.Text("money"), Play.Text("cost")));
        Assert.True(PrefsHelper.IsCarUnlocked(1));
    }

    [Fact]
    public void PlayLoadsTheGameAndBackOrEscapeTheMenu()
    {
        Play.Level(1);
        Play.Run("click play");
        Assert.Equal(2, Application.loadedLevel);
        Play.Level(1);
        Play.Run("click back");
        Assert.Equal(0, Application.loadedLevel);
        Play.Level(1);
        Play.Run("key escape");
        Assert.Equal(0, Application.loadedLevel);
    }
}
