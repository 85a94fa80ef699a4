/*
 * Handles the exit prompt. On start it resumes time and audio; yes quits the app, while no or Back
 * loads the menu scene.
 */
using UnityEngine;
using CoreX;

public class ExitScreenManager : MonoBehaviour
{


	void Start()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
	}

	public void OnYesClicked()
	{
		CxApi.QuitApp();
	}

	public void OnNoClicked()
	{
		Application.LoadLevel("MenuScene");
	}



	void Update()
	{
		if (CxApi.Input.GetButtonDown("Back"))
			OnNoClicked();
	}
}
