// Stand-in for Unity's Resources (UnityEngine): assets by path, as the host registered them.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>
        /// The asset registered at the path, or null when there is none of that type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
            => EngineHost.Assets.TryGetValue(path, out var asset) && asset && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        /// <summary>
        /// A request that is done in the next frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            EngineHost.Pending.Add((request, null));
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
