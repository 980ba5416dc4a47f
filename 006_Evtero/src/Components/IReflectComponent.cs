/*
 * Components that hand out a PropertyMap and a MethodMap for reflective access.
 */
namespace Evtero.Components
{
    public interface IReflectComponent
    {
        PropertyMap GetPropertyMap();
        MethodMap GetMethodMap();
    }
}
