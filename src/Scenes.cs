/// <summary>
/// Loads the game's three scenes by name and remembers which one is open.
/// </summary>
public class Scenes
{
    public static string CURRENTSCENE = "Login";

    public static void LoadSeneceLogin()
    {
        LoadScene("Login");
    }

    public static void LoadSeneceHome()
    {
        LoadScene("Home");
    }

    public static void LoadSeneceGamePlay()
    {
        LoadScene("GamePlay");
    }

    static void LoadScene(string nameScene)
    {
        CURRENTSCENE = nameScene;
        LoadingController.Instance.LoadScene(nameScene);
    }
}
