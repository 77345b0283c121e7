/*
 * Holds a public current speed value for other components to use.
 */
using UnityEngine;


public class CameraTrack : MonoBehaviour {
    
    public float currentSpeed;

}
