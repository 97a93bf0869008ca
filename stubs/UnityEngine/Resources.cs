// Stand-in for Unity's Resources (UnityEngine): what the host registered under a path (Engine.RegisterResource).
namespace UnityEngine
{
    public static class Resources
    {
        // Null when nothing is registered there, as Unity returns for a missing asset.
        public static Object Load(string path)
        {
            return path != null && Engine.resources.TryGetValue(path, out Object asset) ? asset : null;
        }
    }
}
