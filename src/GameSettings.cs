/*
 * Static game state shared across scenes. It holds sound and tutorial flags, plus per-island scene
 * order, stage, score, max score and completion. InitializeVariables loads it from PlayerPrefs
 * when a getter first runs. The per-island lists are indexed 0 to 4 in the order the five
 * scene-order builders run, and that order matches GetIslandName. Progress moves forward through
 * GetNextScene, which calls GetCurrentScene. When the stage passes the last scene, it wraps to 0,
 * is saved and marks the island complete.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameSettings
{
	private static UILanguage languageScript;
	private static GeneralFunctions generalFunctionsScript;
	private static SocialPlatform socialPlatformScript;
	private static AudioSource backgroundMusic;
	public static int selectedIsland;
	public static bool isSoundOn;
	public static List<string[]> sceneOrder;
	public static List<int> islandStage;
	public static List<bool> islandComplete;
	public static List<float> islandScore;
	public static List<float> maxScore;
	public static bool initialized;
	public static bool pickupTutorial;
    public static bool obstacleTutorial;
    public static bool mapTutorial;
    public static bool manualTutorial;
    public static bool platformerTutorial;
    public static  bool combatTutorial;
	public static float overallScore;
	public static DataService ds;
    public static ManualLogic manualScript;
    public static Tutorial tutorialScript;

	public static string GetIslandName(int island)
	{
		// Each name is the prefix of that island's PlayerPrefs keys: Stage, Score and Complete.
		// Any other number returns null.
		switch (island)
		{
			case(0):
				return "DesignIsland";
			case(1):
				return "InventionsIsland";
			case(2):
				return "CopyrightIsland";
			case(3):
				return "TradeMarkIsland";
			case(4):
				return "SkullIsland";
		}
		return null;
	}

	public static void DesignSceneOrder()
	{
    	sceneOrder.Add(new string[] {"DesignIsland", "DesignPlatformer", "DesignStory-1", "Design", "DesignStory-2", "DesignCombat"});
        islandStage.Add(PlayerPrefs.GetInt("DesignIslandStage", 0));
        // The saved score is reloaded only when the saved stage is above 1, which means the player
        // is past DesignPlatformer. Otherwise the island starts from 0.
        if (islandStage[islandStage.Count - 1] > 1)
            islandScore.Add(PlayerPrefs.GetFloat("DesignIslandScore", 0));
        else
            islandScore.Add(0);
        maxScore.Add(60000);
        islandComplete.Add(PlayerPrefsX.GetBool("DesignIslandComplete"));
	}

	public static void InventionsSceneOrder()
	{
    	sceneOrder.Add(new string[] {"InventionsIsland", "InventionsStory-1", "Inventions", "InventionsStory-2", "InventionsRunner", "InventionsCombat"});
        islandStage.Add(PlayerPrefs.GetInt("InventionsIslandStage", 0));
        // The threshold is 2 here, so a score is restored only after the Inventions scene.
        if (islandStage[islandStage.Count - 1] > 2)
            islandScore.Add(PlayerPrefs.GetFloat("InventionsIslandScore", 0));
        else
            islandScore.Add(0);
        maxScore.Add(65000);
        islandComplete.Add(PlayerPrefsX.GetBool("InventionsIslandComplete"));
	}

	public static void CopyrightSceneOrder()
	{
    	sceneOrder.Add(new string[] {"CopyrightIsland", "CopyrightStory-1", "Copyright", "CopyrightStory-2", "CopyrightRunner", "CopyrightTurnCombat"});
        islandStage.Add(PlayerPrefs.GetInt("CopyrightIslandStage", 0));
        if (islandStage[islandStage.Count - 1] > 2)
            islandScore.Add(PlayerPrefs.GetFloat("CopyrightIslandScore", 0));
        else
            islandScore.Add(0);
        maxScore.Add(70250);
        islandComplete.Add(PlayerPrefsX.GetBool("CopyrightIslandComplete"));
	}

	public static void TradeMarkSceneOrder()
	{
    	sceneOrder.Add(new string[] {"TradeMarkIsland", "TradeMarkStory-1", "TradeMark", "TradeMarkStory-2", "TradeMarkIsland", "TradeMarkPlatformer", "TradeMarkCombat"});
        islandStage.Add(PlayerPrefs.GetInt("TradeMarkIslandStage", 0));
        if (islandStage[islandStage.Count - 1] > 2)
            islandScore.Add(PlayerPrefs.GetFloat("TradeMarkIslandScore", 0));
        else
            islandScore.Add(0);
        maxScore.Add(60000);
        islandComplete.Add(PlayerPrefsX.GetBool("TradeMarkIslandComplete"));
	}

	public static void FinalIslandOrder()
	{
    	sceneOrder.Add(new string[] {"SkullIsland", "Vault", "FinalStory-1", "SkullIslandPlatformer", "FinalStory-2", "SkullIslandTurnCombat"});
        islandStage.Add(PlayerPrefs.GetInt("SkullIslandStage", 0));
        // The Skull island restores its score only when the stage is above 3.
        if (islandStage[islandStage.Count - 1] > 3)
            islandScore.Add(PlayerPrefs.GetFloat("SkullIslandScore", 0));
        else
            islandScore.Add(0);
        maxScore.Add(58500);
        islandComplete.Add(PlayerPrefsX.GetBool("SkullIslandComplete"));
	}

	/// <summary>
	/// This replaces every list and reloads all persisted values. The five builder calls at the end
	/// must keep this order, because island indices depend on it. The "Language Canvas" lookup
	/// leaves its components null when that object is missing. Sound defaults to on.
	/// </summary>
	public static void InitializeVariables()
	{
		initialized = true;
		isSoundOn = PlayerPrefsX.GetBool("isSoundOn", true);
		selectedIsland = -1;
		overallScore = PlayerPrefs.GetFloat("OverallScore", 0);
		sceneOrder = new List<string[]>();
		islandStage = new List<int>();
		islandComplete = new List<bool>();
		islandScore = new List<float>();
		maxScore = new List<float>();
		GameObject lang  = GameObject.Find("Language Canvas");
		if (lang != null)
		{
			languageScript = lang.GetComponent<UILanguage>();
            manualScript = lang.GetComponent<ManualLogic>();
            tutorialScript = lang.GetComponent<Tutorial>();
            backgroundMusic = lang.GetComponentInChildren<AudioSource>();
		}

		// Checks if the tutorials have been complete
		pickupTutorial = PlayerPrefsX.GetBool("pickupTutorial");
		obstacleTutorial = PlayerPrefsX.GetBool("obstacleTutorial");
		mapTutorial = PlayerPrefsX.GetBool("mapTutorial");
		manualTutorial = PlayerPrefsX.GetBool("manualTutorial");
		platformerTutorial = PlayerPrefsX.GetBool("platformerTutorial");
		combatTutorial = PlayerPrefsX.GetBool("combatTutorial");

		// Sets up the levels to be played in a specific order
		DesignSceneOrder();
		InventionsSceneOrder();
		CopyrightSceneOrder();
		TradeMarkSceneOrder();
		FinalIslandOrder();
	}

	public static bool GetIslandComplete(int island)
	{
		if (!initialized)
			InitializeVariables();
		return islandComplete[island];
	}

	public static void SetIslandComplete(int island)
	{
		if (!initialized)
			InitializeVariables();
		// This marks the island complete in memory. The same flag is written to PlayerPrefs below
		// under the island's Complete key.
		islandComplete[island] = true;
		// Reveal/ unlock island achievement and report score based on island
		if (island == 0)
		{
			SocialPlatform.RevealingUnlockingAchievement("DESIGN_ISLAND_ACHIEVEMENT_ID", 100.0f);
			// The cast to long drops the fraction, so 1234.7 is reported as 1234.
			SocialPlatform.ReportScore("DESIGN_ISLAND_LEADERBOARD_ID", (long)islandScore[island]);
		}
		else if (island == 1)
		{
			SocialPlatform.RevealingUnlockingAchievement("INVENTIONS_ISLAND_ACHIEVEMENT_ID", 100.0f);
			SocialPlatform.ReportScore("INVENTIONS_ISLAND_LEADERBOARD_ID", (long)islandScore[island]);
		}
		else if (island == 2)
		{
			SocialPlatform.RevealingUnlockingAchievement("COPYRIGHT_ISLAND_ACHIEVEMENT_ID", 100.0f);
			SocialPlatform.ReportScore("COPYRIGHT_ISLAND_LEADERBOARD_ID", (long)islandScore[island]);
		}
		else if (island == 3)
		{
			SocialPlatform.RevealingUnlockingAchievement("TRADEMARK_ISLAND_ACHIEVEMENT_ID", 100.0f);
			SocialPlatform.ReportScore("TRADEMARK_ISLAND_LEADERBOARD_ID", (long)islandScore[island]);
		}
		else if (island == 4)
		{
			SocialPlatform.RevealingUnlockingAchievement("SKULL_ISLAND_ACHIEVEMENT_ID", 100.0f);
			SocialPlatform.ReportScore("SKULL_ISLAND_LEADERBOARD_ID", (long)islandScore[island]);
		}

		// Only the in-memory score is cleared; the stored Score key is left as is. GetCurrentScene
		// resets the stage to 0, and at stage 0 InitializeVariables loads 0 instead of the stored
		// score.
		islandScore[island] = 0;
		PlayerPrefsX.SetBool(GetIslandName(island) + "Complete", true);
		Debug.Log("Island" + island + " Complete!");
	}

	// Gets and returns the current stage for an island
	public static int GetCurrentStage(int island)
	{
		if (!initialized)
			InitializeVariables();
		return islandStage[island];
	}

	public static string GetCurrentScene(int island)
	{
		if (!initialized)
			InitializeVariables();
		int stage = GetCurrentStage(island);

		// Returns map if the island is finished
		if (stage >= sceneOrder[island].Length)
		{
			islandStage[island] = 0;
			SaveCurrentStage(island);
			SetIslandComplete(island);
			return "Map";
		}

		// Returns the current scene in the array
		return sceneOrder[island][stage];
	}

	public static string GetNextScene(int island)
	{
		if (!initialized)
			InitializeVariables();
		int stage = GetCurrentStage(island);
		// Only the in-memory stage changes here. It is written to PlayerPrefs only when the island
		// is finished or when SaveCurrentStage is called, as Cutscene does in Start.
		islandStage[island] = stage + 1;
		return GetCurrentScene(island);
	}

	public static AudioSource GetBackgroundMusic()
	{
		if (!initialized)
			InitializeVariables();
		return backgroundMusic;
	}

	public static void SaveCurrentStage(int island)
	{
		PlayerPrefs.SetInt(GetIslandName(island) + "Stage", GetCurrentStage(island));
		Debug.Log("Island" + island + " - Stage " + GetCurrentStage(island) + "!");
	}

	/// <summary>
	/// This adds the change to the island's running score and persists it right away. Unlike the
	/// getters, it does not initialize, so InitializeVariables must already have run.
	/// </summary>
	public static float UpdateIslandScore(float scoreChange, int island)
	{
		islandScore[island] += scoreChange;
		PlayerPrefs.SetFloat(GetIslandName(island) + "Score", islandScore[island]);
		return islandScore[island];
	}

	public static float GetIslandMaxScore(int island)
	{
		return maxScore[island];
	}

	/// <summary>
	/// The result is cached after the first successful lookup. Until "Language Canvas" exists, each
	/// call searches again and returns null. The two getters below work the same way.
	/// </summary>
	public static UILanguage GetLanguageScript()
    {
    	if (languageScript != null)
    		return languageScript;
    	GameObject lang  = GameObject.Find("Language Canvas");
		if (lang != null)
			languageScript = lang.GetComponent<UILanguage>();
		return languageScript;
    }

    public static GeneralFunctions GetGeneralFunctionsScript()
    {
    	if (generalFunctionsScript != null)
    		return generalFunctionsScript;
    	GameObject lang  = GameObject.Find("Language Canvas");
		if (lang != null)
			generalFunctionsScript = lang.GetComponent<GeneralFunctions>();
		return generalFunctionsScript;
    }

    public static SocialPlatform GetSocialPlatformScript()
    {
    	if (socialPlatformScript != null)
    		return socialPlatformScript;
    	GameObject lang  = GameObject.Find("Language Canvas");
		if (lang != null)
			socialPlatformScript = lang.GetComponent<SocialPlatform>();
		return socialPlatformScript;
    }

    /// <summary>
    /// Each tutorial setter updates the flag in memory and persists it right away, so the two stay
    /// in step.
    /// </summary>
    public static void PickupTutorialComplete()
    {
    	pickupTutorial = true;
    	PlayerPrefsX.SetBool("pickupTutorial", true);
    }

    public static void ObstacleTutorialComplete()
    {
    	obstacleTutorial = true;
    	PlayerPrefsX.SetBool("obstacleTutorial", true);
    }

    public static void MapTutorialComplete()
    {
    	mapTutorial = true;
    	PlayerPrefsX.SetBool("mapTutorial", true);
    }

    public static void ManualTutorialComplete()
    {
    	manualTutorial = true;
    	PlayerPrefsX.SetBool("manualTutorial", true);
    }

    public static void PlatformerTutorialComplete()
    {
    	platformerTutorial = true;
    	PlayerPrefsX.SetBool("platformerTutorial", true);
    }

    public static void CombatTutorialComplete()
    {
    	combatTutorial = true;
    	PlayerPrefsX.SetBool("combatTutorial", true);
    }
}
