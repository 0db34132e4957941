/*
 * Counts down from the seconds given to StartTimer, reducing the value by each frame's time and
 * showing only its largest non-zero unit, with an optional second label for the unit name. It
 * stops once the value falls below zero.
 */
using UnityEngine;
using System;

public class Timer : MonoBehaviour {

	private UILabel timerLabel;
	private UILabel timerDescriptionLabel;
	private bool startTimer;
	private double timerStartValue = 65;

	void Update () 
	{
		if(startTimer)
		{
			// The frame that takes the value just below zero still displays it; a fraction of a
			// second below zero has 0 in every unit, so it shows 0 seconds, and the next frame
			// stops the timer.
			if(timerStartValue >= 0)
			{
				timerStartValue -= Time.deltaTime;
				DisplayTimer(timerStartValue);
			}
			else 
			{
				StopTimer();
			}
		}
	}

	void DisplayTimer(double time)
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(time);

		if(timeSpan.Days > 0)
		{
			if (timerDescriptionLabel != null)
			{
				timerLabel.text = timeSpan.Days.ToString();
				timerDescriptionLabel.text = "Days left";
			}
			else
			{
				timerLabel.text = timeSpan.Days.ToString() + " Days";
			}
		}
		else if(timeSpan.Days <= 0 && timeSpan.Hours > 0)
		{
			if (timerDescriptionLabel != null)
			{
				// Example: 3725 seconds is 1 hour, 2 minutes and 5 seconds, shown as "1:02" with
				// "Hours left", or as "1 Hours" without a description label.
				timerLabel.text = timeSpan.Hours.ToString() + ":" + timeSpan.Minutes.ToString("D2");
				timerDescriptionLabel.text = "Hours left";
			}
			else
			{
				timerLabel.text = timeSpan.Hours.ToString() + " Hours";
			}
		}
		else if(timeSpan.Days <= 0 && timeSpan.Hours <= 0 && timeSpan.Minutes > 0)
		{
			if (timerDescriptionLabel != null)
			{
				timerLabel.text = timeSpan.Minutes.ToString();
				timerDescriptionLabel.text = "Minutes left";
			}
			else
			{
				timerLabel.text = timeSpan.Minutes.ToString() + " Minutes";
			}
		}
		else if(timeSpan.Days <= 0 && timeSpan.Hours <= 0 && timeSpan.Minutes <= 0 && timeSpan.Seconds >= 0)
		{
			if (timerDescriptionLabel != null)
			{
				timerLabel.text = timeSpan.Seconds.ToString();
				timerDescriptionLabel.text = "Seconds left";
			}
			else
			{
				timerLabel.text = timeSpan.Seconds.ToString() + " Seconds";
			}
		}
		else
		{
			Debug.Log("Time expired.");
		}
	}

	public void StartTimer(double totalTimeRemainingInSeconds, UILabel timerText, UILabel timerDescriptionText = null)
	{
		timerStartValue = totalTimeRemainingInSeconds;
		timerLabel = timerText;
		timerDescriptionLabel = timerDescriptionText;
		startTimer = true;
	}

	public void StopTimer()
	{
		startTimer = false;
	}
}
