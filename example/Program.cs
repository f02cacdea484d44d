/*
 * Runs the start-up without a player: builds the first scene, registers the main scene, then steps
 * frames with EngineHost.Frame until the Preloader is destroyed or 2000 frames pass. After each
 * frame it checks the loading screen, loading bar, character field, active scene and input state.
 * It prints each milestone once, with the game time, and keeps one flag per milestone. It returns
 * exit code 0 when the Preloader went away and 1 otherwise.
 */
using System;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.Daydream;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: builds the first scene, runs frames until the Preloader has finished and prints each step.
internal static class Program
{
    private static int Main()
    {
        Preloader preloader = FirstScene.Build();
        FirstScene.RegisterMainScene();
        GameObject loadingScreen = GameObject.Find("LoadingScreen");
        Transform loadingBar = GameObject.Find("LoadingBar").transform;

        bool shown = false, hidden = false, screenGone = false, sceneLoaded = false, inputOn = false, copySeen = false;
        // The prefab reference is taken before any frame runs, so a later, different value in the
        // field marks the copy.
        object prefab = preloader.CharacterField();
        // Starting at -1 makes the first bar scale read after the screen shows get printed.
        float bar = -1f;
        for (int frame = 0; frame < 2000 && preloader != null; frame++)
        {
            EngineHost.Frame();
            string at = $"[{Time.time:0.000} s]";
            if (!shown && loadingScreen != null && loadingScreen.activeSelf)
            {
                shown = true;
                Console.WriteLine($"{at} loading screen shown");
            }
            // ReferenceEquals skips Unity's overloaded equality, so a copy that is already
            // destroyed still counts as different from the prefab.
            if (!copySeen && !ReferenceEquals(preloader.CharacterField(), prefab))
            {
                copySeen = true;
                Console.WriteLine($"{at} character copy made from the prefab, " + (preloader.CharacterField() == null ? "destroyed after its frame" : "still there"));
            }
            if (loadingBar != null && loadingBar.localScale.x != bar && shown)
            {
                bar = loadingBar.localScale.x;
                Console.WriteLine($"{at} loading bar x scale {bar:0.00}");
            }
            if (!sceneLoaded && SceneManager.GetActiveScene().name == FirstScene.MainSceneName)
            {
                sceneLoaded = true;
                Console.WriteLine($"{at} scene {FirstScene.MainSceneIndex} ({FirstScene.MainSceneName}) loaded");
            }
            if (shown && !hidden && loadingScreen != null && !loadingScreen.activeSelf)
            {
                hidden = true;
                Console.WriteLine($"{at} loading screen hidden");
            }
            // Unity's == reports a destroyed object as null, which is how destruction shows here.
            if (!screenGone && loadingScreen == null)
            {
                screenGone = true;
                Console.WriteLine($"{at} loading screen destroyed");
            }
            if (!inputOn && InputController.Instance.IsActive && !DaydreamPlayer.Instance.Loading && shown)
            {
                inputOn = true;
                Console.WriteLine($"{at} DaydreamPlayer.Loading false, input enabled");
            }
        }
        Console.WriteLine(preloader == null ? $"[{Time.time:0.000} s] Preloader gone" : "Preloader still running");
        return preloader == null ? 0 : 1;
    }
}
