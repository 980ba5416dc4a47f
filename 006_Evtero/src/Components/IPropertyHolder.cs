/*
 * Property accessors for IReflectComponent instances: an untyped get, set and default through
 * object, and a generic subinterface that adds typed versions of the same three.
 */
namespace Evtero.Components
{
    public interface IPropertyHolder
    {
        PropertyType PropertyType { get; }
        void SetObject(IReflectComponent instance, object value);
        object GetObject(IReflectComponent instance);
        object DefaultObject { get; }
    }

    public interface IPropertyHolder<U> : IPropertyHolder
    {
        void Set(IReflectComponent instance, U value);
        U Get(IReflectComponent instance);
        U DefaultValue { get; }
    }
}
