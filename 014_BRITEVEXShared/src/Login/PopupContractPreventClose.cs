/*
 * Popup over a scene object with no content manager, whose Accept does nothing unless skipAccept
 * was passed as false; with the default true, every Accept call is ignored.
 */
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Login
{
    public class PopupContractPreventClose<TResult> : Popup<TResult>
    {
        private readonly bool _skipAccept;

        public PopupContractPreventClose(SceneObject rootSceneObject, bool skipAccept = true)
            : base(rootSceneObject, null)
        {
            _skipAccept = skipAccept;
        }

        public override void Accept()
        {
            if (!_skipAccept)
            {
                base.Accept();
            }
        }
    }
}
