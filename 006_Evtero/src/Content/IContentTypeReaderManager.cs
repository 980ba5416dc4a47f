/*
 * Registry of content readers keyed by Type, with generic overloads for registering and looking up
 * readers.
 */
namespace Evtero.Content
{
    using System;

    public interface IContentTypeReaderManager
    {
        IContentTypeReader GetReader(Type t);
        IContentTypeReader<T> GetReader<T>();
        void AddReader<T>(IContentTypeReader<T> reader);
        void AddReader(Type t, IContentTypeReader reader);
    }
}
