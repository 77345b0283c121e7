using UnityEngine;

public class UIAdapter : MonoBehaviour {

    //UI scenes setup in a certain resolution 
    //we need to adjust elements scales to the new resoultion
    public float uiDesignWidth = 1280f;

    //in case of low resolution devices
    //what factor to use to make it low too
    public float lowResFactor = 1f;

    //the tag of elements that shouldn't be scaled
    public string noScaleTag;

    //init the canvas child elements scale 
    //according to the current device resolution
    private void Start () {

        RectTransform uiTransform = this.gameObject.GetComponent<RectTransform>();

        //calculate the scale factor
        float scaleFactor = Screen.width / this.uiDesignWidth;

        // Screens under 500 pixels wide get lowResFactor applied on top of the width ratio.
        if(Screen.width < 500)
        {
            scaleFactor *= this.lowResFactor;

        }


        // Only direct children are scaled; nested elements follow through their parent's scale.
        foreach (RectTransform child in uiTransform)
        {
            //get element scale
            Vector3 childScale = child.localScale;

            //adjust it only if it doesnt have the no scale tag
            if(child.tag != this.noScaleTag)
            {
                //set the new scale with scale factor
                child.localScale = new Vector3(childScale.x * scaleFactor,
                                            childScale.y * scaleFactor,
                                            childScale.z * scaleFactor);
            }


        }//EoL

        

    }//EoF  

}
