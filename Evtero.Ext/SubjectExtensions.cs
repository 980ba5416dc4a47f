using System.Reactive.Subjects;

namespace Evtero.Ext
{
    public static class SubjectExtensions
    {
        public static void Post(this ISubject<Unit> subject)
        {
            subject.OnNext(Unit.Nothing);
        }
    }
}
