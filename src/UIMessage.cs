using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIMessage : MonoBehaviour {

    public  Text lblMessage;
    string  message;
    public  float fadeOutTime = 1.0f;

    void Awake()
    {
        lblMessage = this.transform.GetComponent<Text>();

        // The label starts fully transparent so nothing shows until a message arrives.
        Color currentColor = lblMessage.color;
        currentColor.a = 0f;
        lblMessage.color = currentColor;
    }

    public void ShowMessage(string message)
    {
        
        lblMessage.text = message;

        Color currentColor = lblMessage.color;
        currentColor.a = 1f;
        lblMessage.color = currentColor;


        // A new message stops the fade of the one before, so only one fade writes the alpha.
        StopAllCoroutines();
        StartCoroutine(FadeText(false));
    }//EoM


    IEnumerator FadeText(bool fadeIn)
    {

        // Progress is measured from this start time: with fadeOutTime 1, alpha is about 0.5 half a
        // second in.
        float startTime = Time.time;
        Color c = lblMessage.color;
        Color c_invis = new Color(c.r, c.g, c.b, 0.0f);
        Color c_vis = new Color(c.r, c.g, c.b, 1.0f);

        if (fadeIn)
        {

            while (Time.time - startTime < this.fadeOutTime)
            {

                lblMessage.color = Color.Lerp(c_invis, c_vis, (Time.time - startTime) / this.fadeOutTime);

                yield return new WaitForEndOfFrame();
            }

        } else
        {

            // The loop exits before the ratio reaches 1, so the alpha is set to zero after it.
            while (Time.time - startTime < this.fadeOutTime)
            {

                lblMessage.color = Color.Lerp(c_vis, c_invis, (Time.time - startTime) / this.fadeOutTime);

                yield return new WaitForEndOfFrame();
            }
            lblMessage.color = c_invis;


        }//fadeIn

        

    }


}
