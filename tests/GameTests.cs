/*
 * Plays the race level through Play commands and checks the car, traffic, road, camera, pause menu
 * and messages. The checks read fields directly, read UI through Play.Text and Play.Find, and read
 * sounds and device calls from Host.Log. Start loads the race, looks up the controllers and taps
 * to begin unless told not to. Enemy lets a test place cars from the idle pool at exact lanes and
 * distances.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    PlayerController player;
    GameController game;

    /// <summary>
    /// xUnit builds a new instance per test, so this runs before each one; the selected car index
    /// and the random seed are static and would otherwise carry over between tests.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Random.seed = 7;
        CarSelectMenuController.selectedCarIndex = 0;
    }

    void Start(bool race = true)
    {
        Play.Level(2);
        player = Object.FindObjectOfType<PlayerController>();
        game = Object.FindObjectOfType<GameController>();
        if (race) Play.Run("tap");
    }

    // A pooled car placed by the traffic's own lane setter, with the generator stopped so nothing else drives in.
    EnemyController Enemy(int lane, float aheadY, bool thief = false)
    {
        TrafficGenerator traffic = Object.FindObjectOfType<TrafficGenerator>();
        traffic.enabled = false;
        // First takes the earliest idle car in Host.objects order and throws if none is idle, so a
        // test can take only as many cars as the pool holds.
        EnemyController enemy = Host.objects.Select(go => go.GetComponent<EnemyController>()).First(e => e != null && !e.gameObject.activeSelf);
        enemy.setLane(lane, TrafficGenerator.lanePositions[lane]);
        enemy.transform.position = new Vector3(enemy.transform.position.x, player.transform.position.y + aheadY, 0);
        // Activating last means Host.Awaken runs on a car that already sits in its lane and spot.
        enemy.gameObject.SetActive(true);
        if (thief) enemy.SetThiefModeOn();
        return enemy;
    }

    [Fact]
    public void SelectedCarWaitsForATapToStart()
    {
        CarSelectMenuController.selectedCarIndex = 2;
        Start(race: false);
        Play.Run("wait 1");
        Assert.Equal(("car_2(Clone)", "Speed: 0", "2", 0f), (player.name, Play.Text("speed"), Play.Text("lives"), player.transform.position.y));
        Assert.NotNull(Play.Find("get_ready"));
        Play.Run("tap", "wait 1");
        Assert.Null(Play.Find("get_ready"));
        Assert.True(player.transform.position.y > 2.9f);
    }

    [Fact]
    public void TouchesDriveWithinTheSpeedRules()
    {
        Start();
        Play.Run("touch 1000", "wait 5");
        // Five seconds of this touch bring speed to 8, which the readout shows as 80, ten times
        // currentSpeed.
        Assert.Equal(8f, player.currentSpeed, 1);
        Assert.Equal(("Speed: 80", "Distance: 0.03", "+$3"), (Play.Text("speed"), Play.Text("distance"), Play.Text("money")));
        Assert.Equal(1.6f, player.audio.pitch, 2);
        player.gearRatio = new[] { 5, 8 };
        Play.Run("wait 0.1");
        // With gears 5 and 8 the pitch follows (speed - 5) / 3 + 1, so speed 8 gives 2, against
        // 1.6 with the default gears.
        Assert.Equal((player.currentSpeed - 5) / 3 + 1, player.audio.pitch, 2);
        Play.Run("touch 100", "wait 0.1");
        Assert.NotNull(Play.Find("lights"));
        Assert.True(player.transform.FindChild("skid_left").GetComponent<TrailRenderer>().enabled);
        // Single passes only when the log holds exactly one entry, so the skid sound plays once,
        // not every frame.
        Assert.Equal("sound: tire_skid", Host.Log.Single());
        Play.Run("wait 3");
        Assert.Equal(3f, player.currentSpeed);
        Play.Run("untouch", "wait 1");
        Assert.Equal((3f, null), (player.currentSpeed, Play.Find("lights")));
    }

    [Fact]
    public void CoastingSlowsDownOnlyAboveFour()
    {
        Start();
        player.currentSpeed = 4.2f;
        Play.Run("wait 0.2");
        // Going from 4.2 to 4.1 in 0.2 seconds is a loss of 0.5 per second, while 3.9 stays put,
        // so coasting slows the car only above 4.
        Assert.Equal(4.1f, player.currentSpeed, 2);
        player.currentSpeed = 3.9f;
        Play.Run("wait 0.2");
        Assert.Equal(3.9f, player.currentSpeed);
    }

    [Fact]
    public void RoadEdgeStopsTheCarWithOneFenceSoundAndSlowsIt()
    {
        Start();
        player.currentSpeed = 5;
        Play.Run("tilt 1", "wait 1", "tilt 0");
        // A full second of right tilt leaves x at exactly 1.6 and logs one fence sound, so the
        // edge clamps the car and the hit sounds once.
        Assert.Equal(1.6f, player.transform.position.x);
        Assert.InRange(player.currentSpeed, 3.1f, 4.4f);
        Assert.Equal("sound: fence_hit", Host.Log.Single());
    }

    [Fact]
    public void OnScreenControlsSteerWhenChosen()
    {
        PrefsHelper.SetSteering(1);
        Start();
        Play.Run("tilt -1", "press gas", "press right", "wait 0.3", "release right", "release gas", "tilt 0");
        Assert.NotNull(Play.Find("steering_controls"));
        // With the tilt held at -1, x above 1 shows that the right button, not the tilt, steers in
        // this mode.
        Assert.True(player.currentSpeed > 3.2f && player.transform.position.x > 1, player.currentSpeed + " " + player.transform.position.x);
        PrefsHelper.SetSteering(0);
        Start();
        Assert.Null(Play.Find("steering_controls"));
    }

    [Fact]
    public void TestModeDrivesByArrowKeys()
    {
        Scenes.testMode = true;
        Start();
        // The flag is static, so it is cleared at once; the arrow keys still drive afterwards
        // because the mode is taken while the level starts.
        Scenes.testMode = false;
        Play.Run("hold uparrow", "hold leftarrow", "wait 0.3", "let uparrow", "let leftarrow");
        Assert.True(player.currentSpeed > 3.2f && player.transform.position.x < 0);
    }

    [Fact]
    public void TrafficSpawnsAheadOnLanesAndReturnsToThePool()
    {
        Start();
        var seen = new System.Collections.Generic.HashSet<EnemyController>();
        bool thiefMarked = false;
        int returned = 0;
        for (int frame = 0; frame < 1200; frame++)
        {
            Play.Run("wait 0.0167");
            var active = Host.objects.Select(go => go.GetComponent<EnemyController>()).Where(e => e != null && e.gameObject.activeInHierarchy).ToList();
            Assert.InRange(active.Count, 0, 4);
            // seen.Add is true only on a car's first sighting, so the spawn checks run once per
            // appearance: 30 to 50 ahead and exactly on a lane x.
            foreach (EnemyController e in active.Where(e => seen.Add(e)))
            {
                Assert.InRange(e.transform.position.y - player.transform.position.y, 30, 50);
                Assert.Contains(e.transform.position.x, TrafficGenerator.lanePositions);
            }
            thiefMarked |= active.Any(e => e.isThief && e.thiefMark.gameObject.activeSelf);
            // RemoveWhere counts the cars that went idle and forgets them, so a pooled car that
            // comes back is checked again as a new spawn.
            returned += seen.RemoveWhere(e => !e.gameObject.activeSelf);
        }
        Assert.True(thiefMarked && returned > 0);
    }

    [Fact]
    public void BlockedCarSwitchesLeftOrFollows()
    {
        Start();
        EnemyController slow = Enemy(2, 20), blocked = Enemy(2, 18.3f), follower = Enemy(0, 20);
        // This car starts 1.7 behind the follower on lane 0, at speed 7 against the follower's 5;
        // the last check expects it to end at 5 instead of passing.
        Enemy(0, 18.3f).velocityY = 7;
        slow.velocityY = follower.velocityY = 5;
        Play.Run("wait 1");
        Assert.InRange(blocked.transform.position.x - TrafficGenerator.lanePositions[1], -0.05f, 0.05f);
        Assert.Equal(5f, Host.objects.Select(go => go.GetComponent<EnemyController>()).First(e => e != null && e.transform.position.x < -1.3f && e != follower).velocityY);
    }

    [Fact]
    public void ThiefHitGivesABonusAndOtherCarsCostLivesThenTheRace()
    {
        PrefsHelper.SetMoney(1000);
        Start();
        player.currentSpeed = 11;
        EnemyController thief = Enemy(2, 1, thief: true);
        Play.Run("wait 0.1");
        Assert.False(thief.gameObject.activeSelf);
        Assert.Equal(("+ $400", "sound: crash"), (Play.Text("message"), Host.Log.Single()));
        Assert.NotNull(Play.Find("explosion(Clone)"));
        Enemy(2, 1);
        Play.Run("wait 0.1");
        Assert.Equal(("Ups! Life lost", "0", 3f), (Play.Text("warning"), Play.Text("lives"), player.currentSpeed));
        Enemy(2, 1);
        Play.Run("wait 1.4");
        Assert.Null(Play.Find("game_over"));
        // Between 1.4 and 1.6 seconds after the last crash, the camera track runs on past the
        // player before the game over screen appears.
        Assert.True(Play.Find("camera_track").transform.position.y > player.transform.position.y + 6.5f);
        Play.Run("wait 0.2");
        Assert.NotNull(Play.Find("game_over"));
        // The 1000 plus the 400 thief bonus is saved, and the game over shows an interstitial
        // through the device bridge.
        Assert.Equal(1400, PrefsHelper.GetMoney());
        Assert.Equal("com.ixmelix.unity.NativeHandler.showInterstitial()", Host.Log.Last());
        Play.Run("key escape");
        Assert.Null(Play.Find("pause_menu"));
    }

    [Fact]
    public void CloseOvertakeGivesABonusOncePerCar()
    {
        Start();
        player.currentSpeed = 9;
        player.transform.position = new Vector3(0.75f, 0, 0);
        EnemyController passed = Enemy(3, 3);
        passed.velocityY = 3;
        Play.Run("wait 1");
        Assert.Equal("+200", Play.Text("message"));
        Play.Run("wait 1");
        // $202 after another second, rather than $402, shows that the same car pays its 200 only
        // once.
        Assert.Equal("+$202", Play.Text("money"));
    }

    [Fact]
    public void RoadPartsAreRecycledAheadAsARing()
    {
        Start();
        TerrainPart[] parts = Object.FindObjectOfType<TerrainController>().terrainParts;
        Assert.Equal((0f, 20f, 40f), (parts[0].transform.position.y, parts[1].transform.position.y, parts[2].transform.position.y));
        player.currentSpeed = 30;
        Play.Run("wait 2");
        // At 30 per second for two seconds the car nears 60, so the rear part jumps from 0 to 60,
        // 20 past the front part at 40, while the other two stay.
        Assert.Equal((60f, 20f, 40f), (parts[0].transform.position.y, parts[1].transform.position.y, parts[2].transform.position.y));
        Assert.Equal((true, true, true), (parts[0].gameObject.activeSelf, parts[1].gameObject.activeSelf, parts[2].gameObject.activeSelf));
    }

    [Fact]
    public void RoadOfOnePartIsAnErrorAndTurnsOff()
    {
        Start();
        TerrainController road = new GameObject("road").AddComponent<TerrainController>();
        road.terrainParts = new TerrainPart[1];
        Play.Run("wait 0.1");
        // terrainParts is set after AddComponent has already called Host.Awaken, yet the one-part
        // error is logged, so the check runs later, within the 0.1-second wait.
        Assert.False(road.gameObject.activeSelf);
        Assert.Equal("error: there must be at least 2 terrain parts", Host.Log.Single());
    }

    [Fact]
    public void CameraFollowsTheTrackAndZoomsBySpeed()
    {
        Start();
        Camera camera = Object.FindObjectOfType<Camera>();
        Play.Run("wait 1.1");
        Assert.Equal(4f, camera.orthographicSize, 2);
        // The expected y is the track's y - 3.5 + 3.5 * 0.8 * 0.5, which is 2.1 below the track.
        Assert.Equal(Play.Find("camera_track").transform.position.y - 3.5f + 3.5f * 0.8f * 0.5f, camera.transform.position.y, 2);
        player.currentSpeed = 9;
        Play.Run("wait 1.1");
        Assert.Equal(5f, camera.orthographicSize, 2);
    }

    [Fact]
    public void PauseFreezesAndItsMenuResumesRestartsOrQuits()
    {
        Start();
        Play.Run("key escape", "wait 1");
        float y = player.transform.position.y;
        Assert.Equal((0f, y), (Time.timeScale, player.transform.position.y));
        Play.Run("click resume", "wait 1");
        Assert.True(player.transform.position.y > y + 2.9f);
        Play.Run("click pause", "click restart");
        // Restart builds a new player, so it is looked up again; the new player waits at the start
        // screen at y 0.
        Assert.Equal(("Tap to start", 0f), (Play.Text("get_ready"), Object.FindObjectOfType<PlayerController>().transform.position.y));
        Play.Run("key escape", "click quit");
        Assert.Equal((0, 1f, "com.ixmelix.unity.NativeHandler.showInterstitial()"), (Application.loadedLevel, Time.timeScale, Host.Log.Last()));
    }

    [Fact]
    public void MessageShowsAtOnceAndFadesOut()
    {
        Start();
        Text label = Play.Find("message").GetComponent<Text>();
        Assert.Equal(0, label.color.a);
        label.GetComponent<UIMessage>().ShowMessage("hello");
        Assert.Equal(1, label.color.a);
        Play.Run("wait 0.5");
        // The label is full at once, about half after 0.5 seconds and gone by 1.1 seconds, so the
        // fade takes roughly a second.
        Assert.Equal(0.5f, label.color.a, 1);
        Play.Run("wait 0.6");
        Assert.Equal(0, label.color.a);
    }

    [Fact]
    public void SkidTrailsAndExplosionsGoOnTheirLayers()
    {
        Start();
        Renderer skid = player.transform.FindChild("skid_right").GetComponent<TrailRenderer>();
        Assert.Equal(("skids", 1), (skid.sortingLayerName, skid.sortingOrder));
        ParticleSystem explosion = player.InstantiateExplosion(player.explosionEffect, new Vector3(1, 2, 0));
        Assert.Equal(("particles", 0.5f), (explosion.renderer.sortingLayerName, explosion.transform.position.z));
        Play.Run("wait 0.9");
        Assert.NotNull(Play.Find("explosion(Clone)"));
        Play.Run("wait 0.2");
        // The explosion clone lasts between 0.9 and 1.1 seconds.
        Assert.Null(Play.Find("explosion(Clone)"));
    }
}
