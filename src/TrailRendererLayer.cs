/*
 * Copies the configured sorting layer name and order onto the attached trail renderer when the
 * object awakes.
 */
using UnityEngine;

public class TrailRendererLayer : MonoBehaviour {

    public string sortingLayerName;
    public int order;

    private void Awake()
    {

        TrailRenderer trailRenderer = GetComponent<TrailRenderer>();
        trailRenderer.renderer.sortingLayerName = this.sortingLayerName;
        trailRenderer.renderer.sortingOrder = this.order;

    }

}
