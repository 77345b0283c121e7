/*
 * Drives one traffic vehicle. Each Update moves it forward at velocityY, slides it sideways while
 * it is switching lanes, asks TrafficGenerator to remove it once it is too far behind or ahead of
 * the player, and checks for a vehicle just ahead. A blocked car either moves one lane left, at
 * most once, or matches the blocker's speed and stops checking. setLane records the lane that the
 * left-switch logic depends on, and Reset clears the per-vehicle flags.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class EnemyController : MonoBehaviour
{

    /// <summary>
    /// Child transforms found by name in Awake. front and left are the ray origins for the
    /// detection checks.
    /// </summary>
    private Transform back;
    private Transform front;
    private Transform left;
    private Transform right;

    public Transform thiefMark;

    public float velocityY = 5f;
    public float velocityX = 2f;

    public PlayerController playerController;
    public TrafficGenerator trafficGenerator;

    private float length;
    private float takeActionAtDistance = 10f;

    public enum State { NORMAL, SWITCHING_RIGHT, SWITCHING_LEFT }

    public State state;

    private int currentLane;
    private float switchingTargetX;

    private bool isActionTaken;
    public bool isCloseOvertaken;

    public bool isThief;

    private bool hitDetected;

    void Awake()
    {

        back = transform.FindChild("back");
        front = transform.FindChild("front");
        left = transform.FindChild("left");
        right = transform.FindChild("right");
        thiefMark = transform.FindChild("thief");

        // The thief marker stays hidden until SetThiefModeOn is called.
        thiefMark.gameObject.SetActive(false);
    }


    void Start()
    {
        length = front.position.y - back.position.y;
    }

    public void SetThiefModeOn()
    {
        isThief = true;
        thiefMark.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the flags set by detection and by thief mode and returns to NORMAL. velocityY and the
    /// lane are left as they are.
    /// </summary>
    public void Reset()
    {
        isActionTaken = false;
        isCloseOvertaken = false;
        isThief = false;
        hitDetected = false;
        thiefMark.gameObject.SetActive(false);
        state = State.NORMAL;
    }

    void TakeAction()
    {
   }

    void Update()
    {
        UpdateVehiclePosition();

        DetectOtherVehicles();

    }

    private void UpdateVehiclePosition()
    {
        float translateX = 0;

        if (state == State.SWITCHING_RIGHT)
        {
            // The check runs before the move, so the frame that ends a switch still shifts the car
            // one more step.
            if (transform.position.x >= switchingTargetX)
                changeState(State.NORMAL);

            translateX = velocityX * Time.deltaTime;
        }
        else if (state == State.SWITCHING_LEFT)
        {
            if (transform.position.x <= switchingTargetX)
                changeState(State.NORMAL);

            translateX = -velocityX * Time.deltaTime;
        }

        transform.Translate(translateX, velocityY * Time.deltaTime, 0f);

        //removing code
        
        if ((playerController.transform.position.y - transform.position.y) > trafficGenerator.backRemovingDistance)
            trafficGenerator.onVehicleRemoved(this);

        // Distances are measured along y from the player: behind by more than
        // backRemovingDistance, or ahead by more than aheadRemovingDistance.
        if (transform.position.y > playerController.transform.position.y + trafficGenerator.aheadRemovingDistance)
            trafficGenerator.onVehicleRemoved(this);
    }


    void DetectOtherVehicles()
    {

        // Once the car has matched a blocker's speed it stops checking until Reset; it also skips
        // checks while switching lanes.
        if(hitDetected)
            return;

        if (state != State.NORMAL)
            return;
        
        // Casts 1.5 units straight up, in the driving direction, from the front point.
        RaycastHit2D hit = Physics2D.Raycast(front.position, Vector2.up, 1.5f);

        if (hit.collider != null)
        {
           // The left switch is taken only once per vehicle. After that, or when the left side is
           // blocked, the car matches the blocker's speed instead.
           if (isLeftSafe() && !isActionTaken)
               changeState(State.SWITCHING_LEFT);
           else
           {
               // Another enemy's velocityY, or the player's currentSpeed, becomes this car's
               // forward speed.
               if (hit.collider.tag == "enemy")
               {
                   EnemyController vehicle = hit.transform.gameObject.GetComponent<EnemyController>();
                   velocityY = vehicle.velocityY;
               }
               else if (hit.collider.tag == "player")
               {
                   PlayerController vehicle = hit.transform.gameObject.GetComponent<PlayerController>();
                   velocityY = vehicle.currentSpeed;             
               }
               
               hitDetected = true;
           }
            
        }
    }


    bool isLeftSafe()
    {
        // Lane 0 is the leftmost, so the car cannot switch left from it.
        if (currentLane == 0)
            return false;

        // Three rays start from the left point: forward-diagonal for 2 units, straight sideways
        // for 1 unit and backward-diagonal for 2 units. A hit on any of them blocks the switch.
        if (Physics2D.Raycast(left.position, new Vector2(-1, 2), 2f))
            return false;

        if (Physics2D.Raycast(left.position, new Vector2(-1, 0), 1f))
            return false;

        if (Physics2D.Raycast(left.position, new Vector2(-1, -2), 2f))
            return false;

        return true;
    }

    bool isRightSafe()
    {

        Vector3 forward = back.TransformDirection(Vector3.right);
        Debug.DrawRay(back.position, forward * 10, Color.green);

        if (Physics.Raycast(back.position, forward, 30))
            return false;

        forward = front.TransformDirection(Vector3.right);
        Debug.DrawRay(front.position, forward * 10, Color.green);

        if (Physics.Raycast(front.position, forward, 30))
            return false;

        forward = right.TransformDirection(Vector3.right);
        Debug.DrawRay(front.position, forward * 10, Color.green);
        
        if (Physics.Raycast(right.position, forward, 10))
            return false;

         return true;
    }

    public void setLane(int lane, float xPosition)
    {
        Vector3 t = transform.position;
        t.x = xPosition;
        transform.position = t;

        currentLane = lane;
    }

    private void changeState(State state)
    {
        this.state = state;

        switch (this.state)
        {
            case State.NORMAL:
                break;

            case State.SWITCHING_LEFT:

                // The lane is clamped to the lane array, so lane 0 stays 0. The target x is that
                // lane's entry in TrafficGenerator.lanePositions.
                currentLane = Mathf.Clamp(currentLane - 1, 0, TrafficGenerator.lanePositions.Length - 1);
                switchingTargetX = TrafficGenerator.lanePositions[currentLane];

                isActionTaken = true;
                break;

            case State.SWITCHING_RIGHT:

                currentLane = Mathf.Clamp(currentLane + 1, 0, TrafficGenerator.lanePositions.Length - 1);
                switchingTargetX = TrafficGenerator.lanePositions[currentLane];

                break;

        }
    }

    /// <summary>
    /// Removal goes through TrafficGenerator.onVehicleRemoved, the same call used when a car leaves
    /// range.
    /// </summary>
    public void Destroy()
    {
        trafficGenerator.onVehicleRemoved(this); 
    }

}
