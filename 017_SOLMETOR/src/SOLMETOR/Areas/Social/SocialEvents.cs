/*
 * Empty marker event types for login and logout transitions. They carry no data, only their type.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.Social
{
    public class SocialEvents
    {
        public class Logout : IEvent { }
        public class Login : IEvent { }
        public class ReturnToLogin : IEvent { }
        public class LogoutFromSlotGame : IEvent { }
    }
}
