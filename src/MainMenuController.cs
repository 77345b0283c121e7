/*
 * Main menu buttons: Play loads the next scene, More Games opens the fetched promo page or a
 * fallback store search, and Escape quits.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {

    public void OnPlayClicked()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void OnMoreGamesClicked()
    {
		NativeHandlerV2.GoToUrl(AdLoader.CreateMoreGamesUrl("market://search?q=pub:examplepublisher"));
    }

    public void OnWebClicked()
    {
        NativeHandlerV2.GoToUrl("http://publisher.example?os=android");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }
}
