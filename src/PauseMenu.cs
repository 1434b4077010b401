using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{

//Pause menu buttons. The pause state itself is toggled by the Overlord.
    
    
    public Canvas quitMenu;

    public Button resume;
    public Button quit;
    public GameObject overlord;

    // Start is called before the first frame update
    void Start()
    {
       
        quitMenu.enabled = false;
    }

    public void Resume()
    {
        // Only the flag is cleared here; Overlord.Update then puts timeScale back and hides the
        // menu.
        overlord.GetComponent<Overlord>().pause = false;
    }

    public void QuitPress()
    {
        quitMenu.enabled = true;
        // Both main buttons are turned off while the quit prompt is open; NoPress turns them back
        // on.
        resume.enabled = false;
        quit.enabled = false;
    }

    public void ExitGame()
    {
       
        Application.Quit();
    }
    public void Restart()
    {
        // The restart loads the scene at build index 1.
        SceneManager.LoadScene(1);
       
    }
    public void NoPress()
    {
        quitMenu.enabled = false;
        resume.enabled = true;
        quit.enabled = true;
    }

   

 
}
