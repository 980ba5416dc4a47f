using System.Threading.Tasks;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.Machine.Components
{
    public interface IEventHandler
    {
        Task HandleEvent(SpinResponseEx current, SpinResponseEx previous);
    }
}
