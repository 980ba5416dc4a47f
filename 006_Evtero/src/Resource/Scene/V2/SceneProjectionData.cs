/*
 * Enums for operations, child modes, time functions and interpolation methods.
 * InterpolationMethod.None = 3 equals the value it would get anyway after Bezier (2).
 */
namespace Evtero.Resource.Scene.V2
{
  public enum Operation
  {
    Set = 0,
    Add,
    Mult
  }

  public enum ChildMode
  {
    Exclusive,
    Parallel
  }

  public enum TimeFunctionType
  {
    Linear = 0,
    CubicBezier,
    QuadIn,
    QuadOut,
    ParametricQuadIn,
    ParametricQuadOut
  }

  public enum InterpolationMethod
  {
    Linear,
    Cubic,
    Bezier,
    None = 3
  }
}
