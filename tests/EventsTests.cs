/*
 * Tests the global event assets, which hold registered UnityEvent responses and raise them, with
 * typed variants that carry a payload. It also covers the listener components that register while
 * enabled, and a group listener that enables and disables its subordinates. The
 * LocalizationController is tested as a single instance that picks language data and broadcasts it
 * through a localization event. In sticky mode an event that was raised also reaches responses
 * registered afterwards, until it is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using RENNOTIA.BriviRex;
using RENNOTIA.BriviRex.Controllers;
using RENNOTIA.BriviRex.GlobalEvents;
using RENNOTIA.BriviRex.Pointer;
using RENNOTIA.BriviRex.Prototype.Bricks;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static RENNOTIA.BriviRex.Controllers.LocalizationController;

public class EventsTests : EngineTest
{
    [Fact]
    public void GlobalEventRaisesNewestFirstAndWarnsOnNullResponse()
    {
        var ev = ScriptableObject.CreateInstance<GlobalEvent>();
        // The null-response warning names the event, so it needs a name for the log check at the
        // end.
        ev.name = "Tick";
        var order = new List<string>();
        var first = new UnityEvent();
        first.AddListener(() => order.Add("first"));
        var second = new UnityEvent();
        second.AddListener(() => order.Add("second"));
        ev.RegisterEvent(first);
        ev.RegisterEvent(second);
        // Registering null is accepted here. The problem only shows up as a warning when the event
        // is raised.
        ev.RegisterEvent(null);

        ev.Raise();
        // Responses run newest first: second was registered after first, yet it is heard first.
        Assert.Equal(new[] { "second", "first" }, order);
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Warning && l.Value.Contains("null response for Tick"));

        order.Clear();
        ev.UnregisterEvent(second);
        ev.Raise();
        Assert.Equal(new[] { "first" }, order);

        // Once raised, a sticky event fires a response registered later that asks for it, until cleared.
        ev.Sticky = true;
        ev.Raise();
        order.Clear();
        // Trace: the sticky raise above makes this registration fire second at once. After
        // unregistering and ClearStickyEvents, registering again fires nothing, so order holds a
        // single "second".
        ev.RegisterEvent(second, true);
        ev.UnregisterEvent(second);
        ev.ClearStickyEvents();
        ev.RegisterEvent(second, true);
        Assert.Equal(new[] { "second" }, order);
    }

    [Fact]
    public void ListenerComponentsFollowEnableAndPassThePayload()
    {
        var ev = ScriptableObject.CreateInstance<LocalizationGlobalEvent>();
        var data = ScriptableObject.CreateInstance<LocalizationData>();
        var order = new List<string>();
        var untyped = new UnityEvent();
        untyped.AddListener(() => order.Add("untyped"));
        ev.RegisterEvent(untyped);

        var go = new GameObject("Listeners");
        // Kept inactive so no listener enables, and so registers, before its GlobalEvent and
        // Response are assigned.
        go.SetActive(false);
        var listener = go.AddComponent<LocalizationGlobalEventListener>();
        listener.GlobalEvent = ev;
        LocalizationData received = null;
        listener.Response.AddListener(d => { received = d; order.Add("typed"); });
        var group = go.AddComponent<GlobalEventListener>();
        group.SubordinateListeners.Add(listener);
        var pointerEvent = ScriptableObject.CreateInstance<PointerInteractableGlobalEvent>();
        var pointer = go.AddComponent<InteractionPointerGlobalEventListener>();
        pointer.GlobalEvent = pointerEvent;
        var targetObject = new GameObject("Target");
        targetObject.SetActive(false); // only a payload: it never wakes
        var target = targetObject.AddComponent<PointerInteractable>();
        pointer.Response.AddListener(p => order.Add(p == target ? "pointer" : "?"));
        group.SubordinateListeners.Add(pointer);
        // Activating enables the listeners, which register their responses with their events.
        go.SetActive(true);

        ev.Raise(data);
        pointerEvent.Raise(target);
        Assert.Same(data, received);
        // The untyped response, registered directly before the listener enabled, is expected ahead
        // of the typed listener. The pointer listener receives the exact target passed to Raise.
        Assert.Equal(new[] { "untyped", "typed", "pointer" }, order);

        // The group switches its subordinate off, which unregisters it.
        group.enabled = false;
        // Disabling the group switches off every subordinate in its list.
        Assert.False(listener.enabled || pointer.enabled);
        received = null;
        ev.Raise(data);
        pointerEvent.Raise(target);
        Assert.Null(received);
        Assert.Equal("untyped", order.Last()); // registered directly, so it still hears

        group.enabled = true;
        // Re-enabling the group turns its subordinates back on, and they hear the next raise
        // again.
        Assert.True(listener.enabled);
        ev.Raise(data);
        Assert.Same(data, received);

        // On a sticky event a listener enabled after the raise hears its payload.
        ev.Sticky = true;
        ev.Raise(data);
        listener.enabled = false;
        received = null;
        // Re-enabling after a sticky raise delivers the last payload straight away, with no new
        // Raise.
        listener.enabled = true;
        Assert.Same(data, received);
    }

    private static LocalizationData Data(LanguageCode language, LocaleCode locale)
    {
        var data = ScriptableObject.CreateInstance<LocalizationData>();
        data.LanguageID.LanguageCode = language;
        data.LanguageID.LocaleCode = locale;
        return data;
    }

    /// <summary>
    /// The object stays inactive while the data and raiser fields are written, so the controller
    /// wakes with them in place. raiser may be null, as for the second controller and the theory
    /// cases.
    /// </summary>
    private static LocalizationController MakeController(string name, LocalizationData[] data, LocalizationGlobalEvent raiser = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var controller = go.AddComponent<LocalizationController>();
        SerializedFields.Set(controller, "_localizationData", data);
        SerializedFields.Set(controller, "_localizationEventRaiser", raiser);
        go.SetActive(true);
        return controller;
    }

    [Fact]
    public void LocalizationControllerPicksDataForCurrentLanguageAndStaysSingle()
    {
        LocalizationData fr = Data(LanguageCode.fr, LocaleCode.FR), enGB = Data(LanguageCode.en, LocaleCode.GB),
            enUS = Data(LanguageCode.en, LocaleCode.US);
        var raiser = ScriptableObject.CreateInstance<LocalizationGlobalEvent>();
        var controller = MakeController("Localization", new[] { fr, enGB, enUS }, raiser);

        // Neither editor nor device: the current language is the default en/US.
        Assert.Same(controller, LocalizationController.Instance);
        Assert.Equal(LanguageCode.en, controller.CurrentLangID.LanguageCode);
        Assert.Same(enUS, controller.CurrentLanguageData);

        // A second controller warns and destroys itself.
        var second = MakeController("Second", new[] { fr });
        // The duplicate destroys itself through Destroy, which only lands after a frame.
        EngineHost.Frame();
        Assert.True(second == null);
        Assert.Same(controller, LocalizationController.Instance);
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Warning && l.Value.Contains("already exists"));

        // On resume with a changed language the data is broadcast.
        var heard = new LocalizationDataUnityEvent();
        LocalizationData received = null;
        heard.AddListener(d => received = d);
        raiser.RegisterEvent(heard);
        // This forces a fr/FR state that differs from the en/US current language, so the resume
        // below sees a change.
        SerializedFields.Set(controller, "_currentLangID", new LanguageID { LanguageCode = LanguageCode.fr, LocaleCode = LocaleCode.FR });
        SerializedFields.Set(controller, "_currentLanguageData", fr);
        // OnApplicationPause(false) is the resume. The controller is expected to fall back to enUS
        // and broadcast it to the registered response.
        EngineHost.SendMessage(controller.gameObject, "OnApplicationPause", false);
        Assert.Same(enUS, received);
        Assert.Same(enUS, controller.CurrentLanguageData);
        received = null;
        // A second resume with the language unchanged broadcasts nothing.
        EngineHost.SendMessage(controller.gameObject, "OnApplicationPause", false);
        Assert.Null(received);
    }

    [Theory]
    [InlineData(LanguageCode.en, LocaleCode.CA, 2)] // language only: the last one of that language
    [InlineData(LanguageCode.de, LocaleCode.DE, 0)] // no match: the first
    public void GetLanguageDataPrefersLanguageThenLocale(LanguageCode language, LocaleCode locale, int expected)
    {
        // The order of this array defines which entry counts as "first" and "last" in the cases
        // above: index 0 is fr/FR and index 2 is en/US.
        var data = new[] { Data(LanguageCode.fr, LocaleCode.FR), Data(LanguageCode.en, LocaleCode.GB), Data(LanguageCode.en, LocaleCode.US) };
        var controller = MakeController("Localization", data);
        Assert.Same(data[expected], controller.GetLanguageData(new LanguageID { LanguageCode = language, LocaleCode = locale }));
    }
}
