using System;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.Machine.Reels
{
    public interface IReelStateProvider : IDisposable
    {
        event Action SpinStarted;
        event Action SpinStopped;
        event Action ImmediatelyStop;
        event Action StartIdle;
        event Action StopIdle;
        event Action<SpinResponseEx, SpinResponseEx> SpinResponse;
        event Action<SpinResponseEx, SpinResponseEx> InitGameResponse;
    }
}
