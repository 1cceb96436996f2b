/*
 * Menu buttons load the scene at build index 1 for a new game or index 0 for the menu, or they
 * quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    private void Start()
    {
        var clouds = GetComponentsInChildren<Transform>();
    }

    public void NewGame()
    {
        SceneManager.LoadScene(1);
    }

    public void MainMenuLoad()
    {
        SceneManager.LoadScene(0);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
