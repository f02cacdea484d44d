/*
 * Covers the asset Index, the picker attribute's category set, and the project's JsonSerializer.
 * MakeIndex registers a Lamp prefab as a loadable resource, creates a temporary Assets/Art folder
 * and fills an Index with four entries, one with an unparsable GUID, then rebuilds its lookups.
 * The index tests query entries, resource paths, categories, loads and folder listings; the JSON
 * tests wire a JsonConfig to that index as resolver and check that values, private serialized
 * fields, ScriptableObjects, polymorphic types, shared references and asset references survive a
 * round trip. xUnit creates one class instance per test, so each test gets its own temporary root,
 * deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using RENNOTIA.AssetManagement;
using RENNOTIA.BriviRex.Prototype;
using RENNOTIA.Core;
using RENNOTIA.Json;
using UnityEngine;
using Xunit;
using Index = RENNOTIA.AssetManagement.Index;
using JsonSerializer = RENNOTIA.Json.JsonSerializer;

/// <summary>
/// Abstract, so a JsonShape field can only round-trip through the "$type" name of its concrete
/// class.
/// </summary>
public abstract class JsonShape { public string Label; }
public class JsonCircle : JsonShape { public float Radius; }
public class JsonPart { public int Size; }
/// <summary>
/// The copy's Enabled flag shows whether OnEnable ran on the deserialised instance; _mode is
/// private and reachable only through its SerializeField attribute.
/// </summary>
public class JsonSettings : ScriptableObject
{
    public float Speed;
    [SerializeField] private string _mode;
    public string Mode => _mode;
    public void SetMode(string mode) => _mode = mode;
    public bool Enabled { get; private set; }
    void OnEnable() => Enabled = true;
}

/// <summary>
/// Holds one member of each kind the JSON test round-trips; A and B are given the same JsonPart so
/// the second is written as a reference.
/// </summary>
public class JsonPayload
{
    public Vector2 V2;
    public Vector3 V3;
    public Vector4 V4;
    public Quaternion Rotation;
    [SerializeField] private int _secret;
    /// <summary>
    /// Parameterless constructor for deserialisation; the other one sets the private field.
    /// </summary>
    public JsonPayload() { }
    public JsonPayload(int secret) { _secret = secret; }
    public int Secret => _secret;
    public JsonSettings Settings;
    public JsonShape Shape;
    public JsonPart A, B;
    public GameObject Prefab;
    public TextAsset Head;
}

public class DataTests : EngineTest, IDisposable
{
    /// <summary>
    /// GUIDs as 32 hex digits without dashes, the form that both the string lookups and new
    /// Guid(string) accept in these tests.
    /// </summary>
    const string Lamp = "0a1b2c3d4e5f60718293a4b5c6d7e8f9", Ding = "11111111222233334444555555555555", Statue = "99999999888877776666555555555555", DefaultHead = "aaaaaaaa222233334444555555555555";
    /// <summary>
    /// Category values as ints, for the overloads that take an int category.
    /// </summary>
    const int Model = (int)AssetCategories.Model, Audio = (int)AssetCategories.Audio;
    /// <summary>
    /// Backslashes become '/' so paths built from the root use the same separators as the index
    /// entries.
    /// </summary>
    readonly string _root = Directory.CreateTempSubdirectory("h5-index").FullName.Replace('\\', '/');
    GameObject _lamp;

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Only Lamp is registered with EngineHost, under "Props/Lamp", its path after "Resources/"
    /// without extension; Ding's resource path resolves but loads nothing. Lamp and Statue live
    /// under the real temporary folder so folder queries find them, and Statue, outside any
    /// Resources folder, has an empty resource path.
    /// </summary>
    Index MakeIndex()
    {
        EngineHost.RegisterResource("Props/Lamp", _lamp = new GameObject("Lamp"));
        Directory.CreateDirectory(_root + "/Assets/Art");
        var index = ScriptableObject.CreateInstance<Index>();
        index.Entries = new List<IndexEntry>
        {
            new IndexEntry { AssetPath = _root + "/Assets/Art/Resources/Props/Lamp.prefab", Guid = Lamp, AssetCategory = Model },
            new IndexEntry { AssetPath = "Assets/Sound/Resources/Ding.wav", Guid = Ding, AssetCategory = Audio },
            new IndexEntry { AssetPath = "Assets/Bad/Thing.asset", Guid = "not-a-guid", AssetCategory = Model },
            new IndexEntry { AssetPath = _root + "/Assets/Art/Statue.fbx", Guid = Statue, AssetCategory = Model },
        };
        // Rebuilds the lookup tables from Entries; the JSON test calls it again after adding an
        // entry.
        index.OnAfterDeserialize();
        return index;
    }

    [Fact]
    public void IndexLooksUpEntriesPathsCategoriesAndLoads()
    {
        var index = MakeIndex();
        Assert.True(index.TryGuidToIndexEntry(Lamp, out IndexEntry entry) && index.GuidExists(Lamp) && index.GuidExists(new Guid(Statue)));
        Assert.Same(entry, index.AssetPathToEntry[entry.AssetPath]);
        Assert.Equal("Props/Lamp", index.GuidToResourcePath(Lamp));
        Assert.Equal("Ding", index.GuidToResourcePath(new Guid(Ding)));
        Assert.Equal("Lamp", index.GuidToResourceFilenameDebug(Lamp));
        Assert.Equal($"<guid:{Statue} path empty>", index.GuidToResourcePathDebug(Statue));
        Assert.True(index.ValidateGuid(Lamp, AssetCategories.Model));
        // Lamp is a Model entry, so the Audio category fails, and the generic check passes only
        // for GameObject.
        Assert.False(index.ValidateGuid(Lamp, Audio));
        Assert.True(index.ValidateGuid<GameObject>(Lamp));
        Assert.False(index.ValidateGuid<TextAsset>(Lamp));
        Assert.Same(_lamp, index.Load<GameObject>(new Guid(Lamp)));
        Assert.Null(index.Load<GameObject>(Ding));

        // The unparsable entry is logged and left out of every lookup.
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Warning && l.Value.Contains("Unable to parse assetGUID for Assets/Bad/Thing.asset - not-a-guid"));
        Assert.False(index.AssetPathToEntry.ContainsKey("Assets/Bad/Thing.asset"));
        Assert.Equal(new[] { Lamp, Statue }, index.GetAssetsOfType(AssetCategories.Model).ConvertAll(e => e.Guid));
        Assert.Empty(index.GetAssetsOfType(AssetCategories.Vignette));

        // Listing Art returns both Model paths, including Lamp nested under Resources; "Ar" is
        // only a string prefix of "Art" and matches nothing, a wrong category gives nothing, and a
        // missing folder logs a warning.
        Assert.Equal(index.GetAssetsOfType(Model).ConvertAll(e => e.AssetPath), index.GetAssetPathsInPath(_root + "/Assets/Art", Model));
        Directory.CreateDirectory(_root + "/Assets/Ar");
        Assert.Empty(index.GetAssetPathsInPath(_root + "/Assets/Ar", Model));
        Assert.Empty(index.GetAssetPathsInPath(_root + "/Assets/Art", Audio));
        Assert.Empty(index.GetAssetPathsInPath(_root + "/Assets/Missing", Model));
        Assert.Contains(EngineHost.Logs, l => l.Key == LogType.Warning && l.Value.Contains("Path needs to be a folder"));
    }

    /// <summary>
    /// Null, malformed and unknown GUIDs all fail the same way and differ only in the debug text.
    /// </summary>
    [Theory]
    [InlineData(null, "<null or empty guid>")]
    [InlineData("zz-not-a-guid", "<invalid guid format>")]
    [InlineData("deadbeefdeadbeefdeadbeefdeadbeef", "<guid:deadbeefdeadbeefdeadbeefdeadbeef not found in index>")]
    public void IndexBadGuidsGiveFalseEmptyOrReadableText(string guid, string debugText)
    {
        var index = MakeIndex();
        Assert.False(index.TryGuidToIndexEntry(guid, out IndexEntry entry));
        Assert.Null(entry);
        Assert.False(index.GuidExists(guid));
        Assert.False(index.ValidateGuid(guid, Model));
        Assert.Equal(string.Empty, index.GuidToResourcePath(guid));
        Assert.Null(index.Load<GameObject>(guid));
        Assert.Equal(debugText, index.GuidToResourcePathDebug(guid));
    }

    [Fact]
    public void PickerAttributeCategorySetDropsRepeats()
    {
        // Audio is given twice and counted once.
        var many = new BriviRexIndexPickerAttribute(typeof(GameObject), AssetCategories.Audio, AssetCategories.Model, AssetCategories.Audio);
        Assert.Equal(new HashSet<int> { Model, Audio }, many.CategorySet);
    }

    [Fact]
    public void JsonRoundTripsValuesPrivateFieldsScriptableObjectsTypesReferencesAndTokens()
    {
        var index = MakeIndex();
        // A text asset under a Resources folder that ships with the code is tokenised too.
        index.Entries.Add(new IndexEntry { AssetPath = "Assets/Resources/Characters/lxfml/DefaultHead.lxfml", Guid = DefaultHead, AssetCategory = Model });
        index.OnAfterDeserialize();
        var config = ScriptableObject.CreateInstance<JsonConfig>();
        // Sets the private fields by reflection before OnAfterDeserialize: four type names, of
        // which only GameObject and TextAsset are expected to remain in ResolveTypes, and the
        // index as converter.
        foreach (var (field, value) in new (string, object)[] { ("_typeNames", new[] { typeof(GameObject).AssemblyQualifiedName, "System.String", "No.Such", typeof(TextAsset).AssemblyQualifiedName }), ("_serializationConverter", index) })
        {
            typeof(JsonConfig).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(config, value);
        }
        config.OnAfterDeserialize();
        // OnAfterDeserialize is expected to register the config as the IJsonConfig service and
        // expose the index as Resolver.
        Assert.Same(config, Services.Locate<IJsonConfig>());
        Assert.Same(index, config.Resolver);
        Assert.Equal(new[] { typeof(GameObject), typeof(TextAsset) }, config.ResolveTypes);

        var settings = ScriptableObject.CreateInstance<JsonSettings>();
        settings.Speed = 2.5f;
        settings.SetMode("fast");
        var part = new JsonPart { Size = 4 };
        var payload = new JsonPayload(42)
        {
            V2 = new Vector2(1, 2), V3 = new Vector3(3, 4, 5), V4 = new Vector4(6, 7, 8, 9), Rotation = new Quaternion(0.5f, 0.5f, 0.5f, 0.5f),
            Settings = settings, Shape = new JsonCircle { Label = "c", Radius = 3 }, A = part, B = part, Prefab = _lamp,
            Head = index.Load<TextAsset>(DefaultHead),
        };
        var serializer = new JsonSerializer();
        string json = serializer.SerializeObject(payload, false);
        // Asset references are written as their GUID strings, the circle carries "$type" with its
        // Tests assembly, and B points back to A through "$ref".
        Assert.Contains($"\"Prefab\":\"{Lamp}\"", json);
        Assert.Contains($"\"Head\":\"{DefaultHead}\"", json);
        Assert.Contains("\"$type\":\"JsonCircle, Tests\"", json);
        Assert.Contains("\"B\":{\"$ref\":", json);

        var stream = new MemoryStream();
        serializer.SerializeObjectStream(stream, payload, true);
        // The string and stream forms are checked with the same assertions.
        foreach (var copy in new[] { serializer.DeserializeObject<JsonPayload>(json), serializer.DeserializeObjectStream<JsonPayload>(new MemoryStream(stream.ToArray())) })
        {
            Assert.Equal((payload.V2, payload.V3, payload.V4, payload.Rotation, 42), (copy.V2, copy.V3, copy.V4, copy.Rotation, copy.Secret));
            // The ScriptableObject comes back as a new instance carrying its public field, private
            // field and OnEnable effect, and both asset fields resolve to the very objects loaded
            // through the index.
            Assert.NotSame(settings, copy.Settings);
            Assert.Equal((2.5f, "fast", true), (copy.Settings.Speed, copy.Settings.Mode, copy.Settings.Enabled));
            Assert.Equal(3f, Assert.IsType<JsonCircle>(copy.Shape).Radius);
            Assert.Equal(4, copy.A.Size);
            Assert.Same(copy.A, copy.B);
            Assert.Same(_lamp, copy.Prefab);
            Assert.Same(payload.Head, copy.Head);
        }
    }

    [Fact]
    public void JsonTextAfterTheObjectThrows()
    {
        var serializer = new JsonSerializer(false);
        string json = serializer.SerializeObject(new JsonPart { Size = 1 }, false);
        // A trailing comment after the object is accepted, while trailing "{}" or "[1]" is
        // rejected with a JsonException for string and stream input alike.
        Assert.Equal(1, serializer.DeserializeObject<JsonPart>(json + " /* note */").Size);
        // Json.NET's reader itself rejects the text (JsonReaderException), before the serializer's own check.
        Assert.Contains("Additional text", Assert.ThrowsAny<JsonException>(() => serializer.DeserializeObject<JsonPart>(json + " {}")).Message);
        Assert.ThrowsAny<JsonException>(() => serializer.DeserializeObjectStream<JsonPart>(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json + "[1]"))));
    }
}
