// Stand-in for UnityEngine's Renderer (not the real engine): material slots, a property block and world bounds; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];
        // The copies this renderer made itself through `material`/`materials` (not copied by Instantiate,
        // so a clone makes its own).
        [NonSerialized] private List<Material> _ownCopies = new List<Material>();
        [NonSerialized] private MaterialPropertyBlock _propertyBlock = new MaterialPropertyBlock();
        private bool _hasBounds;
        private Bounds _bounds;

        public bool enabled { get; set; } = true;

        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0)
                    _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
            }
        }

        // Like the engine: the first read copies the shared material into this renderer's own
        // instance (and puts it in the slot); later reads return that same instance.
        public Material material
        {
            get { return _sharedMaterials.Length > 0 ? OwnCopy(0) : null; }
            set { sharedMaterial = value; }
        }

        // A copy of the array each time, as in the engine.
        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // World-space bounds: the value set here, else the world box around the mesh of a
        // MeshFilter beside a MeshRenderer, else an empty box at the transform's position.
        public Bounds bounds
        {
            get
            {
                if (_hasBounds)
                    return _bounds;
                Mesh mesh = LocalMesh();
                if (mesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                return WorldBounds(transform, mesh.bounds);
            }
            set
            {
                _bounds = value;
                _hasBounds = true;
            }
        }

        // Stores a copy; null clears the overrides.
        public void SetPropertyBlock(MaterialPropertyBlock properties) => _propertyBlock.CopyFrom(properties);

        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(_propertyBlock);

        internal virtual Mesh LocalMesh() => null;

        private Material OwnCopy(int slot)
        {
            Material shared = _sharedMaterials[slot];
            if (shared != null && !_ownCopies.Contains(shared))
            {
                shared = new Material(shared);
                shared.name += " (Instance)";
                _sharedMaterials[slot] = shared;
                _ownCopies.Add(shared);
            }
            return shared;
        }

        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 c = local.center, e = local.extents;
            var world = new Bounds(t.TransformPoint(c - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                world.Encapsulate(t.TransformPoint(new Vector3(
                    c.x + ((i & 1) == 0 ? -e.x : e.x),
                    c.y + ((i & 2) == 0 ? -e.y : e.y),
                    c.z + ((i & 4) == 0 ? -e.z : e.z))));
            }
            return world;
        }
    }
}
