using System.Reflection;
using UnityEngine;

/// <summary>
/// The engine's part: builds each scene from the game's real components with the inspector values
/// and references the scripts need, and registers the prefabs they load by path.
/// </summary>
public static partial class Scenes
{
    public static string[] Glyphs = { "#", "$", "%", "&", "@", "!", "?", "~" };

    public static void Register()
    {
        Host.RegisterScene("Login", BuildLogin);
        Host.RegisterScene("SplashScreen", BuildSplashScreen);
        Host.RegisterScene("Egg", BuildEgg);
        Host.RegisterScene("Main", BuildMain);
        RegisterDragonPrefabs();
        RegisterWorldPrefabs();
        Persistent();
    }

    // DatabaseManager, ScenesLoader and GlobalTimer live across scene loads.
    public static void Persistent()
    {
        GameObject manager = new GameObject("DatabaseManager");
        DatabaseManager database = manager.AddComponent<DatabaseManager>();
        database.glyphs = Glyphs;
        manager.AddComponent<GetNewsFromServer>();
        manager.AddComponent<App_Info>();
        database.net = manager.AddComponent<Network_Info>();
        database.windowManager = manager.AddComponent<WindowManager>();
        database.registerAd = manager.AddComponent<RegisterAd>();
        SetField(database, "waiter", manager.AddComponent<waiter>());
        SetField(database, "treePlanting", manager.AddComponent<TreePlantingNow>());
        Object.DontDestroyOnLoad(manager);

        GameObject loader = new GameObject("ScenesLoader");
        loader.AddComponent<ScenesLoader>();
        Object.DontDestroyOnLoad(loader);

        GameObject timer = new GameObject("GlobalTimer");
        timer.AddComponent<GlobalTimer>();
    }

    // An inspector value of a private [SerializeField] field.
    public static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
