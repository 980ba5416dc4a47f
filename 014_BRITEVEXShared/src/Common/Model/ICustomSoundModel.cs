/*
 * Loads a sound and adds it to a container obtained from a function; autoPlay defaults to false.
 */
using System.Threading;
using System.Threading.Tasks;
using Evtero.Scene.V2;

namespace BRITEVEX.Shared.Common.Model
{
    public interface ICustomSoundModel<T> where T : ICustomSoundType
    {
        Task LoadSound(CancellationToken token);    
        bool AddToContainer(System.Func<SceneObject> getContainerFunc, CancellationToken token, bool autoPlay = false);
    }
}
