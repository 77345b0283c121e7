/*
 * Runs one race. Awake instantiates the car chosen in the selection menu and wires it into the
 * terrain, traffic, camera and sound components. The game then waits in READY with time stopped
 * until a touch or click resumes it. changeState sets Time.timeScale, the menus and the pause
 * button for each state. Bonus events and distance feed moneyTotal, which UpdateUI recomputes
 * every second and GAME_OVER saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameController : MonoBehaviour {

    public enum State { STARTED, READY, RESUMED, PAUSED, GAME_OVER }

    public bool isInTestMode;
    public Transform[] playerCars;
    public PlayerController playerController;
    public TerrainController terrainController;
    public TrafficGenerator trafficGenerator;
    public SoundManager soundManager;
    public CameraFollow cameraController;
    public GameObject steeringControls;


    public RectTransform menuPause;
    public RectTransform menuGameOver;

    public Text lblSpeed;
    public Text lblDistance;
    public Text lblMoney;
    public Text lblLifeCount;
    public GameObject lblGetReady;

    public GameObject btnPause;


    public UIMessage message;
    public UIMessage warningMessage;


    private State state;
    private int bonusScore;

    /// <summary>
    /// Holds the value UpdateUI last computed. GAME_OVER saves this value, so it can lag the final
    /// distance by up to a second.
    /// </summary>
    private int moneyTotal;


    public bool rightCtrlDown;
    public bool leftCtrlDown;

    public bool gasPressed;
    public bool brakePressed;

    public float closeOvertakeDistance = 1f;

    void Awake()
    {
        changeState(State.STARTED);

        lblSpeed.text = "Speed: 0";
        lblGetReady.SetActive(false);

        btnPause.SetActive(false);
        steeringControls.SetActive(PrefsHelper.GetSteeringType() == PrefsHelper.SteeringType.ON_SCREEN);

        // Indexed by the static selection from CarSelectMenuController, so playerCars needs an
        // entry for every car index.
        Transform _player = (Transform)Instantiate(playerCars[CarSelectMenuController.selectedCarIndex].transform);
        playerController = _player.GetComponent<PlayerController>();

        terrainController.playerController = playerController;
        trafficGenerator.playerController = playerController;

        playerController.soundManager = soundManager;
        playerController.gameController = this;
        playerController.isInTestMode = isInTestMode;

        cameraController.trackObject = playerController;

        lblLifeCount.text = ""+playerController.lifesCount;

        // Refreshes distance and money once per second, starting after the first second.
        InvokeRepeating("UpdateUI", 1, 1); 

        // STARTED runs before the player exists and only stops time. READY has to come after the
        // car is created, because it calls playerController.Pause.
        changeState(State.READY);
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        // Speed is shown as currentSpeed × 10, rounded, so 8.46 shows as 85.
        lblSpeed.text = "Speed: " + Mathf.RoundToInt(playerController.currentSpeed * 10); 
    }

    public void CloseOvertakeDone(float playerSpeed)
    {
        // The gate uses the speed passed in, but the amount uses the player's current speed: above
        // 10 gives 400, otherwise 200. A current speed of 9 gives 200.
        if (playerSpeed > 8)
        {
            int score = playerController.currentSpeed > 10 ? 400 : 200;
            bonusScore += score;
            message.ShowMessage("+" + score);
        }
    }
  
    public void ThiefBusted()
    {
        int score = playerController.currentSpeed > 10 ? 400 : 200;
        bonusScore += score;
        message.ShowMessage("+ $" + score);
    }

    public void LifeLostMessage()
    {
        warningMessage.ShowMessage("Ups! Life lost");
        lblLifeCount.text = ""+playerController.lifesCount;
    }

    void Update()
    {
        // Escape pauses from any state except GAME_OVER, READY included.
        if(Input.GetKeyDown(KeyCode.Escape) && state != State.GAME_OVER) 
            changeState(State.PAUSED);

        if(state != State.READY)
            return;

         // Only READY gets this far. The first touch or left click starts the race.
         if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
         {
             lblGetReady.SetActive(false);
             changeState(State.RESUMED);
         }
    }


    void UpdateUI()
    {
        lblDistance.text = "Distance: "+System.Math.Round(playerController.currentDistance,2);

        // A bonus of 400 with a distance of 12.34 gives 400 + 1234 = 1634.
        moneyTotal = bonusScore + Mathf.RoundToInt(playerController.currentDistance * 100);

        lblMoney.text = "+$" + moneyTotal;
    }

    void Reset()
    {
        playerController.Reset();
        terrainController.Reset();
    }

    public void OnPlayerDestroyed()
    {
        StartCoroutine("WaitForGameOver");
    }

    IEnumerator WaitForGameOver()
    {
        // WaitForSeconds uses scaled time, so the delay only runs out while the game is running.
        yield return new WaitForSeconds(1.5f);
        changeState(State.GAME_OVER);
    }


    private void changeState(State state)
    {
        this.state = state;

        switch (state)
        {
            case State.STARTED:
                Time.timeScale = 0;

                break;

            case State.READY:
                Time.timeScale = 0;
                lblGetReady.SetActive(true);
                playerController.Pause();
                break;

            case State.RESUMED:
                Time.timeScale = 1;
                menuPause.gameObject.SetActive(false);
                menuGameOver.gameObject.SetActive(false);
                btnPause.SetActive(true);

                playerController.Resume();
                break;

            case State.PAUSED:
                Time.timeScale = 0;
                playerController.Pause();
                menuPause.gameObject.SetActive(true);
                btnPause.SetActive(false);
                break;

            case State.GAME_OVER:
                Time.timeScale = 0;
                // Adds this run's earnings to the saved money when entering game over.
                PrefsHelper.AddMoney(moneyTotal);
                menuGameOver.gameObject.SetActive(true);


                btnPause.SetActive(false);
                
                NativeHandlerV2.ShowInterstitialAd();
                break;
        }
    }

    public void OnPauseClicked()
    {
        changeState(State.PAUSED);
    }

    public void OnResumeClicked()
    {
        changeState(State.RESUMED);
    }

    public void OnRestartClicked()
    {
        // Time.timeScale persists across scene loads, so it is set back to 1 before reloading.
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
    }

    public void OnQuitClicked()
    {
        Time.timeScale = 1;  
        NativeHandlerV2.ShowInterstitialAd();  
        Application.LoadLevel(0);    
    }

    /// <summary>
    /// These flags are only written here, for other components to read.
    /// </summary>
    public void OnCtrlRightDown()
    {
        rightCtrlDown = true;
    }

    public void OnCtrlRightUp()
    {
        rightCtrlDown = false;
    }

    public void OnCtrlLeftDown()
    {
        leftCtrlDown = true;
    }

    public void OnCtrlLeftUp()
    {
        leftCtrlDown = false;
    }

    public void OnGasPedalPressed()
    {
        gasPressed = true;
    }

    public void OnBrakePedalPressed()
    {
        brakePressed = true;
    }

    public void OnPedalReleased()
    {
        gasPressed = false;
        brakePressed = false;
    }
}
