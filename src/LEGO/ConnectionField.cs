using LEGO.Connectivity;
using UnityEngine;

namespace LEGO
{
    /// <summary>
    /// One connection point of a live brick, made from its design's FieldInfo; free while it is
    /// connected to no other field.
    /// </summary>
    public class ConnectionField
    {
        public BaseBrick Brick { get; private set; }
        public FieldInfo Info { get; private set; }
        public ConnectionField ConnectedTo { get; private set; }

        public bool IsFree
        {
            get { return ConnectedTo == null; }
        }

        public ConnectionField(BaseBrick brick, FieldInfo info)
        {
            Brick = brick;
            Info = info;
        }

        /// <summary>
        /// The field's current world position.
        /// </summary>
        public Vector3 GetPosition()
        {
            Transform t = Brick.transform;
            return t.position + t.TransformVector(Info.Position);
        }

        public void Connect(ConnectionField other)
        {
            Disconnect();
            other.Disconnect();
            ConnectedTo = other;
            other.ConnectedTo = this;
        }

        public void Disconnect()
        {
            if (ConnectedTo != null)
            {
                ConnectedTo.ConnectedTo = null;
                ConnectedTo = null;
            }
        }
    }
}
