/*
 * Empty PropertyAttribute subclass that can mark serialized fields; it carries no data.
 */
using UnityEngine;

namespace RENNOTIA.Dynamics
{
    public class DynamicTypeAttribute : PropertyAttribute
    {

    }
}
