using System.Threading;
using System.Threading.Tasks;

namespace SOLMETOR.Areas.Share
{
    public interface INotificationSceneObject
    {
        Task PlayAnimation(CancellationToken stopToken);
    }
}
