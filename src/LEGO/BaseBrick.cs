using System.Collections.Generic;
using LEGO.BrickFactory;
using LEGO.Connectivity;
using UnityEngine;

namespace LEGO
{
    /// <summary>
    /// A brick in the world. Its connection fields come from its design's primitive
    /// (FieldInfoFactory, by designId) when first needed; a field can connect to one field of
    /// another brick.
    /// </summary>
    public class BaseBrick : MonoBehaviour
    {
        /// <summary>
        /// Fields closer than this (world units) touch; studs are 0.8 apart.
        /// </summary>
        public const float TOUCH_DISTANCE = 0.05f;

        private static readonly List<BaseBrick> _enabledBricks = new List<BaseBrick>();

        [SerializeField]
        private string _designId;
        [SerializeField]
        private Bounds _bounds;

        private List<ConnectionField> _fields;

        /// <summary>
        /// The part number; setting it rebuilds the fields (unconnected) on next use.
        /// </summary>
        public string designId
        {
            get { return _designId; }
            set
            {
                ClearAllConnections();
                _designId = value;
                _fields = null;
            }
        }

        /// <summary>
        /// Local-space bounds of the brick.
        /// </summary>
        public Bounds bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        /// <summary>
        /// World position of the bounds' centre.
        /// </summary>
        public Vector3 Center
        {
            get { return transform.position + transform.TransformVector(_bounds.center); }
        }

        /// <summary>
        /// The current colour variant.
        /// </summary>
        public int materialId { get; set; }

        public List<ConnectionField> ConnectionFields
        {
            get
            {
                if (_fields == null)
                {
                    _fields = new List<ConnectionField>();
                    List<FieldInfo> infos = string.IsNullOrEmpty(_designId) ? null : FieldInfoFactory.GetFieldsForBrick(_designId);
                    if (infos != null)
                    {
                        foreach (FieldInfo info in infos)
                        {
                            _fields.Add(new ConnectionField(this, info));
                        }
                    }
                }
                return _fields;
            }
        }

        private void OnEnable()
        {
            _enabledBricks.Add(this);
        }

        private void OnDisable()
        {
            _enabledBricks.Remove(this);
            ClearAllConnections();
        }

        public List<ConnectionField> GetFreeConnectionFields()
        {
            return ConnectionFields.FindAll(f => f.IsFree);
        }

        /// <summary>
        /// The field of fields nearest to point (world space), or null if there is none.
        /// </summary>
        public ConnectionField FieldClosestToPoint(List<ConnectionField> fields, Vector3 point)
        {
            ConnectionField closest = null;
            float closestDistance = float.MaxValue;
            if (fields != null)
            {
                foreach (ConnectionField field in fields)
                {
                    float distance = (field.GetPosition() - point).sqrMagnitude;
                    if (distance < closestDistance)
                    {
                        closest = field;
                        closestDistance = distance;
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Connects each free field to a free field of another enabled brick that touches it:
        /// a stud to an anti-stud at the same place.
        /// </summary>
        public void ConnectToNearbyConnectionFields()
        {
            _enabledBricks.RemoveAll(b => b == null);
            foreach (ConnectionField field in GetFreeConnectionFields())
            {
                Vector3 position = field.GetPosition();
                foreach (BaseBrick other in _enabledBricks)
                {
                    if (other == this || !field.IsFree)
                    {
                        continue;
                    }
                    foreach (ConnectionField otherField in other.ConnectionFields)
                    {
                        if (otherField.IsFree && otherField.Info.Type != field.Info.Type
                            && (otherField.GetPosition() - position).sqrMagnitude <= TOUCH_DISTANCE * TOUCH_DISTANCE)
                        {
                            field.Connect(otherField);
                            break;
                        }
                    }
                }
            }
        }

        public void ClearAllConnections()
        {
            if (_fields == null)
            {
                return;
            }
            foreach (ConnectionField field in _fields)
            {
                field.Disconnect();
            }
        }
    }
}
