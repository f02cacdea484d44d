/*
 * Tests the graphics helpers. Material property modifiers swap in a material instance per renderer
 * and restore the originals on request, and property-block overrides apply blocks without touching
 * materials. It also covers image effects that render into an offscreen buffer camera, Quad point
 * transforms, and PlatformConfig choosing a definition for the running platform and pushing it
 * into quality settings. Brick colour variants are tested last. The helpers read fields, write
 * fields and call non-public methods through reflection.
 */
using System;
using System.Reflection;
using LEGO;
using RENNOTIA.BriviRex.Bricks;
using RENNOTIA.BriviRex.GFX;
using RENNOTIA.GFX;
using RENNOTIA.GFX.Cameras;
using RENNOTIA.GFX.ImageEffects;
using RENNOTIA.GFX.Materials;
using RENNOTIA.GFX.Materials.Animation;
using RENNOTIA.GFX.MultiPlatform;
using RENNOTIA.GFX.Shaders;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

public class GfxTests : EngineTest
{
    public GfxTests()
    {
        // PlatformConfig keeps these in static properties, which outlive a test. Each test
        // therefore starts with no instance, definition, current configuration or refresh
        // callback.
        foreach (string p in new[] { "Instance", "Definition", "currentConfiguration" })
            typeof(PlatformConfig).GetProperty(p).SetValue(null, null);
        PlatformConfig.OnRefresh = null;
    }

