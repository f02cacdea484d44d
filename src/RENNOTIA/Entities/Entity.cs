/*
 * Empty entity asset that can be created from the Data/Entity asset menu.
 */
using UnityEngine;

namespace RENNOTIA.Entities
{
    [CreateAssetMenu(menuName = "Data/Entity", fileName = "NewEntity.asset")]
    public class Entity : ScriptableObject
    {
        
    }
}
