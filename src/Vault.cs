/*
 * Opens a vault once all four locks are open. Unlock takes a lock index and opens that lock only
 * if the island with the same index is complete, revealing the key at that child index of Keys.
 * When all four are open, it plays the opening sound, swaps the vault objects and shows a
 * localized continue button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Vault: MonoBehaviour {
    [Tooltip("The list of sound clips.")]
    [Header("Sounds")]
    public AudioSource unlock;
    public AudioSource vault_opening;

    public GameObject closedVault;
    public GameObject openVault;
    public GameObject continueButton;
    public Text continueButtonText;

    private bool[] locksOpen;
    private GameObject keys;
    private UILanguage languageScript;

    void Start() {
        // There are four locks, indexed 0 to 3, and each index is also passed to
        // GetIslandComplete.
        locksOpen = new bool[4];
        languageScript = GameSettings.GetLanguageScript();
        keys = GameObject.Find("Keys");
        for (int i = 0; i < locksOpen.Length; i++) {
            locksOpen[i] = false;
        }
        if (GameSettings.selectedIsland != -1) {
            GameSettings.SaveCurrentStage(GameSettings.selectedIsland);
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackButton();
        }
    }

    public void Unlock(int lockNumber) {
        if (!locksOpen[lockNumber]) {
            if (GameSettings.GetIslandComplete(lockNumber)) {
                locksOpen[lockNumber] = true;
                GameObject key = keys.transform.GetChild(lockNumber).gameObject;
                key.SetActive(true);
                unlock.Play();
            }
            // This check runs on every call for a still-closed lock, so the vault opens on the
            // call that opens the fourth lock.
            for(int i = 0; i < locksOpen.Length; i++) {
                if (!locksOpen[i])
                    return;
            }
            vault_opening.Play();
            closedVault.SetActive(false);
            openVault.SetActive(true);
            continueButton.SetActive(true);
            continueButtonText.text = languageScript.GetString("continue");
        }
    }

    public void Continue() {
        LoadScene();
    }

    private void LoadScene() {
        // GameSettings picks the destination scene from the selected island.
        SceneManager.LoadScene(GameSettings.GetNextScene(GameSettings.selectedIsland));
    }

    public void BackButton() {
        SceneManager.LoadScene("Map");
    }
}
