/*
 * Receives a data value. Because T is contravariant, an IOutput<object> can serve where an
 * IOutput<string> is expected.
 */
namespace Evtero.Scene.Outputs
{
    public interface IOutput<in T>
    {
        void SetData(T data);
    }
}
