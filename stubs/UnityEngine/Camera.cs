// Stand-in for UnityEngine's Camera (not the real engine): perspective projection maths, settings, and a Render that only clears its target and sends the camera messages; nothing is drawn.
using System;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float? _aspect;
        // The picture a render starts from (kept between renders of the same size).
        [NonSerialized] private RenderTexture _image;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public int cullingMask { get; set; } = -1;
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderTexture targetTexture { get; set; }

        // The lasting replacement shader (SetReplacementShader), and what the last render used.
        public Shader replacementShader { get; private set; }
        public string replacementTag { get; private set; }
        public Shader lastRenderShader { get; private set; }
        public string lastRenderTag { get; private set; }
        public int renderCount { get; private set; }

        // The first enabled camera whose GameObject is tagged "MainCamera" (null when there is none).
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.AllGameObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    foreach (Component c in go._components)
                    {
                        if (c is Camera cam && !cam._destroyed && cam.enabled)
                            return cam;
                    }
                }
                return null;
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public float aspect
        {
            get { return _aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { _aspect = value; }
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            cullingMask = other.cullingMask;
            depthTextureMode = other.depthTextureMode;
            targetTexture = other.targetTexture;
            _aspect = other._aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            replacementShader = shader;
            this.replacementTag = replacementTag;
        }

        // Sends OnPreRender; the image is only the clear (SolidColor or Skybox: the background colour),
        // passed through the OnRenderImage effects into the target if there are any, else cleared into
        // it; then sends OnPostRender.
        public void Render() => RenderWith(replacementShader, replacementTag);

        public void RenderWithShader(Shader shader, string replacementTag) => RenderWith(shader, replacementTag);

        private void RenderWith(Shader shader, string tag)
        {
            renderCount++;
            lastRenderShader = shader;
            lastRenderTag = tag;
            EngineHost.SendMessage(gameObject, "OnPreRender", null);
            if (_image == null || _image.width != pixelWidth || _image.height != pixelHeight)
                _image = new RenderTexture(pixelWidth, pixelHeight, 24);
            RenderTexture image = _image;
            if (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox)
                image.Clear(backgroundColor);
            bool effects = false;
            foreach (Component c in gameObject._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                    effects |= SendRenderImage(mb, image, targetTexture);
            }
            if (!effects && targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
                targetTexture.Clear(backgroundColor);
            EngineHost.SendMessage(gameObject, "OnPostRender", null);
        }

        private static bool SendRenderImage(MonoBehaviour target, RenderTexture source, RenderTexture destination)
        {
            // As the engine, only the (RenderTexture, RenderTexture) form of the message is sent.
            MethodInfo m = target.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.ExactBinding,
                null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
            if (m == null)
                return false;
            try
            {
                m.Invoke(target, new object[] { source, destination });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        // Direction through a viewport point, in camera space, scaled so that its z is 1.
        private Vector3 ViewDirection(float vx, float vy)
        {
            float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            return new Vector3((2f * vx - 1f) * tanHalf * aspect, (2f * vy - 1f) * tanHalf, 1f);
        }

        // Viewport (0..1, 0..1, distance along the view axis) to world.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position.x, position.y) * position.z);
        }

        // The ray starts on the near plane, as the engine's does.
        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 dir = transform.rotation * ViewDirection(pos.x, pos.y);
            return new Ray(transform.position + dir * nearClipPlane, dir.normalized);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return ViewportPointToRay(new Vector3(pos.x / pixelWidth, pos.y / pixelHeight, pos.z));
        }

    }
}
