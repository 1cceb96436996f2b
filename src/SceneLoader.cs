/*
 * Stores the target scene name in PlayerPrefs under OnArrive, then loads LoadingScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        PlayerPrefs.SetString("OnArrive", sceneName);
        SceneManager.LoadScene("LoadingScene");
    }
}
