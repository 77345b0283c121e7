/*
 * Wraps PlayerPrefs keys for money, unlocked cars, sound, music and steering choice in static get
 * and set calls. Nothing here flushes writes except Save, which calls PlayerPrefs.Save. Steering
 * is kept as one int key that is written both by the enum setter and by the raw index setter.
 */
using UnityEngine;

public class PrefsHelper {

	public enum SteeringType {ON_SCREEN, TILT};

	public static int GetMoney() {
		return PlayerPrefs.GetInt ("player_money", 0);
	}

	public static void SetMoney(int money) {
		PlayerPrefs.SetInt ("player_money", money);
	}

	public static void AddMoney(int money) {
		int currentMoney = PlayerPrefs.GetInt ("player_money", 0);
		PlayerPrefs.SetInt ("player_money", currentMoney + money);
	}

	/// <summary>
	/// Subtracts with no lower bound, so a balance of 50 minus 80 stores -30.
	/// </summary>
	public static void DeductMoney(int money) {
		int currentMoney = PlayerPrefs.GetInt ("player_money", 0);
		PlayerPrefs.SetInt ("player_money", currentMoney - money);
	}

	public static void SetCarUnlocked(int carIndex) {
		PlayerPrefs.SetInt ("car_unlocked_" + carIndex, 1);
	}

	public static bool IsCarUnlocked(int carIndex) {
		// An absent key returns -1, so only cars never passed to SetCarUnlocked read as locked.
		return PlayerPrefs.GetInt ("car_unlocked_" + carIndex, -1) != -1;
	}

	public static bool IsSoundOn() {
		return PlayerPrefs.GetInt("is_sound_on", 1) == 1;
	}
		
	public static void SetSoundOn(bool status) {
		int val = status ? 1 : 0;
		PlayerPrefs.SetInt("is_sound_on", val);	
	}

	public static bool IsMusicOn() {
		return PlayerPrefs.GetInt("is_music_on", 1) == 1;
	}
	
	public static void SetMusicOn(bool status) {
		int val = status ? 1 : 0;
		PlayerPrefs.SetInt("is_music_on", val);	
	}

	/// <summary>
	/// Stored 0 and any unknown value give TILT and 1 gives ON_SCREEN, so stored numbers do not
	/// follow the enum's own order.
	/// </summary>
	public static SteeringType GetSteeringType() {
		int val = PlayerPrefs.GetInt ("steering_type", 0);
		switch (val) { 
		case 0: 
			return SteeringType.TILT;

		case 1:
			return SteeringType.ON_SCREEN;

		default:
			return SteeringType.TILT;
		}
	}

	public static void SetSteeringType(SteeringType steeringType) {
		switch(steeringType) {
		case SteeringType.TILT:
			PlayerPrefs.SetInt("steering_type", 0);
			break;

		case SteeringType.ON_SCREEN:
			PlayerPrefs.SetInt("steering_type", 1);
			break;

		default:
			PlayerPrefs.SetInt("steering_type", 0);
			break;
		}

	}

	/// <summary>
	/// Writes the button index straight to the steering key, so index 0 means tilt and 1 on-screen;
	/// any other index reads back as TILT here.
	/// </summary>
	public static void SetSteering(int index) {
		PlayerPrefs.SetInt("steering_type", index);
	}

	public static int GetSteeringTypeIndex() {
		return PlayerPrefs.GetInt ("steering_type", 0);
	}




	public static void Save() {
		PlayerPrefs.Save ();
	}

}
