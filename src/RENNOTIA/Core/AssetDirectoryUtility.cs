using System.IO;

namespace RENNOTIA.Core
{
    public static class AssetDirectoryUtility
    {
        private const string ResourcesFolder = "/Resources/";

        /// <summary>
        /// Turns an asset path such as "Assets/Art/Resources/Foo/Bar.prefab" into the path
        /// Resources.Load takes ("Foo/Bar"). A path outside any Resources folder gives "".
        /// </summary>
        public static string GetResourceRelativePath(string assetPath)
        {
            if (string.IsNullOrEmpty(assetPath))
            {
                return string.Empty;
            }

            string path = assetPath.Replace('\\', '/');
            int index = path.LastIndexOf(ResourcesFolder, System.StringComparison.Ordinal);
            if (index < 0)
            {
                return string.Empty;
            }

            path = path.Substring(index + ResourcesFolder.Length);
            string extension = Path.GetExtension(path);
            return extension.Length > 0 ? path.Substring(0, path.Length - extension.Length) : path;
        }
    }
}
