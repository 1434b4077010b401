using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu with a confirm-to-quit overlay.
/// </summary>
public class StartMenu : MonoBehaviour
{
    //User Interface
    public Canvas quitMenu;
    public Button startText;
    public Button exitText;

    /// <summary>
    /// The quit confirmation starts hidden.
    /// </summary>
    void Start()
    {
        quitMenu.enabled = false;
    }

    //Exit Game press
    /*Activate confrirm window*/
    public void ExitPress()
    {
        // Disabling the Button components stops them taking clicks while the confirmation shows.
        quitMenu.enabled = true;
        startText.enabled = false;
        exitText.enabled = false;
    }

    //No Press on confirm window
    /*Deactivate UI*/
    public void NoPress()
    {
        quitMenu.enabled = false;
        startText.enabled = true;
        exitText.enabled = true;
    }

    //Load Level
    /*Build index level 1*/
    public void StartGame()
    {
        // Loads the scene at build index 1, so the game level must be second in the build
        // settings.
        SceneManager.LoadScene(1);
    }

    //Close Game
    /*Close Game Command*/
    public void ExitGame()
    {
        Application.Quit();
    }
}
