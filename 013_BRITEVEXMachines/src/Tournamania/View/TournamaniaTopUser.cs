/*
 * Fills one top-of-leaderboard entry with a contest user's name, score, prize, avatar and medal.
 * InitializeComponents finds the scene parts, the constructor adds a web avatar image into the
 * UserAva holder, and SetData writes the user's values each time it is called.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared.Tournamania.Model;

namespace BRITEVEX.Machines.Tournamania.View
{
    [SceneResource("IngameTournamania/sceneTopUser@.object")]
    public class TournamaniaTopUser : UIControl
    {
        private WebImageSceneObject _userWebAvatar;
        private TtfTextSceneObject _nameTxt;
        private TextRendererSceneObject _prizeValueTxt;
        private TextRendererSceneObject _scoreValueTxt;
        private TextRendererSceneObject _prizeLabelTxt;
        private TextRendererSceneObject _scoreLabelTxt;
        private SceneObject _userAva;
        private SceneObject _medal;

        public TournamaniaTopUser(SceneObject rootSceneObject, WebImageLoader webImageLoader, IHierarchicContentManager contentManager)
                : base(rootSceneObject, contentManager)
        {
            // The avatar image is created once and reused for every SetData call.
            _userWebAvatar = new WebImageSceneObject(Game, webImageLoader);
            _userAva.AddChild(_userWebAvatar);
        }

        /// <summary>
        /// Expects a non-null user, as every line reads from it. The avatar URL is chosen for the
        /// image's current size, and standalone users get their sprite sheet directly instead of a
        /// URL.
        /// </summary>
        public void SetData(ContestUserInfoModel user)
        {
            _nameTxt.SetTrimmedText(user.Name);
            _scoreValueTxt.Text = user.Score.ToCommaSeparatedString();
            _prizeValueTxt.Text = user.Prize.ToShortenedString(4, "#,0");
            if (user.IsStandalone)
            {
                _userWebAvatar.NormalSpriteRenderer.SpriteFrameSheet = user.StandaloneAvatar;
            }
            else
            {
                _userWebAvatar.Url = user.GetAvatarForSize(_userWebAvatar.Size);
            }
            // Only ranks 1, 2 and 3 send a medal event; any other rank leaves the medal in the
            // state it was last set to, such as a medal from an earlier user shown in this entry.
            switch (user.Rank)
            {
                case 1:
                    Medal_ShowFirst();
                    break;
                case 2:
                    Medal_ShowSecond();
                    break;
                case 3:
                    Medal_ShowThird();
                    break;
            }
        }

        #region State machine events

        public void Medal_ShowSecond()
        {
            _medal.StateMachine.SendEvent(new ParamEvent<string>("ShowSecond"));
        }

        public void Medal_ShowFirst()
        {
            _medal.StateMachine.SendEvent(new ParamEvent<string>("ShowFirst"));
        }

        public void Medal_ShowThird()
        {
            _medal.StateMachine.SendEvent(new ParamEvent<string>("ShowThird"));
        }
        #endregion

        protected override void InitializeComponents()
        {
            // Every part is looked up from the root, so the order of these lookups does not
            // matter; the constructor body needs _userAva to be set already.
            _nameTxt = _sceneObject.FindById<TtfTextSceneObject>("NameTxt");
            _prizeValueTxt = _sceneObject.FindById<TextRendererSceneObject>("PrizeValueTxt");
            _scoreValueTxt = _sceneObject.FindById<TextRendererSceneObject>("ScoreValueTxt");
            _prizeLabelTxt = _sceneObject.FindById<TextRendererSceneObject>("PrizeLabelTxt");
            _scoreLabelTxt = _sceneObject.FindById<TextRendererSceneObject>("ScoreLabelTxt");
            _userAva = _sceneObject.FindById<SceneObject>("UserAva");
            _medal = _sceneObject.FindById<SceneObject>("Medal");
            base.InitializeComponents();
        }
    }
}
