/*
 * Tests how entities are registered and found. An EntityTracker becomes the located
 * IEntityTracker. Each EntityReference registers its entity with the tracker and answers tag
 * queries over its TagReference children. BinderSource walks up the hierarchy to the nearest
 * EntityReference. The helpers build objects as a scene would, writing private serialized fields
 * through reflection before the components wake.
 */
using System.Linq;
using System.Reflection;
using RENNOTIA.Core;
using RENNOTIA.Entities;
using UnityEngine;
using Xunit;

// Writes a private serialized field, as the inspector would.
internal static class SerializedFields
{
    /// <summary>
    /// Walks from the runtime type up through each base type because GetField does not return
    /// private fields declared on a base class. The first declaring type wins. If no type in the
    /// chain has the field, it throws ArgumentException carrying the field name, so a renamed field
    /// fails the test instead of leaving its default value.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new System.ArgumentException(field);
    }
}

public class EntitiesTests : EngineTest
{
    internal static EntityTracker MakeTracker()
    {
        // Tests that use references create the tracker first. The first test checks that it is
        // what Services.Locate<IEntityTracker> returns.
        return new GameObject("EntityTracker").AddComponent<EntityTracker>();
    }

    internal static EntityReference MakeEntityReference(GameObject go, Entity entity)
    {
        bool active = go.activeSelf;
        // In Unity a component added to an inactive object does not run Awake or OnEnable until
        // the object is activated, so _entity is in place before the reference first runs.
        go.SetActive(false);
        var reference = go.AddComponent<EntityReference>();
        SerializedFields.Set(reference, "_entity", entity);
        // Puts back the caller's active state, so an object that was already inactive stays that
        // way.
        go.SetActive(active);
        return reference;
    }

    private static TagReference AddTags(GameObject parent, string name, params Tag[] tags)
    {
        // Each call adds one new child under parent with its own tag list. The order of the calls
        // is the order GetAll is expected to return the children in.
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        var tagReference = go.AddComponent<TagReference>();
        SerializedFields.Set(tagReference, "_tags", tags);
        return tagReference;
    }

    [Fact]
    public void EntityReferenceRegistersAndFindsTaggedChildren()
    {
        EntityTracker tracker = MakeTracker();
        Entity entity = ScriptableObject.CreateInstance<Entity>();
        Tag button = ScriptableObject.CreateInstance<Tag>(), icon = ScriptableObject.CreateInstance<Tag>(),
            absent = ScriptableObject.CreateInstance<Tag>();
        var root = new GameObject("Panel");
        EntityReference reference = MakeEntityReference(root, entity);
        TagReference first = AddTags(root, "First", button);
        TagReference second = AddTags(root, "Second", button, icon);
        second.gameObject.SetActive(false); // inactive children count too

        Assert.Same(tracker, Services.Locate<IEntityTracker>());
        Assert.Same(reference, tracker.Find(entity));
        Assert.Same(first, reference.Get(button));
        // GetAll keeps child order. For a tag no child carries, both Get and GetAll give null
        // rather than an empty result.
        Assert.Equal(new[] { first, second }, reference.GetAll(button));
        Assert.Same(second, reference.Get(icon));
        Assert.True(reference.HasTag(icon));
        Assert.False(reference.HasTag(absent));
        Assert.Null(reference.Get(absent));
        Assert.Null(reference.GetAll(absent));
        // The children carry button, and button with icon. A set holding both plus an extra tag
        // matches, while icon alone, which lacks button, does not.
        Assert.True(reference.TagMatcher.Matches(new[] { icon, button, absent }));
        Assert.False(reference.TagMatcher.Matches(new[] { icon }));

        // Destroyed, it unregisters: Find warns and gives null.
        Object.Destroy(root);
        // Destroy takes effect at the end of a frame, so the unregistration is only visible after
        // Frame.
        EngineHost.Frame();
        Assert.Null(tracker.Find(entity));
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Warning && l.Value.Contains("No EntityReference"));
    }

    [Fact]
    public void BinderSourceFindsNearestEntityReferenceUpwards()
    {
        MakeTracker();
        var outer = new GameObject("Outer");
        var inner = new GameObject("Inner");
        inner.transform.SetParent(outer.transform);
        var leaf = new GameObject("Leaf");
        leaf.transform.SetParent(inner.transform);
        // Both outer and inner carry references. The leaf's source must resolve to inner, the
        // nearest one upward, even though its parent source resolves to outer.
        EntityReference outerRef = MakeEntityReference(outer, ScriptableObject.CreateInstance<Entity>());
        EntityReference innerRef = MakeEntityReference(inner, ScriptableObject.CreateInstance<Entity>());

        var parent = new BinderSource(outer);
        var source = new BinderSource(leaf, parent);
        Assert.Same(innerRef, source.EntityReference);
        Assert.Same(outerRef, parent.EntityReference);
        Assert.Null(new BinderSource(new GameObject("Loose")).EntityReference);
        Assert.Null(BinderSource.Empty.EntityReference);
    }

    [Fact]
    public void BinderComponentStateDisposesOnlyAddedComponents()
    {
        var go = new GameObject("Bound");
        var added = go.AddComponent<BoxCollider>();
        var existing = go.AddComponent<MeshRenderer>();
        // Only the state built with true destroys its component on Dispose. The other leaves an
        // existing component in place.
        new BinderComponentState(added, true).Dispose();
        new BinderComponentState(existing, false).Dispose();
        EngineHost.Frame();
        // Unity's overloaded == reports a destroyed object as null, which is what these checks
        // rely on.
        Assert.True(added == null);
        Assert.False(existing == null);
    }
}
