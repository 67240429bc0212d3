/*
 * A coroutine animates a score label counting up from zero to a final value. Its label text comes
 * from the language script cached in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GeneralFunctions : MonoBehaviour
{
	private UILanguage languageScript;

    private void Awake()
    {
    	languageScript = GameSettings.GetLanguageScript();
    }

    public IEnumerator IncreaseScore(Text scoreText, float completionScore, float timeShowScore, string key)
    {
		float currentScore = 0;
		while (currentScore < completionScore)
		{
    	    // Each frame adds completionScore / (60 × timeShowScore), so at 60 fps the count takes
    	    // about timeShowScore seconds. For example, 6000 over 2 seconds adds 50 per frame
    	    // across 120 frames. A score of zero or less skips the loop.
    	    currentScore += completionScore / (60 * timeShowScore);
    	    // The "D5" format pads the count to five digits, so 50 is shown as "00050".
    	    scoreText.text = languageScript.GetString(key) + ": " + ((int)currentScore).ToString("D5");
    	    yield return null;
		}
		// The final text shows the exact completionScore without padding. This also covers any
		// overshoot from the last step.
		scoreText.text = languageScript.GetString(key) + ": " + completionScore;
	}
}
