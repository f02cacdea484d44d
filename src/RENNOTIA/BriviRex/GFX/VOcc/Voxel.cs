using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.BriviRex.GFX.VOcc
{
    /// <summary>
    /// A scene object taking part in voxel occlusion. While enabled it belongs to the VoxelVolume
    /// above it, which records the grid cells it covers and the faces that stay occluded.
    /// </summary>
    public class Voxel : MonoBehaviour
    {
        [Tooltip("Box size around the transform, used when there is no Renderer.")]
        [SerializeField]
        private Vector3 size = Vector3.one;
        [Tooltip("Always visible: the volume's neighbour pass leaves this voxel out.")]
        [SerializeField]
        private bool visible;

        [RENNOTIA.Core.EnumFlags]
        public VolumeAxis occludingAxis;

        private readonly List<VoxelCoordinate> _volumeCoordinates = new List<VoxelCoordinate>();
        private VoxelVolume _volume;

        /// <summary>
        /// World bounds: the Renderer's, else the size box at the transform (scaled, not rotated).
        /// </summary>
        public Bounds Bounds
        {
            get
            {
                Renderer r = GetComponent<Renderer>();
                if (r != null)
                    return r.bounds;
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }

        public bool Visible { get { return visible; } }

        public List<VoxelCoordinate> volumeCoordinates { get { return _volumeCoordinates; } }

        private void OnEnable()
        {
            _volume = GetComponentInParent<VoxelVolume>();
            if (_volume != null)
                _volume.AddVoxel(this);
        }

        private void OnDisable()
        {
            if (_volume != null)
                _volume.RemoveVoxel(this);
            _volume = null;
        }
    }
}
