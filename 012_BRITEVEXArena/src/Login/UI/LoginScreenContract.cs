/*
 * Abstract login screen that raises LaterClicked, FacebookClicked and InvokeComplete through
 * virtual On methods. The empty initial handlers let each method raise its event without
 * subscribers.
 */
using System;
using Evtero.Content;
using SF.Common.UI;

namespace BRITEVEX.Arena.Login.UI
{
    public abstract class LoginScreenContract : UIControl
    {
        public event Action LaterClicked = () => { };
        public event Action FacebookClicked = () => { };
        public event Action InvokeComplete = () => { };
      
        protected LoginScreenContract(UIControl rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected virtual void OnLaterClicked()
        {
            LaterClicked();
        }

        protected virtual void OnFacebookClicked()
        {
            FacebookClicked();
        }

        /// <summary>
        /// Unlike the other two, this raiser is public, so code outside the screen can signal
        /// completion.
        /// </summary>
        public virtual void OnInvokeComplete()
        {
            InvokeComplete();
        }
    }
}
