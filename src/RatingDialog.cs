/*
 * Shows the rating prompt from the sixth game opening on, until the player answers it once. The
 * opening count and the answered flag persist in PlayerPrefs.
 */
using UnityEngine;

public class RatingDialog : MonoBehaviour {

	public string marketUrl;


	// Use this for initialization
	void Start () {
		// Once answered, openings are no longer counted.
		if (IsRatingAsked ()) {
			gameObject.SetActive (false);
			return;
		}

		RegisterStart ();
		// The count already includes this opening, so the sixth start is the first to show it.
		if (GetStartsCount () >= 6) {
			gameObject.SetActive (true);
		} else {
			gameObject.SetActive (false);
		}
	}
	

	public void OnOkClicked(){
		SetRatingAsked ();
		NativeHandlerV2.GoToUrl (marketUrl);
		gameObject.SetActive (false);
	}

	public void OnCancelClicked(){
		SetRatingAsked ();
		gameObject.SetActive (false);
	}

	private int GetStartsCount(){
		return PlayerPrefs.GetInt ("game_openings_count", 0);
	}

	private void RegisterStart() {
		PlayerPrefs.SetInt ("game_openings_count", GetStartsCount () + 1);
	}

	private bool IsRatingAsked() {
		return PlayerPrefs.GetInt ("ratings_asked", 0) == 1;
	}

	private void SetRatingAsked() {
		PlayerPrefs.SetInt ("ratings_asked", 1);
	}
}
