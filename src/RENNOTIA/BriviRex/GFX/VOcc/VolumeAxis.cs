using System;

namespace RENNOTIA.BriviRex.GFX.VOcc
{
    /// <summary>
    /// The six faces (axis directions) of a voxel.
    /// </summary>
    [Flags]
    public enum VolumeAxis
    {
        None = 0,
        PosX = 1,
        NegX = 2,
        PosY = 4,
        NegY = 8,
        PosZ = 16,
        NegZ = 32
    }
}
