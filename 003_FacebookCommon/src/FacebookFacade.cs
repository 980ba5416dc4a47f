/*
 * Wraps another IFacebook so that its calls run one at a time and share a cached login state.
 * Every task-returning method waits on a one-slot AsyncSemaphore. Execute also requires a
 * completed login and no pending user change, and when the inner call reports an unauthorized call
 * it logs out, re-authenticates and retries once. ExecuteRaw only serializes, so Authenticate,
 * Logout, PostToWallViaDialog and FetchDeferredAppLinkData run without a prior login. The flags
 * _loggedIn and _pendingAuthentication and the cached user _me change only inside semaphore-held
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Common.Exceptions;
using Facebook.Common.Model;
using Nito.AsyncEx;
using XLog;

namespace Facebook.Common
{
    public class FacebookFacade : IFacebook
    {
        private readonly IFacebook _facebook;

        private static readonly Logger Log = LogManager.Default.GetLogger("FacebookFacade");
        /// <summary>
        /// Has one slot and is not reentrant: a function passed to Execute or ExecuteRaw must not
        /// call public facade methods, or it waits on itself forever, which is why the relogin path
        /// calls the Internal methods directly.
        /// </summary>
        private readonly AsyncSemaphore _semaphore = new AsyncSemaphore(1);
        private bool _loggedIn;
        private FacebookUser _me;
        /// <summary>
        /// Set when re-authentication returned a different user id; Execute refuses calls until
        /// Authenticate succeeds again.
        /// </summary>
        private bool _pendingAuthentication;

        public FacebookFacade(IFacebook facebook)
        {
            _facebook = facebook;
        }

        public string[] GrantedPermissions
        {
            get { return _facebook.GrantedPermissions; }
        }

        public string Api
        {
            get { return _facebook.Api; }
        }

        public Task<FacebookUser> Authenticate(string[] permissions = null, bool ignoreCachedToken = false)
        {
            // _me is read inside the semaphore when the lambda runs and becomes oldMe for the
            // user-change check.
            return ExecuteRaw(() => AuthenticateInternal(_me, permissions, ignoreCachedToken));
        }

        public async Task Logout()
        {
            await ExecuteRaw(LogoutInternal);
        }

        public Task<HashSet<string>> RequestNewPermissions(IEnumerable<string> permissions)
        {
            return Execute(() => _facebook.RequestNewPermissions(permissions));
        }

        public Task<FacebookUser> GetMe()
        {
            return Execute(GetMeInternal);
        }

        public Task<FacebookUser> GetMeNoFriends()
        {
            return Execute(GetMeInternal);
        }

        public Task<IEnumerable<FacebookFriend>> GetFriends()
        {
            return Execute(() => _facebook.GetFriends());
        }

        public Task<IEnumerable<FacebookFriend>> GetInvitableFriends(IEnumerable<string> excludedIds)
        {
            return Execute(() => _facebook.GetInvitableFriends(excludedIds));
        }

        public Task<IEnumerable<string>> GetCurrentPermissionsAsync()
        {
            return Execute(() => _facebook.GetCurrentPermissionsAsync());
        }

        public Task PostToWall(string title, string caption, string description, string imageUrl, string objectUrl, string actionLink)
        {
            return Execute(() => _facebook.PostToWall(title, caption, description, imageUrl, objectUrl, actionLink));
        }

        public Task<bool> PostToWallViaDialog(string userId, string title, string caption, string description, string imageUrl, string objectUrl, string actionLink)
        {
            return ExecuteRaw(() => _facebook.PostToWallViaDialog(userId, title, caption, description, imageUrl, objectUrl, actionLink));
        }

        public Task PostOg(string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty)
        {
            return Execute(() => _facebook.PostOg(ogAction, ogStoryParams, previewProperty));
        }

        public Task<bool> PostOgViaDialog(string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty)
        {
            return Execute(() => _facebook.PostOgViaDialog(ogAction, ogStoryParams, previewProperty));
        }

        public Task<T> PostActivity<T>(string appId, Dictionary<string, string> parameters)
        {
            return Execute(() => _facebook.PostActivity<T>(appId, parameters));
        }

        public Task<int> SendAppRequest(string title, string message, IEnumerable<string> inviteTokens)
        {
            return Execute(() => _facebook.SendAppRequest(title, message, inviteTokens));
        }

        /// <summary>
        /// Subscriptions pass straight to the wrapped instance without taking the semaphore.
        /// </summary>
        public event Func<Task> DialogOpened
        {
            add { _facebook.DialogOpened += value; }
            remove { _facebook.DialogOpened -= value; }
        }

        public event Func<Task> DialogClosed
        {
            add { _facebook.DialogClosed += value; }
            remove { _facebook.DialogClosed -= value; }
        }

        public Task<bool> HasPermission(string permission)
        {
            return Execute(() => _facebook.HasPermission(permission));
        }

        public Task<string> FetchDeferredAppLinkData()
        {
            return ExecuteRaw(() => _facebook.FetchDeferredAppLinkData());
        }

        private async Task<FacebookUser> AuthenticateInternal(FacebookUser oldMe, string[] permissions = null, bool ignoreCachedToken = false)
        {
            FacebookUnauthorizedCallException exception = null;

            // An unauthorized failure is held and rethrown after the try, so LogoutInternal can be
            // awaited outside the catch block and clear the cached state first.
            try
            {
                _me = await _facebook.Authenticate(permissions, ignoreCachedToken);
            }
            catch (FacebookUnauthorizedCallException ex)
            {
                exception = ex;
            }

            if (exception != null)
            {
                // external code should use exceptions to determine is authorized or not
                await LogoutInternal();
                throw exception;
            }

            _loggedIn = true;
            _pendingAuthentication = false;

            // Only a change between two known users counts, so there is no check when oldMe is
            // null on a first login. On a mismatch, _me already holds the new user and the pending
            // flag blocks Execute. The next Authenticate passes that new user as oldMe, so the ids
            // match and the flag clears.
            if (oldMe != null && _me != null && oldMe.Id != _me.Id)
            {
                var message = string.Format("User changed from [{0}] to [{1}]", oldMe, _me);
                Log.Warn(message);
                _pendingAuthentication = true;
                throw new FacebookUserChangedException(message);
            }

            return _me;
        }

        private async Task<FacebookUser> GetMeInternal()
        {
            _me = await _facebook.GetMe();
            return _me;
        }

        private async Task LogoutInternal()
        {
            _me = null;
            _loggedIn = false;
            _pendingAuthentication = false;
            // Local state is cleared before the inner logout, so it is reset even if that call
            // fails.
            await _facebook.Logout();
        }

        private async Task ExecuteRaw(Func<Task> func)
        {
            await _semaphore.WaitAsync();
            try
            {
                await func();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private async Task<T> ExecuteRaw<T>(Func<Task<T>> func)
        {
            await _semaphore.WaitAsync();
            try
            {
                return await func();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private Task Execute(Func<Task> func)
        {
            // Adapts a function with no result to the generic path by returning Unit.Nothing, so
            // both overloads share the same checks and retry.
            return Execute<Unit>(
                                 async () =>
                                 {
                                     await func();
                                     return Unit.Nothing;
                                 });
        }

        private async Task<T> Execute<T>(Func<Task<T>> func)
        {
            await _semaphore.WaitAsync();
            try
            {
                if (!_loggedIn)
                    throw new FacebookUnauthorizedCallException("Not logged in");
                if (_pendingAuthentication)
                    throw new FacebookUserChangedException("Authenticate should be called before any other call");

                // Retries once after a successful re-login; it ends when func returns or an
                // exception escapes.
                bool relogged = false;
                while (true)
                {
                    try
                    {
                        T result = await func();
                        return result;
                    }
                    catch (FacebookUnauthorizedCallException)
                    {
                        // A second unauthorized failure after a relogin propagates to the caller.
                        // FacebookUserChangedException derives from the caught type, so one thrown
                        // by func also triggers a relogin.
                        if (relogged)
                            throw;
                        // re-login
                    }

                    Log.Info("User unauthorized. Trying to relogin.");
                    relogged = true;

                    try
                    {
                        // oldMe must be captured before LogoutInternal sets _me to null; otherwise
                        // the user-change check would be skipped.
                        FacebookUser oldMe = _me;
                        await LogoutInternal();
                        // If the relogin itself reports an unauthorized call or a changed user,
                        // that exception leaves the loop directly with no further attempt.
                        _me = await AuthenticateInternal(oldMe);
                    }
                    catch (FacebookUserCancelledException)
                    {
                        Log.Info("User canceled relogin.");

                        // A cancelled relogin is reported as unauthorized, and the facade stays
                        // logged out because LogoutInternal already ran.
                        throw new FacebookUnauthorizedCallException("Authorization canceled");
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }
    }
}
