using System.Collections.Generic;
using System.Linq;
using LEGO;
using LEGO.BrickFactory;
using LEGO.Connectivity;
using RENNOTIA.BriviRex.Bricks;
using RENNOTIA.BriviRex.Pointer;
using UnityEngine;
using Xunit;

// FieldInfoFactory, AutoconnectBaseBricks and PointerCollider. The primitives are made-up test data in tests/Resources/LEGO/Primitives.
public class BricksTests : EngineTest
{
    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).sqrMagnitude < 1e-6f, "expected " + expected + " got " + actual);
    }

    private static BaseBrick Brick(string designId, Vector3 position)
    {
        var go = new GameObject(designId);
        go.transform.position = position;
        BaseBrick brick = go.AddComponent<BaseBrick>();
        brick.designId = designId;
        return brick;
    }

    [Fact]
    public void GetFieldsForBrick_ReadsWhitelistedKnobsAndCaches()
    {
        List<FieldInfo> fields = FieldInfoFactory.GetFieldsForBrick("h7test1");

        // 3x1 knob field (middle cell's type 29 is skipped) plus a 1x1 anti-stud field (type 23).
        Assert.Equal(3, fields.Count);
        var knobs = fields.Cast<KnobFieldInfo>().ToList();
        Near(new Vector3(-1.4f, 1f, 0.4f), knobs[0].Position);
        Near(new Vector3(-3.0f, 1f, 0.4f), knobs[1].Position);
        Near(new Vector3(-0.4f, 0f, 0.4f), knobs[2].Position);
        Assert.Equal(new[] { 2, 17, 3 }, knobs.Select(k => k.ConnectionType));
        Assert.Equal(new[] { FieldInfoType.KnobField, FieldInfoType.KnobField, FieldInfoType.AntiStud }, knobs.Select(k => k.Type));
        Near(Vector3.up, knobs[0].Normal);
        Near(new Vector3(-1f, 0f, 0f), knobs[0].Tangent);

        // The cache holds a copy: the caller's list is its own, later calls share the cached one.
        fields.Clear();
        List<FieldInfo> cached = FieldInfoFactory.GetFieldsForBrick("h7test1");
        Assert.Equal(3, cached.Count);
        Assert.Same(cached, FieldInfoFactory.GetFieldsForBrick("h7test1"));
    }

    [Theory]
    [InlineData("h7missing", "Primitive not found for h7missing")]
    [InlineData("h7bad", "Exception: System.Xml.XmlException")]
    public void GetFieldsForBrick_UnknownOrMalformed_LogsAndReturnsNull(string id, string logged)
    {
        Assert.Null(FieldInfoFactory.GetFieldsForBrick(id));
        Assert.Contains(EngineHost.Logs, l => l.Value.StartsWith(logged));
        // Failures are not cached: the next call tries (and logs) again.
        int count = EngineHost.Logs.Count;
        Assert.Null(FieldInfoFactory.GetFieldsForBrick(id));
        Assert.True(EngineHost.Logs.Count > count);
    }

    [Fact]
    public void AutoconnectBaseBricks_EnableConnectsTouchingFields_DisableClears()
    {
        BaseBrick plate = Brick("h7plate", Vector3.zero);
        // Anti-studs sit on two of the plate's four studs; one tile is far away, and a second
        // plate on the first has studs at the same places but studs never join studs.
        BaseBrick onStud = Brick("h7tile", new Vector3(0f, 0.32f, 0f));
        BaseBrick onOtherStud = Brick("h7tile", new Vector3(-0.8f, 0.32f, 0.8f));
        BaseBrick away = Brick("h7tile", new Vector3(5f, 0f, 5f));
        Brick("h7plate", Vector3.zero);

        var auto = plate.gameObject.AddComponent<AutoconnectBaseBricks>();

        Assert.Equal(2, plate.GetFreeConnectionFields().Count);
        Assert.Empty(onStud.GetFreeConnectionFields());
        Assert.Empty(onOtherStud.GetFreeConnectionFields());
        Assert.Same(plate, onStud.ConnectionFields[0].ConnectedTo.Brick);
        Assert.Single(away.GetFreeConnectionFields());

        auto.enabled = false;
        Assert.Equal(4, plate.GetFreeConnectionFields().Count);
        Assert.Single(onStud.GetFreeConnectionFields());

        // Toggling rebuilds them.
        auto.enabled = true;
        Assert.Equal(2, plate.GetFreeConnectionFields().Count);

        // A brick that goes frees the studs it sat on.
        Object.Destroy(onStud.gameObject);
        EngineHost.Frame();
        Assert.Equal(3, plate.GetFreeConnectionFields().Count);
    }

    [Fact]
    public void PointerCollider_TracksBricksWithFreeFields_KeepsClosest()
    {
        var go = new GameObject("pointer");
        go.AddComponent<SphereCollider>();
        var pointer = go.AddComponent<PointerCollider>();

        // Tile anti-studs sit at the brick's position + (-0.4, 0, 0.4).
        BaseBrick far = Brick("h7tile", new Vector3(2.4f, 0f, -0.4f));
        BaseBrick near = Brick("h7tile", new Vector3(1.4f, 0f, -0.4f));
        BaseBrick noFields = Brick("h7missing", Vector3.zero);
        var farPart = new GameObject("part");
        farPart.transform.SetParent(far.transform, false);
        Collider farCollider = farPart.AddComponent<BoxCollider>();
        Collider nearCollider = near.gameObject.AddComponent<BoxCollider>();

        Collider noFieldsCollider = noFields.gameObject.AddComponent<BoxCollider>();
        EngineHost.SendMessage(go, "OnTriggerEnter", noFieldsCollider);
        Assert.Null(pointer.ClosestBrick);

        // The first one is closest at once (found through the collider's parent); an untracked one does not take its place.
        EngineHost.SendMessage(go, "OnTriggerEnter", farCollider);
        EngineHost.SendMessage(go, "OnTriggerEnter", noFieldsCollider);
        Assert.Same(far, pointer.ClosestBrick);

        // With two, the next frame picks the one whose free field is nearer.
        EngineHost.SendMessage(go, "OnTriggerEnter", nearCollider);
        EngineHost.Frame();
        Assert.Same(near, pointer.ClosestBrick);

        // When the closest one moves off and leaves, the next frame picks the other.
        near.transform.position = new Vector3(9f, 0f, 0f);
        EngineHost.SendMessage(go, "OnTriggerExit", nearCollider);
        EngineHost.Frame();
        Assert.Same(far, pointer.ClosestBrick);
        EngineHost.SendMessage(go, "OnTriggerExit", farCollider);
        Assert.Null(pointer.ClosestBrick);
    }
}
