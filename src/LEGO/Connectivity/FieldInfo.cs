using UnityEngine;

namespace LEGO.Connectivity
{
    public enum FieldInfoType
    {
        KnobField,
        AntiStud
    }

    /// <summary>
    /// One connection point of a brick design, in the brick's local space.
    /// </summary>
    public abstract class FieldInfo
    {
        public Vector3 Position { get; private set; }
        public Vector3 Normal { get; private set; }
        public Vector3 Tangent { get; private set; }
        public FieldInfoType Type { get; private set; }

        protected FieldInfo(Vector3 position, Vector3 normal, Vector3 tangent, FieldInfoType type)
        {
            Position = position;
            Normal = normal;
            Tangent = tangent;
            Type = type;
        }
    }

    /// <summary>
    /// One stud or anti-stud cell of a field grid, with the grid's connection-type ID.
    /// </summary>
    public class KnobFieldInfo : FieldInfo
    {
        public int ConnectionType { get; private set; }

        public KnobFieldInfo(Vector3 position, Vector3 normal, Vector3 tangent, FieldInfoType type, int connectionType)
            : base(position, normal, tangent, type)
        {
            ConnectionType = connectionType;
        }
    }
}
