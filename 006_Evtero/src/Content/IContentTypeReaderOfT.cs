/*
 * Typed reader; because T is covariant, a reader of a derived reference type converts to a reader
 * of its base type.
 */
namespace Evtero.Content
{
    public interface IContentTypeReader<out T> : IContentTypeReader
    {
        T ReadType(TypeReaderContext context, object instance);
    }
}
