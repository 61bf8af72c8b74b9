/// <summary>
/// Scene indexes that have no controller type of their own; System is the chat scene.
/// </summary>
public enum SceneNames
{
    SplashScene = 1,
    LoginScene = 2,
    System = 4
}
