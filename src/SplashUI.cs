/*
 * Calls server authentication, then after a two-second wait loads a saved stage, the tutorial when
 * the run count is zero, or the Main scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SplashUI : MonoBehaviour {

    public virtual void Start() {
    	ScoreManager.AuthenticateWithServer();
        StartCoroutine(LoadNextLevel());
    }

    public virtual IEnumerator LoadNextLevel() {
        yield return new WaitForSeconds(2.0f);
        // Saved tile data is checked first, so it takes priority over the run-count check.
        if(StateManager.Instance().IsTileDataAvailable()) {
            FakeLoader.LoadStageWithText("Restoring last game...");
        }
        else if(GameSettings.Instance().GetRunCount() == 0) {
            FakeLoader.LoadTutorialWithText("Loading Assault Vector tutorial...");
        }
        else {
            Application.LoadLevel("Main");
        }
    }

}
