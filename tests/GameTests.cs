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
}
