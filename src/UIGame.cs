/*
 * Returns to the main menu scene when its button is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIGame : MonoBehaviour {

    public void btnGoToMainMenu_click()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
