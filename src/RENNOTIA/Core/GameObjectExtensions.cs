using UnityEngine;

namespace RENNOTIA.Core
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The hierarchy path of the object, root first, e.g. "UI/Menu/Panel".
        /// </summary>
        public static string GetNodePath(this GameObject gameObject)
        {
            if (gameObject == null)
            {
                return "<null>";
            }

            string path = gameObject.name;
            for (Transform t = gameObject.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        /// <summary>
        /// Depth-first search of the descendants (not the object itself) for the first one with the
        /// given name; null when there is none.
        /// </summary>
        public static GameObject FindDescendant(this GameObject gameObject, string name)
        {
            Transform transform = gameObject.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.name == name)
                {
                    return child;
                }

                GameObject found = child.FindDescendant(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
