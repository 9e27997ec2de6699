/*
 * Creates the plugin and manager objects that startup needs, then initializes the crash-reporting,
 * help and ad services before calling Done. A static flag makes the step run only once per
 * process, and any later run finishes immediately.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInitializeEntry_IntializePlugin : GameInitializeEntryBase
{
    public GameInitializeEntry_IntializePlugin()
    {
        title = LocalizationDB.Dynamic("게임을 초기화하고 있습니다.");
    }
    /// <summary>
    /// Finds a scene object by name or instantiates Resources/PoolPrefab/&lt;name&gt;, renaming the
    /// clone so later Find calls match. The callback learns whether the object already existed.
    /// </summary>
    void Bind(string objectName, System.Action<bool, GameObject> callback = null)
    {
        GameObject gameObject = GameObject.Find(objectName);
        bool isExist = true;

        if (gameObject == null)
        {
            gameObject = UnityEngine.Object.Instantiate(Resources.Load("PoolPrefab/" + objectName)) as GameObject;
            gameObject.name = objectName;

            isExist = false;
        }

        if (callback != null)
        {
            callback(isExist, gameObject);
        }
    }

    public override void Start()
    {
        // A later run of this entry skips all binding and only calls Done.
        if (IsInitialized)
        {
            Done();
            return;
        }
        IsInitialized = true;
        Bind("SoundLoader", delegate (bool found, GameObject gameObject)
        {
        });
        Bind("SwearWordManager");
        Bind("IRV_Object");
        Bind("CrashlyticsInit");
        Bind("FabricInit");
        Singleton<ArchFabric>.inst.init();
        Singleton<HelpShiftObject>.inst.Init();
        // Fetch runs only when AdManager reports a successful Init.
        if (AdManager.inst.Init())
        {
            AdManager.inst.Fetch();
        }
        Done();
    }
    void OnHideUnity(bool isUnityShown)
    {
        Time.timeScale = ((!isUnityShown) ? 0 : 1);
    }

    public static bool IsInitialized = false;
}
