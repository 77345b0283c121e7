using UnityEngine;

public class TerrainController : MonoBehaviour
{

    public PlayerController playerController;
    public TerrainPart[] terrainParts;
    private int lastActiveTerrainPartIndex;

    private float switchTerrainDeltaY = 2f;

    // Use this for initialization
    void Start()
    {

        //terrainParts must have two parts at least
        if (terrainParts.Length < 2)
        {
            // Fewer than two parts cannot be recycled without a gap in the road, so the controller
            // disables itself.
            Debug.LogError("there must be at least 2 terrain parts");
            this.gameObject.SetActive(false);
            return;
        }
        
        this.Reset();
    }
    

    // arrange the terrain parts in the scene
    public void Reset()
    {
        for (int i = 0; i < terrainParts.Length; i++)
        {
            //active the first two only
            bool showTerrain = i < 2;

            //the first terrain part starts with the TerrainController y
            //rest all will be arranged
            float posY = (i < 1) ? terrainParts[i].GetStartPositionY() : terrainParts[i -1].GetEndPositionY(); 

            terrainParts[i].transform.position = new Vector3(terrainParts[i].transform.position.x, posY, 0);
                                                  
            terrainParts[i].gameObject.SetActive(showTerrain);

        }

        // Parts 0 and 1 are placed and active, so index 1 is the last active part.
        lastActiveTerrainPartIndex = 1;

    }
   

    // Update is called once per frame
    void Update()
    {
        
        //if the player cross the end position of the visible terrain
        if(playerController.cameraTrack.transform.position.y > terrainParts[this.GetDrivingTerrainIndex()].GetEndPositionY() + this.switchTerrainDeltaY)
        {

            // The next part wraps to index 0 after the last one, so the parts form a ring that is
            // reused ahead of the player.
            int currentTerrainPartIndex = (lastActiveTerrainPartIndex + 1) % terrainParts.Length;

            //if the terrain doesnt the first index after hiding dont hide it
            //because it should be hidden only after 2 terrain parts appears
            if (currentTerrainPartIndex > 1)
            {
                // This hides the part two steps behind the new one; with exactly two parts that
                // would be the part now being moved, so it is skipped at index 0 and 1.
                terrainParts[lastActiveTerrainPartIndex - 1].gameObject.SetActive(false);
            }
            
            Vector3 endPosition = terrainParts[currentTerrainPartIndex].transform.position;
            // The new part is placed flush with the end of the last placed part, keeping the road
            // seamless.
            endPosition.y = terrainParts[lastActiveTerrainPartIndex].GetEndPositionY();
            terrainParts[currentTerrainPartIndex].transform.position = endPosition;
            terrainParts[currentTerrainPartIndex].gameObject.SetActive(true);

            //save visible terrain index
            lastActiveTerrainPartIndex = currentTerrainPartIndex;

        }
    }

    // get the currently driving terrain index
    // - 1 to get the last active index
    private int GetDrivingTerrainIndex()
    {
        // The driving part is the one before the last placed part; index 0 wraps back to the last
        // part of the ring.
        int drivingTerrainIndex = this.lastActiveTerrainPartIndex - 1;
        drivingTerrainIndex = (drivingTerrainIndex < 0) ? this.terrainParts.Length - 1 : drivingTerrainIndex;
        return drivingTerrainIndex;
    }
}
