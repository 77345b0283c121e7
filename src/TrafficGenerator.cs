/*
 * Builds a pool of inactive enemy vehicles from the prefabs at start, then on every LateUpdate
 * tries to activate one pooled vehicle in a random lane at a random distance ahead of the player.
 * A placement is kept only if raycasts up and down find nothing within the minimum spacing.
 * Otherwise the vehicle is hidden again. vehicleCount tracks active vehicles, and onVehicleRemoved
 * lowers it when a vehicle is hidden and reset.
 */
using UnityEngine;

public class TrafficGenerator : MonoBehaviour
{

    public EnemyController[] vehicles;
    public PlayerController playerController;
    public TerrainController environmentController;
    /// <summary>
    /// Static lane x positions, filled in Start and read by index when a vehicle is given its lane.
    /// </summary>
    public static float[] lanePositions;
    public int vehicleCount;
    EnemyController[] vehiclesPool;
    public int totalVehiclesCount = 20;
    public float minDistanceBetweenVehicles = 5f;
    public float minGenerationDistance = 30f;
    public float maxGenerationDistance = 50f;
    public int maxActiveVehicles = 4;
    public float aheadRemovingDistance = 60f;
    public float backRemovingDistance = 10f;

    // Use this for initialization
    void Start()
    {
        lanePositions = new float[4];
        lanePositions[0] = -1.33f;
        lanePositions[1] = -0.45f;
        lanePositions[2] = 0.51f;
        lanePositions[3] = 1.41f;

        this.vehicleCount = 0;

        initTraffic();


    }

    private void LateUpdate()
    {

        GenerateVehicle(Random.Range(0, lanePositions.Length));
    }


    void GenerateVehicle(int laneIndex)
    {

        // At most maxActiveVehicles cars are active at once.
        if (vehicleCount >= maxActiveVehicles)
        {
            return;
        }

        // Integer Random.Range excludes its upper bound, so with 20 pooled vehicles vIndex falls
        // in 0..18.
        int vIndex = Random.Range(0, this.vehiclesPool.Length - 1);
        EnemyController v = this.vehiclesPool[vIndex];

        if (v.gameObject.activeSelf)
        {
            // If the picked vehicle is busy, only its next neighbour is tried. With 20 pooled,
            // vIndex 18 gives up instead.
            if (vIndex < this.vehiclesPool.Length - 2)
            {
                v = this.vehiclesPool[vIndex + 1];

            }
            else
            {
                return;
            }

            if (v.gameObject.activeSelf)
            {
                return;
            }

        }

        v.setLane(laneIndex, TrafficGenerator.lanePositions[laneIndex]);

        v.gameObject.SetActive(true);


        // Range(0, 100) yields 0..99, so values 0..29 give about a 30% thief chance.
        if (Random.Range(0, 100) < 30)
        {
            v.SetThiefModeOn();
        }

        float playerY = playerController.transform.position.y;

        float minGenerationPositionY = playerY + this.minGenerationDistance;
        float maxGenerationPositionY = playerY + this.maxGenerationDistance;

        // With default distances and the player at y = 10, spawn y lies between 40 and 80.
        float genPosY = Random.Range(minGenerationPositionY, maxGenerationPositionY);

        Vector2 finalPos = v.transform.position;
        finalPos.y = genPosY;

        if (this.IsPositionAvailable(finalPos))
        {
            v.transform.position = finalPos;

            // Integer Range returns 5, 6 or 7.
            v.velocityY = Random.Range(5, 8);

            this.vehicleCount++;
        }
        else
        {
            // The count only grows on success, so undoing the activation keeps vehicleCount equal
            // to the active vehicles.
            v.gameObject.SetActive(false);
        }



    }


    private bool IsPositionAvailable(Vector2 position)
    {
        RaycastHit2D hitUpRay = Physics2D.Raycast(position, new Vector2(0f, 1f), this.minDistanceBetweenVehicles);

        if (hitUpRay)
        {
            return false;
        }

        RaycastHit2D hitDownRay = Physics2D.Raycast(position, new Vector2(0f, -1f), this.minDistanceBetweenVehicles);

        if (hitDownRay)
        {
            return false;
        }


        return true;
    }

    void initTraffic()
    {
        vehiclesPool = new EnemyController[totalVehiclesCount];

        // Instantiate the vehicle pool, cycling through the vehicle prefabs.
        for (int i = 0; i < totalVehiclesCount; i++)
        {
            // Prefabs repeat by modulo: with 3 prefabs, slots 0, 3, 6 and so on use the first.
            var vehicleIndex = (i % vehicles.Length);
            Transform v = (Transform)Instantiate(vehicles[vehicleIndex].transform);

            v.parent = this.transform;
            v.gameObject.SetActive(false);

            EnemyController controller = v.GetComponent<EnemyController>();
            controller.playerController = playerController;
            controller.trafficGenerator = this;

            vehiclesPool[i] = controller;


        }

    }

    public void onVehicleRemoved(EnemyController vehicle)
    {
        vehicle.gameObject.SetActive(false);
        vehicle.Reset();
        this.vehicleCount--;

    }

}
