/*
 * Runs the start-up sequence that FirstScene builds and checks how the Preloader hands over: the
 * loading screen and bar during the load, the switch to the main scene, a short-lived character
 * copy, and the return of input once loading ends. A probe component checks every frame for the
 * copy, which exists for one frame only. The other tests cover a second Preloader and an object
 * whose presence stops the load.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.Core;
using RENNOTIA.Daydream;
using RENNOTIA.Entities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start, through the first scene the example builds.
public class StartTests : EngineTest
{
    // Looks at the character copy while it exists (it lives for one frame only).
    private class CopyProbe : MonoBehaviour
    {
        public GameObject Seen;
        public int Components;
        public bool AllActive;

        private void LateUpdate()
        {
            GameObject copy = GameObject.Find("CustomizableCharacter(Clone)");
            // Only the first sighting is recorded; after the copy is destroyed, Seen compares
            // equal to null through Unity's overloaded equality.
            if (copy != null && Seen == null)
            {
                Seen = copy;
                Components = copy.GetComponents<Component>().Length;
                AllActive = copy.GetComponentsInChildren<Transform>(true).All(t => t.gameObject.activeSelf);
            }
        }
    }

    [Fact]
    public void PreloaderShowsLoadsTheMainSceneAndHandsOverInput()
    {
        Preloader preloader = FirstScene.Build();
        FirstScene.RegisterMainScene();
        CopyProbe probe = new GameObject("Probe").AddComponent<CopyProbe>();
        GameObject loadingScreen = GameObject.Find("LoadingScreen");
        Transform bar = GameObject.Find("LoadingBar").transform;

        EngineHost.Frame();
        Assert.True(loadingScreen.activeSelf);
        Assert.True(DaydreamPlayer.Instance.Loading);
        Assert.False(InputController.Instance.IsActive);

        var barScales = new List<float>();
        // At most 20 frames run, stopping as soon as the main scene is active; the bar's x scale
        // after each frame must include 0.6 and never decrease.
        for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != FirstScene.MainSceneName; i++)
        {
            EngineHost.Frame();
            barScales.Add(bar.localScale.x);
        }
        Assert.Equal(FirstScene.MainSceneName, SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("MainSceneRoot"));
        Assert.NotNull(Services.Locate<IEntityTracker>());
        Assert.Contains(0.6f, barScales);
        Assert.Equal(barScales.OrderBy(x => x), barScales);

        // Only the transform is left on the copy, and every part of it was switched on; then it is gone.
        Assert.Equal(1, probe.Components);
        Assert.True(probe.AllActive);
        Assert.True(probe.Seen == null);

        // Two frames after the switch the loading screen is hidden but still exists; 0.8 s later
        // it and the Preloader are destroyed, loading is over and input is active again.
        EngineHost.Frames(2);
        Assert.False(loadingScreen.activeSelf);
        Assert.True(loadingScreen != null);
        EngineHost.RunFor(0.8f);
        Assert.True(loadingScreen == null);
        Assert.False(DaydreamPlayer.Instance.Loading);
        Assert.True(InputController.Instance.IsActive);
        Assert.True(preloader == null);
    }

    [Fact]
    public void SecondPreloaderWarnsAndDestroysItself()
    {
        Preloader first = FirstScene.Build();
        var second = new GameObject("Preloader 2").AddComponent<Preloader>();
        EngineHost.Frame();

        // The later Preloader destroys itself with a warning, and the first one stays.
        Assert.True(second == null);
        Assert.True(first != null);
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Warning && l.Value == "Preloader Instance already exists.");
    }

    [Fact]
    public void CoreSdkAlertObjectStopsTheLoad()
    {
        // Only the object's name matters; with it present, after 2 s the loading screen is hidden,
        // the main scene never becomes active and the player still reports loading.
        new GameObject("LEGOCoreSDKAlertWasPresented");
        FirstScene.Build();
        FirstScene.RegisterMainScene();
        GameObject loadingScreen = GameObject.Find("LoadingScreen");
        EngineHost.RunFor(2f);

        Assert.False(loadingScreen.activeSelf);
        Assert.NotEqual(FirstScene.MainSceneName, SceneManager.GetActiveScene().name);
        Assert.True(DaydreamPlayer.Instance.Loading);
    }
}
