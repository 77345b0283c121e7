/*
 * Car selection screen for five cars. Next and previous wrap selectedCarIndex through 0–4. They
 * then refresh the stat sliders, the cost label and the buy/play buttons from the per-car arrays
 * and the saved unlock state. Update eases carHolder toward the selected car's position. The
 * static selectedCarIndex outlives the scene, and GameController.Awake reads it to pick the player
 * car.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSelectMenuController : MonoBehaviour {

    public static int selectedCarIndex = 0;

    public Transform carHolder;
    public float translateSpeed = 1f;
    /// <summary>
    /// positions, the stat arrays and cost must each have at least five entries, because the index
    /// runs from 0 to 4.
    /// </summary>
    public Vector3[] positions;

    public int[] speedParams;
    public int[] brakeParams;
    public int[] lifeParams;
    public int[] cost;

    public Slider speedSlider;
    public Slider brakeSlider;
    public Slider lifeSlider;

    public GameObject lockImage;
    public GameObject btnBuy;
    public GameObject btnPlay;
    public GameObject purchase_dialog;
    
    public Text costLabel;
    public Text moneyLabel;
    public Text purchaseMessageLabel;
    
    private bool shiftingCars = false;
    private Vector3 slerpTmp;

    void Start()
    {
        selectedCarIndex = 0;
        carHolder.position = positions[0];
        PrefsHelper.SetCarUnlocked(0); //first car is unlocked by default

        UpdateCarParams(); 
        UpdateCostLabel();
        UpdateMoneyLabel();
        UpdateUIElements();
    }

    
    void Update()
    {
         if(Input.GetKeyDown(KeyCode.Escape)) 
             OnBackClicked();

         // shiftingCars stays true after the first switch, so the holder keeps easing every frame
         // from then on.
         if (!shiftingCars)
             return;

        // Each frame closes about 5 × deltaTime of the remaining distance, for example 1/12 at 60
        // fps.
        slerpTmp = Vector3.Slerp(slerpTmp, positions[selectedCarIndex], 5f * Time.deltaTime);

        Vector3 t = slerpTmp;
        // The x coordinate is kept from carHolder, so only y and z move.
        t.x = carHolder.position.x;
        carHolder.position = t;
    }

    public void OnNextCarClicked()
    {
        if (++selectedCarIndex >= 5)
            selectedCarIndex = 0;

        slerpTmp = carHolder.position;

        shiftingCars = true;
        UpdateCostLabel();
        UpdateCarParams(); 
        UpdateUIElements();
    }

    public void OnPreviousCarClicked()
    {
        if (--selectedCarIndex < 0)
            selectedCarIndex = 4;

        slerpTmp = carHolder.position;

        shiftingCars = true;
        UpdateCostLabel();
        UpdateCarParams(); 
        UpdateUIElements();
    }

    public void OnPlayClicked()
    {
        // Relies on build order: the game scene comes right after this one, and the previous scene
        // comes right before it.
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void OnBackClicked()
    {
        Application.LoadLevel(Application.loadedLevel - 1);
    }

    public void OnBuyClicked()
    {
        int money = PrefsHelper.GetMoney();

        int carCost = cost[selectedCarIndex];

        // Having exactly enough money buys the car and leaves zero. With money 300 and cost 500
        // the result is −200, so the refusal message is shown.
        if((money - carCost) < 0)
            purchaseMessageLabel.text = "Not enough money!"; 
        else
        {
            purchaseMessageLabel.text = "Car purchased!";

            PrefsHelper.DeductMoney(cost[selectedCarIndex]);
            PrefsHelper.SetCarUnlocked(selectedCarIndex);
        }

        // The dialog opens for both outcomes. The labels and buttons are refreshed, so a car just
        // bought now shows Play.
        purchase_dialog.SetActive(true);

        UpdateCostLabel();
        UpdateMoneyLabel();
        UpdateUIElements();
    }

    public void OnOkClicked()
    {
        purchase_dialog.SetActive(false);
    }

    private void UpdateCarParams()
    {
        speedSlider.value = speedParams[selectedCarIndex];
        brakeSlider.value = brakeParams[selectedCarIndex];
        lifeSlider.value = lifeParams[selectedCarIndex];
    }

    private void UpdateUIElements()
    {
        if (PrefsHelper.IsCarUnlocked(selectedCarIndex))
        {
            btnBuy.SetActive(false);
            btnPlay.SetActive(true);
            lockImage.SetActive(false);
        }
        else
        {
            btnBuy.SetActive(true);
            btnPlay.SetActive(false);
            lockImage.SetActive(true);
        }
    }

    private void UpdateCostLabel()
    {
        if (!PrefsHelper.IsCarUnlocked(selectedCarIndex))
            costLabel.text = "cost: $" + cost[selectedCarIndex];
        else
            costLabel.text = "unlocked";
    }

    private void UpdateMoneyLabel()
    {
        moneyLabel.text = "$" + PrefsHelper.GetMoney();
    }
}
