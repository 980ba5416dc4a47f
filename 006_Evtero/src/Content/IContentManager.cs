/*
 * Content loading contract: path helpers, raw stream access, and Load by name or by ResourceInfo,
 * typed or untyped, plus UnLoad and Dispose. Tag holds any caller object.
 */
namespace Evtero.Content
{
    using System;
    using System.IO;

    public interface IContentManager : IDisposable
    {
        object Tag { get; set; }

        String GetDirectoryName(String path);
        String GetFileName(String path);
        String CombinePath(String path1,String path2);

        Stream OpenStream(string name);

        T Load<T>(string name) where T : class;
        object Load(Type type, string name);

        T Load<T>(ResourceInfo resourceInfo) where T : class;
        object Load(ResourceInfo resourceInfo);

        void UnLoad();
    }
}
