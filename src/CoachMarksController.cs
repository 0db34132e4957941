/*
 * Shows one coach mark at a time over a background and steps through them with a Got It button,
 * setting PlayerPrefs flags when marks 3 and 4 are shown.
 */
using UnityEngine;

public class CoachMarksController : MonoBehaviour {
	public GameObject[] coachMarks;

	int currentCoachMarksIndex;
	public GameObject backGround;

	void Awake(){
		backGround.SetActive(false);
	}
	
	public void ShowCoachMark(int number){
		currentCoachMarksIndex = number;
		backGround.SetActive(true);
		for (int i = 0; i < coachMarks.Length; i++) {
			if(i == number)
				coachMarks[i].SetActive(true);
			else
				coachMarks[i].SetActive(false);
		}


		if (number == 3)
		{
			PlayerPrefs.SetInt("IntroCoachmarks",1);
		}
		if (number == 4)
		{
			PlayerPrefs.SetInt("ChallengeCoachmark", 1);
		}
	}

	public void PressedGotItButton(){
		currentCoachMarksIndex ++;
		// With five marks, Got It after index 3 hides them all, so the last mark appears only
		// through a direct ShowCoachMark call.
		if (currentCoachMarksIndex <= coachMarks.Length - 2) {
			ShowCoachMark(currentCoachMarksIndex);
		}
		else {
			HideAllCoachMarks();
			backGround.SetActive(false);
		}
	}

	public void HideAllCoachMarks(){
		for (int i = 0; i < coachMarks.Length; i++) {
			coachMarks[i].SetActive(false);
		}
	}
}
