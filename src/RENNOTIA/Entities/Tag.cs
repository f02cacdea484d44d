/*
 * Empty tag asset that can be created from the Data/Tag asset menu.
 */
using UnityEngine;

namespace RENNOTIA.Entities
{
    [CreateAssetMenu(menuName = "Data/Tag", fileName = "NewTag.asset")]
    public class Tag : ScriptableObject
    {
        
    }
}
