/*
 * Asset type that holds one serialized DynamicValue in a private field, with no accessor.
 */
using RENNOTIA.Dynamics;
using UnityEngine;

namespace RENNOTIA.Dynamics
{
    public class DynamicContainer : ScriptableObject
    {
        [SerializeField]
        private DynamicValue _container;
    }
}
