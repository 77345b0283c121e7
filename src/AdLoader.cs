/*
 * Shows a promotional icon in a RawImage and opens its store page when clicked. Start hides the
 * image, then fetches promo parameters from the API, or goes straight to loading the image when
 * both static app ids are already known. ProcessPromoParameters fills the static ids and then
 * starts LoadIconAdImage. Because the ids are static, every instance and the static
 * CreateMoreGamesUrl share what the first successful fetch stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using MiniJSON;

using System.Collections.Generic;

[RequireComponent(typeof(RawImage))]
[RequireComponent(typeof(EventTrigger))]
public class AdLoader : MonoBehaviour {

    private static string URL_PROMOTER_API = "http://publisher.example/apps/promoter/api.php";
    private static string URL_PROMOTER_AD_IMAGE_BASE = "http://publisher.example/apps/promoter/icons_v2/";

    /// <summary>
    /// Static so the fetched ids survive across instances and scene loads. Null means not fetched
    /// yet, which makes Start fetch again.
    /// </summary>
    private static string moreAppsAppId;
    private static string iconAdAppId;

    private RawImage image;
    private EventTrigger eventTrigger;
    /// <summary>
    /// Set only after the image has downloaded, so clicks on the transparent placeholder do
    /// nothing.
    /// </summary>
    private bool IsReady;

    public string appId;

    void Awake()
    {
        image = GetComponent<RawImage>();
        eventTrigger = GetComponent<EventTrigger>();        
    }

	void Start () {
        IsReady = false;
        image.color = new Color(1, 1, 1, 0);

        if (moreAppsAppId == null || iconAdAppId == null)
            StartCoroutine(FetchPromoParameters());
        else
            StartCoroutine(LoadIconAdImage());
	}
	
    IEnumerator FetchPromoParameters()
    {
        WWW www = new WWW(CreateApiUrl());
       
        yield return www;

        // On a network error nothing is stored, so the image stays hidden and the next Start
        // fetches again.
        if (www.error == null)
        {
            ProcessPromoParameters(www.text);
        }
    }

    void ProcessPromoParameters(string json)
    {
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        
        // Only the first entry of each array is used. A missing key or an empty array throws here,
        // and the image is never requested.
        List<object> _moreAppsAd = (List<object>)dict["more_apps_ad"];
        moreAppsAppId = (string)_moreAppsAd[0];

        List<object> _iconAd = (List<object>)dict["icon_ad"];
        iconAdAppId = (string)_iconAd[0];

        StartCoroutine(LoadIconAdImage());
    }

    IEnumerator LoadIconAdImage()
    {
        WWW www = new WWW(CreateIconAdImageUrl());

        yield return www;
        

        if (www.error == null)
        {
            image.texture = www.texture;

            image.color = new Color(1, 1, 1, 1);
            IsReady = true;
        }
    }

    public void OnClicked()
    {
        if (IsReady)
        {
            NativeHandlerV2.GoToUrl(CreateAdUrl());
        }
    }


    private string CreateApiUrl()
    {
        return URL_PROMOTER_API + "?app=" + appId;
    }

    private string CreateAdUrl()
    {
        return "market://details?id=" + iconAdAppId + "&referrer=utm_source%3Dicon_ad%26utm_medium%3D" + appId;
    }

    private string CreateIconAdImageUrl()
    {
        return URL_PROMOTER_AD_IMAGE_BASE + iconAdAppId + "_400.png";
    }

    public static string CreateMoreGamesUrl(string defaultMoreGamesUrl)
    {
        if (moreAppsAppId == null)
            return defaultMoreGamesUrl;

        return "market://details?id=" + moreAppsAppId + "&referrer=utm_source%3Dmore_apps%26utm_medium%3Dunity";
    }
}
