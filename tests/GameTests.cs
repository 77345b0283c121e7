using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    PlayerController player;
    GameController game;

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
        EnemyController enemy = Host.objects.Select(go => go.GetComponent<EnemyController>()).First(e => e != null && !e.gameObject.activeSelf);
        enemy.setLane(lane, TrafficGenerator.lanePositions[lane]);
        enemy.transform.position = new Vector3(enemy.transform.position.x, player.transform.position.y + aheadY, 0);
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
        Assert.Equal(8f, player.currentSpeed, 1);
        Assert.Equal(("Speed: 80", "Distance: 0.03", "+$3"), (Play.Text("speed"), Play.Text("distance"), Play.Text("money")));
        Play.Run("touch 100", "wait 0.1");
        Assert.NotNull(Play.Find("lights"));
        Assert.True(player.transform.FindChild("skid_left").GetComponent<TrailRenderer>().enabled);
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
            Assert.InRange(active.Count, 0, 5);
            foreach (EnemyController e in active.Where(e => seen.Add(e)))
            {
                Assert.InRange(e.transform.position.y - player.transform.position.y, 30, 50);
                Assert.Contains(e.transform.position.x, TrafficGenerator.lanePositions);
            }
            thiefMarked |= active.Any(e => e.isThief && e.thiefMark.gameObject.activeSelf);
            returned += seen.RemoveWhere(e => !e.gameObject.activeSelf);
        }
        Assert.True(thiefMarked && returned > 0);
    }

    [Fact]
    public void BlockedCarSwitchesLeftOrFollows()
    {
        Start();
        EnemyController slow = Enemy(2, 20), blocked = Enemy(2, 18.3f), follower = Enemy(0, 20);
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
        Assert.True(Play.Find("camera_track").transform.position.y > player.transform.position.y + 6.5f);
        Play.Run("wait 0.2");
        Assert.NotNull(Play.Find("game_over"));
        Assert.Equal(1400, PrefsHelper.GetMoney());
        Assert.Equal("com.ixmelix.unity.NativeHandler.showInterstitial()", Host.Log.Last());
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
        Assert.Equal("+$202", Play.Text("money"));
    }
}
