/*
 * A single Preloader survives scene changes and, on its first LateUpdate, starts loading the main
 * scene once. LoadMainGame shows the loading screen, creates a copy of the character prefab with
 * its pathfinding, avoidance and agent components removed and every child switched on, and
 * destroys that copy after one frame. It then loads build index 1 asynchronously and widens the
 * bar as the load progresses. When the load finishes it removes the loading screen, clears the
 * Loading flag, turns input on and destroys itself. Each Update keeps this object at the centre of
 * the main camera's view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using RENNOTIA.Daydream;
using RENNOTIA.Frostbound;            //only needed IF we are using the common Audio system
using RENNOTIA.Frostbound.Audio;      //only needed IF we are using the common Audio system

using RENNOTIA.BriviRex.GlobalEvents;    //only needed IF using events
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.BriviRex.Controllers;
using RENNOTIA.BriviRex.Prototype;
using RENNOTIA.BriviRex.Assets.Code.Prototype;
using System.Collections.Generic;
using RENNOTIA.BriviRex.Prototype.PlayControl;
using Pathfinding.RVO;
using System.Collections;

public class Preloader : MonoBehaviour
{
    [SerializeField]
    private CameraFader _fader;
    [SerializeField]
    private Transform _characterHelperTransform;
    [SerializeField]
    private GameObject _customizableCharacterPrefab;
    [SerializeField]
    private HeadBodyData _characterData;
    [SerializeField]
    private GameObject _loadingScreen;
    [SerializeField]
    private Transform _loadingBar;

    /// <summary>
    /// Scene load operation; null until LoadMainGame starts loading build index 1.
    /// </summary>
    AsyncOperation async = null;

    public static Preloader Instance { get; private set; }

    private const float LOADING_LIMIT = 0.33f;
    private const float BUNDLE_LIMIT = 0.66f;
    /// <summary>
    /// True until the first LateUpdate, which starts loading once and then clears it.
    /// </summary>
    private bool _needSkip = true;

    private void Awake()
    {
        // Unity's == treats a destroyed Preloader as null, so once this one destroys itself at the
        // end of loading, a later Preloader can become Instance.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Debug.LogWarning("Preloader Instance already exists.");
            Destroy(this.gameObject);
        }
    }

    private void Start()
    {
        _loadingScreen.SetActive(false);
    }

    private void LateUpdate()
    {
        if (_needSkip)
        {
            OnAcknoledgeDisclaimer();
            _needSkip = false;
        }
    }

    private void Update()
    {
        // Viewport point (0.5, 0.5) at depth 50 is the screen centre, 50 units in front of the
        // main camera; copying the camera's rotation makes this object face the same way.
        transform.position = Camera.main.ViewportToWorldPoint(Vector3.one / 2f + new Vector3(0, 0, 50f));
        transform.rotation = Camera.main.transform.rotation;
    }

    public void OnAcknoledgeDisclaimer()
    {
        // Loading works as a guard, so a second call while it is true does nothing. If the named
        // object is found, Loading stays true and no load starts, because only LoadMainGame clears
        // the flag.
        if (DaydreamPlayer.Instance.Loading == false)
        {
            DaydreamPlayer.Instance.Loading = true;
            if (GameObject.Find("LEGOCoreSDKAlertWasPresented") == null)
                StartCoroutine(LoadMainGame());
        }
    }

    private IEnumerator LoadMainGame()
    {
        _loadingScreen.SetActive(true);
        // The bar's width is its x scale, from 0 to 1. Starting at 0 and yielding one frame lets
        // the loading screen draw before the instantiation below.
        _loadingBar.localScale = new Vector3(0f, 1f, 1f);
        yield return null;

        // From here on the field holds the scene copy, not the prefab.
        _customizableCharacterPrefab = Instantiate<GameObject>(_customizableCharacterPrefab, _characterHelperTransform.position, _characterHelperTransform.rotation);

        // DestroyImmediate removes each component at once, before the children are switched on
        // below, rather than at the end of the frame as Destroy would.
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<RVOController>());
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<PlaceableController>());
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<RENNOTIA.BriviRex.Prototype.BRAINz.Agent>());
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<RENNOTIA.BriviRex.Prototype.BRAINz.AIPathEx>());
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<RENNOTIA.BriviRex.Prototype.BRAINz.BundleBeckoner>());
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<Pathfinding.SimpleSmoothModifier>());
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<Pathfinding.RaycastModifier>());
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<Seeker>());
        DestroyImmediate(_customizableCharacterPrefab.GetComponent<RENNOTIA.BriviRex.Prototype.BRAINz.InvitationLock>());

        // Passing true includes inactive children, so every object in the copy's hierarchy is
        // switched on.
        Transform[] allchildren = _customizableCharacterPrefab.GetComponentsInChildren<Transform>(true);
        for (int index = 0; index < allchildren.Length; index++)
        {
            allchildren[index].gameObject.SetActive(true);
        }

        yield return new WaitForEndOfFrame();
        // The copy exists until the end of this frame and is destroyed before the scene load
        // begins.
        Destroy(_customizableCharacterPrefab);

        // Fire Off the loading process earlier
        async = SceneManager.LoadSceneAsync(1);
        async.priority = int.MaxValue;
        // Activation is allowed, so isDone turns true once the new scene has been switched in.
        async.allowSceneActivation = true;

        while (!async.isDone)
        {
            // Progress sets the bar width directly; for example, a progress of 0.45 draws the bar
            // at 45% width.
            _loadingBar.localScale = new Vector3(async.progress, 1f, 1f);
            yield return null;
        }

        yield return null;

        Debug.Log($"async: {async}, TangoPlayspaceUI: {TangoPlayspaceUI.Instance}");
        
        _loadingScreen.SetActive(false);
        // The screen is hidden first and destroyed 0.75 s later. Loading and input are restored
        // only after this wait, and the Preloader removes itself last.
        yield return new WaitForSeconds(0.75f);
        Destroy(_loadingScreen);
        DaydreamPlayer.Instance.Loading = false;
        InputController.Instance.SetActive(true);
        Destroy(this.gameObject);
    }
}
