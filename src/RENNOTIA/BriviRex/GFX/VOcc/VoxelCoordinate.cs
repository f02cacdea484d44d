/*
 * An integer grid cell with component-wise addition and value equality. The == operator compares
 * all three fields, Equals and != reuse it, and GetHashCode mixes the same fields, so equal cells
 * work alike as dictionary or set keys and in list lookups.
 */
using System;

namespace RENNOTIA.BriviRex.GFX.VOcc
{
    /// <summary>
    /// An integer cell (x, y, z) of a VoxelVolume's grid.
    /// </summary>
    [Serializable]
    public struct VoxelCoordinate : IEquatable<VoxelCoordinate>
    {
        public int x;
        public int y;
        public int z;

        public VoxelCoordinate(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static VoxelCoordinate operator +(VoxelCoordinate a, VoxelCoordinate b)
        {
            // Adds component by component, e.g. (1, 2, 3) + (0, -1, 0) = (1, 1, 3).
            return new VoxelCoordinate(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static bool operator ==(VoxelCoordinate a, VoxelCoordinate b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(VoxelCoordinate a, VoxelCoordinate b)
        {
            return !(a == b);
        }

        public bool Equals(VoxelCoordinate other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            // A boxed coordinate compares by value; null or any other type gives false.
            return obj is VoxelCoordinate && this == (VoxelCoordinate)obj;
        }

        public override int GetHashCode()
        {
            // Each component is multiplied by its own large constant and the products are XORed,
            // so equal cells hash equal; e.g. (1, 0, 0) hashes to 73856093, and in an unchecked
            // context large products wrap instead of throwing.
            return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
    }
}
