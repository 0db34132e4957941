/*
 * Pages through the tutorial screens and their page indicators. On the last page the button reads
 * "Got it", the skip button is hidden and the PlayerPrefs flag "TutorialDisplayed" is set.
 * Pressing next on the last page, or pressing skip, goes to the boarding screen.
 */
using UnityEngine;
using MivoNor.Utils;

public class TutorialUIController : MonoBehaviour {

	public UILabel nextButtonLabel;
	public GameObject skipButton;
	public GameObject[] pageIndicators;

	public GameObject[] tutorialScreens;

	/// <summary>
	/// A 1-based page counter: page n is index n-1. With 3 screens, two presses move it 1 to 2 to
	/// 3, and the third press skips.
	/// </summary>
	int m_currentPagenumber = 1;

	public void ShowNextScreen(){

		if (m_currentPagenumber == tutorialScreens.Length) {
			SkipTutorial ();
			return;
		}
		
		SoundManager.instance.PlaySound (1);

		tutorialScreens [m_currentPagenumber - 1].SetActive (false);
		tutorialScreens [m_currentPagenumber].SetActive (true);

		// pageIndicators needs at least as many entries as tutorialScreens, because both are
		// indexed with the same counter.
		pageIndicators [m_currentPagenumber - 1].SetActive (false);
		pageIndicators [m_currentPagenumber].SetActive (true);

		m_currentPagenumber++;

		if (m_currentPagenumber == tutorialScreens.Length) {
			nextButtonLabel.text = "Got it";
			skipButton.SetActive (false);
			PlayerPrefs.SetInt ("TutorialDisplayed", 1);
		}

	}

	public void SkipTutorial(){
		SoundManager.instance.PlaySound (2);
		PlayerPrefs.SetInt ("TutorialDisplayed", 1);
		ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.BoardingScreen, true, false, false);
	}
}
