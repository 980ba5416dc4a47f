/*
 * Untyped reader that yields an object from a TypeReaderContext and an existing instance.
 */
namespace Evtero.Content
{
    public interface IContentTypeReader
    {
        object ReadObject(TypeReaderContext context, object instance);
    }
}
