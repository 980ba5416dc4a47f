/*
 * Pairs a method name with an integer list of parameter types.
 */
using Evtero.Resource.Package;
using Evtero.Utils;

namespace Evtero.Resource.Scene.V3
{
  public struct MethodTypeResource
  {
    public string Name;
    public UnsafeIntArray ParameterTypes;
  }
}