    /// <summary>
    /// Uses the same base-type walk as SerializedFields.Set, then casts the value. A wrong T throws
    /// InvalidCastException.
    /// </summary>
    private static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return (T)f.GetValue(target);
        }
        throw new ArgumentException(field);
    }

    /// <summary>
    /// Matches a log entry of the given type whose text contains the fragment.
    /// </summary>
    private static bool Logged(LogType type, string text) => EngineHost.Logs.Exists(l => l.Key == type && l.Value.Contains(text));

    private static void Call(object target, string method)
    {
        // Only non-public instance methods are searched, so Reset and Reconnect are expected to be
        // non-public on the component's type.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
    }

    private static MaterialPropertyBinding Binding(string name, MaterialPropertyType type)
    {
        var b = new MaterialPropertyBinding();
        SerializedFields.Set(b, "name", name);
        SerializedFields.Set(b, "type", type);
        return b;
    }

    private static Material MakeMaterial(string name)
    {
        var m = new Material(Shader.Find("Standard")) { name = name };
        // The red _Color and the 0.25 float are the original values. Comparing against them later
        // shows that instances, not the shared asset, were edited.
        m.SetColor("_Color", Color.red);
        m.SetFloat("_FloatProperty", 0.25f);
        return m;
    }

    // A renderer showing (other, shared) with a child renderer showing the same, the child inactive when asked.
    private static MeshRenderer MakeRenderers(Material other, Material shared, bool childActive = true)
    {
        var parent = new GameObject("Parent").AddComponent<MeshRenderer>();
        parent.sharedMaterials = new[] { other, shared };
        var child = new GameObject("Child");
        child.transform.SetParent(parent.transform);
        child.AddComponent<MeshRenderer>().sharedMaterials = new[] { other, shared };
        child.SetActive(childActive);
        return parent;
    }

    private static bool HasBlock(Renderer r)
    {
        var read = new MaterialPropertyBlock();
        r.GetPropertyBlock(read);
        // A renderer with no block set reads back an empty block.
        return !read.isEmpty;
    }

    private static Renderer Child(Renderer r) => r.transform.GetChild(0).GetComponent<Renderer>();

    #region MaterialPropertyModifier

    private static MaterialPropertyModifier MakeModifier(GameObject go, Renderer managed, int slot, params MaterialPropertyBinding[] bindings)
    {
        var modifier = go.AddComponent<MaterialPropertyModifier>();
        // Callers add the modifier to an inactive object, so these fields are in place before it
        // wakes.
        SerializedFields.Set(modifier, "managedRenderers", new[] { managed });
        SerializedFields.Set(modifier, "targetMaterialID", slot);
        SerializedFields.Set(modifier, "properties", bindings);
        return modifier;
    }

    [Fact]
    public void MaterialPropertyModifier_EditsAnInstancePerRendererAndResets()
    {
        Material other = MakeMaterial("Other"), shared = MakeMaterial("Shared");
        // Slot 1 holds the shared material. The child is inactive to check that it is still
        // managed.
        MeshRenderer parent = MakeRenderers(other, shared, childActive: false);
        var go = new GameObject("Modifier");
        go.SetActive(false);
        MaterialPropertyModifier modifier = MakeModifier(go, parent, 1,
            Binding("_Color", MaterialPropertyType.Color), Binding("_FloatProperty", MaterialPropertyType.Float),
            Binding("_MainTex", MaterialPropertyType.Texture), Binding("_VectorProperty", MaterialPropertyType.Vector),
            Binding("_GLOW_ON", MaterialPropertyType.Keyword));
        var color = go.AddComponent<MaterialColorPropertyModifier>();
        var number = go.AddComponent<MaterialFloatPropertyModifier>();
        var texture = go.AddComponent<MaterialTexturePropertyModifier>();
        var vector = go.AddComponent<MaterialVectorPropertyModifier>();
        var animator = go.AddComponent<MaterialFloatAnimator>();
        SerializedFields.Set(animator, "startValue", 2f);
        SerializedFields.Set(animator, "endValue", 4f);
        SerializedFields.Set(animator, "duration", 1f);
        SerializedFields.Set(animator, "curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.25f), new Keyframe(1f, 1f)));
        go.SetActive(true);
        EngineHost.SendMessage(go, "OnValidate", null); // the editor's OnValidate fills in the default property names

        // Each typed modifier pushes its value on Apply. The keyword goes through the modifier
        // itself.
        color.value = Color.blue;
        color.Apply();
        texture.value = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        texture.Apply();
        vector.value = new Vector4(1, 2, 3, 4);
        vector.Apply();
        modifier.UpdateKeywordOfAll("_GLOW_ON", true);

        // The inactive child is managed as well; each renderer has its own copy of the shared material.
        Renderer child = Child(parent);
        Material mine = parent.sharedMaterials[1], childs = child.sharedMaterials[1];
        Assert.NotSame(mine, childs);
        // The suffix shows this is a copy made from the shared material.
        Assert.Equal("Shared (Instance)", mine.name);
        foreach (Material m in new[] { mine, childs })
        {
            Assert.Equal(Color.blue, m.GetColor("_Color"));
            Assert.Same(texture.value, m.GetTexture("_MainTex"));
            Assert.Equal(new Vector4(1, 2, 3, 4), m.GetVector("_VectorProperty"));
            Assert.True(m.IsKeywordEnabled("_GLOW_ON"));
        }
        Assert.Equal(Color.red, shared.GetColor("_Color"));
        Assert.False(shared.IsKeywordEnabled("_GLOW_ON"));

        // The float runs from 2 to 4 along the curve over one second, ending on curve(1).
        animator.Animate();
        EngineHost.RunFor(0.5f);
        // At 0.5 s the curve gives 0.25, so the value is 2 + 0.25 × (4 - 2) = 2.5. The range
        // allows for frame timing.
        Assert.InRange(mine.GetFloat("_FloatProperty"), 2.4f, 2.6f);
        EngineHost.RunFor(0.6f);
        // Past the one-second duration it stops on 2 + 1 × 2 = 4, and the float modifier's value
        // reports the same.
        Assert.Equal(4f, mine.GetFloat("_FloatProperty"));
        Assert.Equal(4f, number.value);
        Assert.Equal(0.25f, shared.GetFloat("_FloatProperty"));
        // UpdateValue overrides a running animation; ResetProperty puts back the original's values.
        animator.Animate();
        EngineHost.RunFor(0.3f);
        animator.UpdateValue(9f);
        EngineHost.RunFor(1f);
        // UpdateValue(9) mid-animation is not overwritten by the remaining animation.
        Assert.Equal(9f, mine.GetFloat("_FloatProperty"));
        modifier.ResetProperty(parent, "_Color");
        modifier.ResetProperty(parent, "_FloatProperty");
        // ResetProperty copies just the named properties back from the original: red and 0.25.
        Assert.Equal((Color.red, 0.25f), (mine.GetColor("_Color"), mine.GetFloat("_FloatProperty")));

        // The whole material back to the original.
        modifier.ResetMaterial(parent);
        // ResetMaterial(parent) restores only the parent's slot. The swapped-out instance no
        // longer has the keyword on, and the child keeps its instance until ResetAllMaterials.
        Assert.Same(shared, parent.sharedMaterials[1]);
        Assert.False(mine.IsKeywordEnabled("_GLOW_ON"));
        Assert.Same(childs, child.sharedMaterials[1]);
        modifier.ResetAllMaterials();
        Assert.Same(shared, child.sharedMaterials[1]);
    }

    [Fact]
    public void MaterialPropertyModifier_InvalidSlotIsLogged()
    {
        MeshRenderer parent = MakeRenderers(MakeMaterial("A"), MakeMaterial("B"));
        var go = new GameObject("Modifier");
        go.SetActive(false);
        // The renderers have two materials, at slots 0 and 1, so slot 2 is out of range. With
        // recursive off only the parent is checked, and the error is logged when the object
        // enables.
        MakeModifier(go, parent, 2, Binding("_Color", MaterialPropertyType.Color));
        SerializedFields.Set(go.GetComponent<MaterialPropertyModifier>(), "recursive", false);
        go.SetActive(true);

        Assert.True(Logged(LogType.Error, "ID '2' is not a valid ID for Renderer"));
    }

    #endregion

    #region MaterialPropertyBlockOverride

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MaterialPropertyBlockOverride_AppliesOneBlockAndClearsOnDisable(bool recursive)
    {
        Material shared = MakeMaterial("Shared");
        // The same material sits in both slots. The child is inactive to check whether recursion
        // reaches inactive children.
        MeshRenderer parent = MakeRenderers(shared, shared, childActive: false);
        Renderer child = Child(parent);
        var go = new GameObject("Override");
        go.SetActive(false);
        var block = go.AddComponent<MaterialPropertyBlockOverride>();
        SerializedFields.Set(block, "managedRenderers", new Renderer[] { parent });
        SerializedFields.Set(block, "recursive", recursive);
        SerializedFields.Set(block, "properties", new[] { Binding("_Tint", MaterialPropertyType.Color), Binding("_Amount", MaterialPropertyType.Float), Binding("_KW", MaterialPropertyType.Keyword) });
        go.SetActive(true);

        block.GetProperty<MaterialColorPropertyData>("_Tint").SetValue(Color.green);
        // A property can be looked up either by name or by its Shader.PropertyToID id.
        block.GetProperty<MaterialFloatPropertyData>(Shader.PropertyToID("_Amount")).SetValue(0.7f);
        block.ApplyAll();
        // ApplyAll logs an error for the keyword binding, since blocks cannot carry keywords, but
        // the colour and float still reach the renderer.
        Assert.True(Logged(LogType.Error, "Shader Keywords can not be assigned via a MaterialPropertyBlock"));
        block.GetProperty<MaterialFloatPropertyData>("_Amount").SetValue(0.9f);
        // ApplyRange with one name re-applies only _Amount, which is why 0.9 is read back rather
        // than 0.7.
        block.ApplyRange("_Amount");

        var read = new MaterialPropertyBlock();
        parent.GetPropertyBlock(read);
        Assert.Equal(Color.green, read.GetColor(Shader.PropertyToID("_Tint")));
        Assert.Equal(0.9f, read.GetFloat(Shader.PropertyToID("_Amount")));
        // The inactive child gets a block only when recursive. The shared material gains no _Tint,
        // because blocks leave materials untouched.
        Assert.Equal(recursive, HasBlock(child));
        Assert.False(shared.HasProperty("_Tint"));

        block.enabled = false;
        // Disabling clears the block from every renderer it was applied to.
        Assert.False(HasBlock(parent));
        Assert.False(HasBlock(child));
    }

    #endregion

    #region ImageFX

    private static Color ReadPixel(RenderTexture texture)
    {
        RenderTexture previous = RenderTexture.active;
        // ReadPixels reads from RenderTexture.active, so the target is swapped in and the previous
        // one restored afterwards.
        RenderTexture.active = texture;
        var t = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        t.ReadPixels(new Rect(0, 0, 1, 1), 0, 0);
        RenderTexture.active = previous;
        return t.GetPixel(0, 0);
    }

    [Fact]
    public void ScreenSpaceDistortion_RendersTheReplacementIntoItsBufferAndBlits()
    {
        var go = new GameObject("Camera");
        go.SetActive(false);
        var camera = go.AddComponent<Camera>();
        var fx = go.AddComponent<ScreenSpaceDistortion>();
        Call(fx, "Reset"); // as the editor does on adding it
        SerializedFields.Set(fx, "cullingMask", new LayerMask { value = 1 << 9 });
        // The buffer is sized as a fraction of the screen: 0.5 gives 960 by 540 here.
        SerializedFields.Set(fx, "bufferSize", 0.5f);
        go.SetActive(true);

        var material = Get<Material>(fx, "material");
        RenderTexture buffer = Get<OffscreenBufferCamera>(fx, "offscreenBuffer").Buffer;
        Assert.Same(ShaderLib.ImageFX.DistortionFX, material.shader);
        Assert.Equal((960, 540), (buffer.width, buffer.height));
        Assert.Same(buffer, material.GetTexture(ShaderLib.Variables.ID_sgDistortionTex));
        var clear = new Color(0.5f, 0.5f, 1f, 0f);
        Assert.Equal(clear, ReadPixel(buffer));
        Assert.Null(RenderTexture.active); // the clear restored the active target

        // The buffer camera is created by the effect and found by its object name.
        var bufferCamera = GameObject.Find("OffscreenBufferCamera").GetComponent<Camera>();

        fx.distortionAmount = 0.3f;
        int blits = Graphics.blitCount;
        // One Render of the main camera renders the buffer camera once with the distortion
        // replacement shader. The cull mask and clear settings are copied onto it, its target is
        // the buffer, the result is blitted once through the effect's material, and
        // distortionAmount is pushed into the material.
        camera.Render();

        Assert.Equal(1, bufferCamera.renderCount);
        Assert.Same(ShaderLib.Replacement.Distortion, bufferCamera.lastRenderShader);
        Assert.Equal(1 << 9, bufferCamera.cullingMask);
        Assert.Equal(CameraClearFlags.SolidColor, bufferCamera.clearFlags);
        Assert.Equal(clear, bufferCamera.backgroundColor);
        Assert.Same(buffer, bufferCamera.targetTexture);
        Assert.Equal(blits + 1, Graphics.blitCount);
        Assert.Same(material, Graphics.lastBlitMaterial);
        Assert.Equal(0.3f, material.GetFloat(ShaderLib.Variables.ID_sgDistortionAmount));

        // Disabling destroys the material; enabling again makes a new one.
        fx.enabled = false;
        // The material is removed with Destroy, which lands after a frame.
        EngineHost.Frame();
        Assert.True(material == null);
        fx.enabled = true;
        Assert.True(Get<Material>(fx, "material") != null);
        Assert.Same(buffer, Get<OffscreenBufferCamera>(fx, "offscreenBuffer").Buffer); // the buffer is kept
    }

    [Fact]
    public void ImageFXBase_AwakeAssertsItsNeeds()
    {
        // With neither a Camera nor a shader, both needs are logged as assertion errors, and no
        // exception results.
        new GameObject("NoCamera").AddComponent<ImageFXBase>();
        Assert.True(Logged(LogType.Error, "needs a Camera"));
        Assert.True(Logged(LogType.Error, "'shader'"));

        // Missing render-texture support is an exception, not a logged error.
        SystemInfo.supportsRenderTextures = false;
        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<ImageFXBase>();
        Assert.True(Logged(LogType.Exception, typeof(AssertException).FullName) && Logged(LogType.Exception, "needs render textures"));
        EngineHost.Logs.Clear(); // that exception was the point
    }

    [Fact]
    public void Quad_MulDividesByWAndMulTRSDoesNot()
    {
        // FullScreen's corner checked here is (1,1,0.1). The scale of 2 and the offset of (1,2,0)
        // give (3,4,0.1), and the texcoord (1,1) is unchanged.
        Quad trs = Quad.MulTRS(Matrix4x4.TRS(new Vector3(1, 2, 0), Quaternion.identity, new Vector3(2, 2, 1)), Quad.FullScreen);
        Assert.Equal(new Vector3(3, 4, 0.1f), trs.trPosition);
        Assert.Equal(new Vector2(1, 1), trs.trTexcoord);

        // w = z: Mul divides by it, MulTRS ignores that row.
        Matrix4x4 projective = Matrix4x4.identity;
        projective.m32 = 1f;
        projective.m33 = 0f;
        // Trace: with w = z = 0.1, Mul gives (1,1,0.1) / 0.1 = (10,10,1). MulTRS skips the w row
        // and keeps (1,1,0.1).
        Assert.Equal(new Vector3(10, 10, 1), Quad.Mul(projective, Quad.FullScreen).trPosition);
        Assert.Equal(new Vector3(1, 1, 0.1f), Quad.MulTRS(projective, Quad.FullScreen).trPosition);
    }

    #endregion

    #region PlatformConfig

    private static PlatformDefinition Definition(int lod, float lodBias, int aa, int textureLimit)
    {
        var d = ScriptableObject.CreateInstance<PlatformDefinition>();
        d.maxShaderLOD = lod;
        d.lodBias = lodBias;
        d.antiAliasing = aa;
        d.masterTextureLimit = textureLimit;
        return d;
    }

    private static PlatformConfiguration Configuration(RuntimePlatform platform, PlatformDefinition definition)
    {
        var c = ScriptableObject.CreateInstance<PlatformConfiguration>();
        c.runtimePlatform = platform;
        c.definition = definition;
        return c;
    }

    [Fact]
    public void PlatformConfig_InitializeAppliesTheRunningPlatformsDefinition()
    {
        PlatformDefinition android = Definition(250, 2f, 4, 1), windows = Definition(600, 1f, 8, 0);
        PlatformConfiguration onAndroid = Configuration(RuntimePlatform.Android, android), onWindows = Configuration(RuntimePlatform.WindowsPlayer, windows);
        var config = ScriptableObject.CreateInstance<PlatformConfig>();
        config.defaultDefinition = Definition(100, 0.5f, 0, 2);
        // Windows is listed first, yet Android is expected to be chosen, so the platform reported
        // during these tests is Android.
        config.configurations = new[] { onWindows, onAndroid };
        // Load is expected to find the config under this resource path.
        EngineHost.RegisterResource("Platform/PlatformConfig", config);
        int refreshes = 0;
        PlatformConfig.OnRefresh = () => refreshes++;

        PlatformConfig.Load().Initialize();

        Assert.Same(config, PlatformConfig.Instance);
        Assert.Same(onAndroid, PlatformConfig.currentConfiguration);
        Assert.Same(android, PlatformConfig.Definition);
        // Initialize pushes the chosen definition's shader LOD, LOD bias, anti-aliasing and
        // texture limit into the global settings, and then refreshes once.
        Assert.Equal((250, 2f, 4, 1), (Shader.globalMaximumLOD, QualitySettings.lodBias, QualitySettings.antiAliasing, QualitySettings.masterTextureLimit));
        Assert.Equal(1, refreshes);

        config.EmulateConfiguration(onWindows);
        // Emulating marks only the emulated configuration and shows it in its ToString. Android's
        // flag stays false, and Windows' values are applied.
        Assert.Equal("WindowsPlayer (Emulated)", PlatformConfig.currentConfiguration.ToString());
        Assert.False(onAndroid.emulated);
        Assert.Equal((600, 8), (Shader.globalMaximumLOD, QualitySettings.antiAliasing));
        config.PushDefinition(config.defaultDefinition);
        Assert.Equal(100, Shader.globalMaximumLOD);
        Assert.True(onWindows.emulated);
        // Three refreshes: Initialize, EmulateConfiguration and PushDefinition.
        Assert.Equal(3, refreshes);

        // Only one config may ever initialize.
        Assert.Throws<InvalidOperationException>(() => config.Initialize());
        Assert.Throws<InvalidOperationException>(() => ScriptableObject.CreateInstance<PlatformConfig>().Initialize());
    }

    [Fact]
    public void PlatformConfig_WithoutAMatchUsesTheDefaultAndWarns()
    {
        var config = ScriptableObject.CreateInstance<PlatformConfig>();
        config.defaultDefinition = Definition(150, 1f, 2, 0);
        // The only configuration is for iPhone, which does not match the platform here, so the
        // default definition is used with a warning.
        config.configurations = new[] { Configuration(RuntimePlatform.IPhonePlayer, Definition(400, 1f, 0, 0)) };

        config.Initialize();

        Assert.Same(config.defaultDefinition, PlatformConfig.Definition);
        Assert.Equal(150, Shader.globalMaximumLOD);
        Assert.True(Logged(LogType.Warning, "default PlatformDefinition will be loaded"));
    }

    #endregion

    #region BrickColorVariant

    [Fact]
    public void BrickColorVariant_LoadsVariantsOnEveryMeshAndReconnects()
    {
        var brick = new GameObject("Brick");
        var baseBrick = brick.AddComponent<BaseBrick>();
        var variant = brick.AddComponent<BrickColorVariant>();
        var meshes = new MeshRenderer[2];
        for (int i = 0; i < meshes.Length; i++)
        {
            var mesh = new GameObject("Mesh" + i);
            mesh.transform.SetParent(brick.transform);
            meshes[i] = mesh.AddComponent<MeshRenderer>();
            var colors = mesh.AddComponent<MeshColorVariant>();
            // Keys and materials pair up by index: key "1" goes with white and key "21" with red.
            colors.variants.keys.AddRange(new[] { "1", "21" });
            colors.variants.materials.AddRange(new[] { MakeMaterial(i + " white"), MakeMaterial(i + " red") });
            meshes[i].sharedMaterial = colors.variants.materials[0];
        }
        // Collect runs before any load. The test expects LoadVariants to reach each mesh's
        // MeshColorVariant afterwards.
        variant.Collect();

        // Loading id 21 picks the "21" material on every mesh and also sets the BaseBrick's
        // materialId.
        variant.LoadVariants(21);
        Assert.Equal(21, baseBrick.materialId);
        Assert.Equal(21, variant.CurrentVariant);
        Assert.Equal(new[] { "0 red", "1 red" }, Array.ConvertAll(meshes, m => m.sharedMaterial.name));

        Call(variant, "Reconnect"); // internal: a context-menu command
        // After Reconnect the current variant is 1, and every mesh shows its first-listed material
        // again.
        Assert.Equal(1, variant.CurrentVariant);
        Assert.Equal(new[] { "0 white", "1 white" }, Array.ConvertAll(meshes, m => m.sharedMaterial.name));
    }

    #endregion
}
