/*
 * Walks the menu, game-over and loading scene flows. Scene changes and quit requests are checked
 * through the test engine's recorded values.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuStartsAGameAndQuits()
    {
        // QuitCalled is static and can persist between tests, so it is cleared before being
        // checked.
        Engine.QuitCalled = false;
        Host.Load("MainMenu");
        Host.Run("click New Game");
        Assert.Equal("Game", Host.Scene);
        Host.Run("click Pause");
        Host.Run("click Main Menu");
        Assert.Equal("MainMenu", Host.Scene);
        // Leaving from the pause menu must restore normal time, since pausing set the time scale
        // to 0.
        Assert.Equal(1, Time.timeScale);
        Host.Run("click Exit");
        Assert.True(Engine.QuitCalled);
    }

    [Fact]
    public void GameOverSceneLeadsBackToANewGame()
    {
        Host.Load("Game");
        GameManager ended = GameManager.Instance;
        ended.EndedGame();
        // EndedGame only requests a scene, so the test loads the requested scene itself.
        Host.Load(Engine.RequestedScene);
        Assert.Equal("GameOverScene", Host.Scene);
        Host.Run("click Main Menu");
        Host.Run("click New Game");
        Assert.NotSame(ended, GameManager.Instance);
        Assert.True(GameManager.Instance != null);

        // SceneLoader is expected to store the target scene under "OnArrive" and go through
        // LoadingScene rather than load the target directly.
        new GameObject("Loader").AddComponent<SceneLoader>().LoadScene("Game");
        Assert.Equal("Game", PlayerPrefs.GetString("OnArrive"));
        Assert.Equal("LoadingScene", Engine.RequestedScene);
    }
}
