/*
 * Holds what a content reader gets for one read: the stream to parse, the request's resource info
 * with its type and name, and the shared support that gives access to providers, the platform and
 * the content manager.
 */
using System.IO;
using Evtero.Utils;

namespace Evtero.Content
{
    public struct TypeReaderContext
    {
        #region Fields

        public readonly ResourceInfo ResourceInfo;
        public readonly Stream Stream;
        public readonly ContentReaderSupport Support;

        #endregion

        #region Constructors

        public TypeReaderContext(Stream st, ResourceInfo resourceInfo, ContentReaderSupport support)
        {
            Stream = st;
            Support = support;
            ResourceInfo = resourceInfo;
        }

        #endregion
    }
}
