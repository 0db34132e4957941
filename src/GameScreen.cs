/// <summary>
/// Values are scene indexes, as ScreenTransitionManager.StartingScreenName is indexed by the
/// loaded scene: the tab bar (menu) scene is 1.
/// </summary>
public enum GameScreen
{
    Tabbar = 1
}
