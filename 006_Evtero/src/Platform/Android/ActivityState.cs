/*
 * Two flags; ActiveFocused means both are set, value 3.
 */
using System;

namespace Evtero.Platform.Android
{
  [Flags]
  public enum ActivityState
  {
    Active = 1,
    Focused = 1 << 1,
    ActiveFocused = Active | Focused
  }
}
