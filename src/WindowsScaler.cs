/*
 * Returns a scale of at most 1 that fits a window into a virtual height: 960 below aspect 1.5,
 * otherwise 640 × aspect. Example: a screen 640 wide and 1136 high gives 1136, so a window 1200
 * tall scales to about 0.947.
 */
using UnityEngine;

public class WindowsScaler {
	
	public static float GetScale(float windowHeight)
	{
		float consoleLikeScale = 1;
		float aspect = (float)Screen.height / (float)Screen.width;

		float currentScreenHeight;
		if (aspect < 1.5f)
		{
			currentScreenHeight = 960f;
		}
		else
		{
			currentScreenHeight = 640 * aspect;
		}

		if (currentScreenHeight < windowHeight)
		{
			consoleLikeScale = currentScreenHeight / windowHeight;	
		}
		return consoleLikeScale;
	}
}
