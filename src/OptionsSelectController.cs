using UnityEngine;
using UnityEngine.UI;

public class OptionsSelectController : MonoBehaviour 
{
	public int selectedIndex;
	public Button[] optionButtons;

	void Start () 
	{
		for (int i = 0; i < optionButtons.Length; i++) 
		{
			// Copy the loop variable so each listener keeps its own index instead of sharing the
			// final value of i.
			int index = i;
			optionButtons[i].onClick.AddListener (() => OnOptionSelected(index));
		}

		// Highlights the stored option at start; it must be a valid index into optionButtons.
		OnOptionSelected (PrefsHelper.GetSteeringTypeIndex ());
	}

	private void OnOptionSelected(int index) 
	{
		for (int i = 0; i < optionButtons.Length; i++) 
		{
			optionButtons[i].image.color = new Color(1f,1f,1f);
		}

		optionButtons [index].image.color = new Color(0.18f,1f,0.63f);
		selectedIndex = index;
		PrefsHelper.SetSteering (index);
	}
}
