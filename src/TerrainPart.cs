using UnityEngine;

public class TerrainPart : MonoBehaviour {

    //start point of the terrain
    public GameObject startPoint;

    //end point of the terrain
    public GameObject endPoint;

    /// <summary>
    /// Positive only while the end point lies above the start point on the y axis.
    /// </summary>
    public float Length()
    {

        return this.endPoint.transform.position.y - this.startPoint.transform.position.y;

    }//EoF

    // return the end position of the terrain on the y axis
    public float GetEndPositionY()
    {
        // The world y where the next part should begin.
        return this.endPoint.transform.position.y;
    }

    // return the start position of the terrain on the y axis
    public float GetStartPositionY()
    {
        // The world y at which this part is anchored when it is first in the ring.
        return this.startPoint.transform.position.y;
    }

}//EoC
