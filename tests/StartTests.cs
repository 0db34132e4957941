// The start: scene 0 routes a first run to the tutorial, a returning player to sign-in.
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunShowsTheTutorial()
    {
        World.Fresh();
        World.Start(() => Show.ActiveScreen() == "OnboardingTutorial");
        Assert.Equal("LoginScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TutorialSeenShowsBoarding()
    {
        World.Fresh();
        PlayerPrefs.SetInt("TutorialDisplayed", 1);
        World.Start(() => Show.ActiveScreen() == "BoardingScreen");
        Assert.Empty(Engine.Exceptions);
    }
}
