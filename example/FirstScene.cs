using System.Reflection;
using Pathfinding;
using Pathfinding.RVO;
using RENNOTIA.BriviRex.Core;
using RENNOTIA.BriviRex.Prototype.BRAINz;
using RENNOTIA.BriviRex.Prototype.PlayControl;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.Daydream;
using RENNOTIA.Entities;
using UnityEngine;

// The host's part of the start: the first scene (build index 0) made from the game's real classes,
// and the main scene registered for build index 1.
public static class FirstScene
{
    public const int MainSceneIndex = 1;
    public const string MainSceneName = "Main";

    public static Preloader Build()
    {
        // The player rig outlives the scene load, and with it the main camera and the input.
        var player = new GameObject("DaydreamPlayer");
        player.AddComponent<DaydreamPlayer>();
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.SetParent(player.transform);
        var input = new GameObject("InputController");
        input.AddComponent<InputController>();
        input.transform.SetParent(player.transform);

        // As in a scene file, the Preloader's fields are filled before it wakes.
        var preloaderObject = new GameObject("Preloader");
        preloaderObject.SetActive(false);
        var preloader = preloaderObject.AddComponent<Preloader>();

        // The loading screen hangs under the Preloader, which keeps it in front of the camera.
        var loadingScreen = new GameObject("LoadingScreen");
        loadingScreen.transform.SetParent(preloaderObject.transform);
        var loadingBar = new GameObject("LoadingBar");
        loadingBar.transform.SetParent(loadingScreen.transform);
        var characterHelper = new GameObject("CharacterHelper");
        characterHelper.transform.position = new Vector3(0f, 0f, 3f);

        Set(preloader, "_loadingScreen", loadingScreen);
        Set(preloader, "_loadingBar", loadingBar.transform);
        Set(preloader, "_characterHelperTransform", characterHelper.transform);
        Set(preloader, "_customizableCharacterPrefab", BuildCharacterPrefab());
        preloaderObject.SetActive(true);
        return preloader;
    }

    public static void RegisterMainScene()
    {
        EngineHost.RegisterScene(MainSceneIndex, MainSceneName, () =>
        {
            // The scene's services come first, so the objects after them can locate them.
            var services = new GameObject("Services");
            services.AddComponent<EntityTracker>();
            services.AddComponent<TangoUIManager>();
            new GameObject("MainSceneRoot");
        });
    }

    private static GameObject BuildCharacterPrefab()
    {
        var prefab = new GameObject("CustomizableCharacter");
        prefab.SetActive(false);
        prefab.AddComponent<RVOController>();
        prefab.AddComponent<PlaceableController>();
        prefab.AddComponent<Agent>();
        prefab.AddComponent<AIPathEx>();
        prefab.AddComponent<BundleBeckoner>();
        prefab.AddComponent<SimpleSmoothModifier>();
        prefab.AddComponent<RaycastModifier>();
        prefab.AddComponent<Seeker>();
        prefab.AddComponent<InvitationLock>();
        foreach (string part in new[] { "Head", "Body", "Legs" })
        {
            var child = new GameObject(part);
            child.transform.SetParent(prefab.transform);
            child.SetActive(false);
        }
        return prefab;
    }

    // What the Preloader's character field holds now: the prefab, then the copy made from it.
    public static GameObject CharacterField(this Preloader preloader)
    {
        return (GameObject)Field(preloader, "_customizableCharacterPrefab").GetValue(preloader);
    }

    private static FieldInfo Field(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
    }

    private static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }
}
