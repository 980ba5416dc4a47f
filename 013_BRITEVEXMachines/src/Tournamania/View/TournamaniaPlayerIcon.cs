/*
 * Shows one contest player as a small nameplate that a tap expands into a big nameplate, and a
 * second tap shrinks again. Both nameplates sit under one PlayerModes object whose state machine
 * picks which is shown. A single web avatar image is moved between their UserAva holders and
 * resized to fit. SetData fills the name, avatar, connection text, score, prize, rank and medal
 * state, and plays a flip animation around the update when the player changes. _isOpen and _player
 * are shared by Open, Close and SetData, which read them to choose colors, state names and which
 * nameplate gets the texts.
 */
using System;
using System.Runtime.CompilerServices;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Tournamania.Model;

namespace BRITEVEX.Machines.Tournamania.View
{
    [SceneResource("IngameTournamania/scenePlayer@.object")]
    public class TournamaniaPlayerIcon : UIControl
    {
        private readonly GameSession _gameSession;
        private readonly WebImageSceneObject _webImageControl;
        /// <summary>
        /// True while the big nameplate is shown; Open and Close check it, so each change of state
        /// runs only once.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Null until SetData gets a player; Open, Close and UpdateIconColor read it, so they
        /// expect SetData to have been given a player first.
        /// </summary>
        private ContestUserInfoModel _player;
        /// <summary>
        /// Size of the small avatar holder captured at construction; the avatar gets this size back
        /// on Close.
        /// </summary>
        private readonly Size _defaultIconSize;
        /// <summary>
        /// Holds the text the small rank label carries in the scene before any rank is written;
        /// DisplayRankAspect43 puts it in front of each new rank.
        /// </summary>
        private readonly string _ipadRankSharp;
        private SceneObject _playerModes;
        private SceneObject _nameplate;
        private SceneObject _nameplateBig;
        private TtfTextSceneObject _nameTxt;
        private MultilineTextRendererSceneObject _playerConnectionTxt;
        private TextRendererSceneObject _wonTxt;
        private TextRendererSceneObject _wonValueTxt;
        private MultilineTextRendererSceneObject _nameplateRankTxt;
        private MultilineTextRendererSceneObject _nameplateBigRankTxt;
        private MultilineTextRendererSceneObject _nameplateRankTxtMultiline;
        private MultilineTextRendererSceneObject _nameplateBigRankTxtMultiline;
        private TextRendererSceneObject _nameplatePlayersTxt;
        private TextRendererSceneObject _nameplateBigPlayersTxt;
        private TextRendererSceneObject _nameplatePlayersValueTxt;
        private TextRendererSceneObject _nameplateBigPlayersValueTxt;
        private SceneObject _nameplateUserAva;
        private SceneObject _nameplateBigUserAva;
        /// <summary>
        /// Caps the shown rank at the contest size: Rank 12 with ContestMaxPlayers 5000 shows 12,
        /// while Rank 6200 shows 5000 followed by "+". Both numbers go through
        /// ToCommaSeparatedString.
        /// </summary>
        private readonly Func<ContestUserInfoModel, string> _getRank = x => x.Rank <= x.ContestMaxPlayers
                                     ? x.Rank.ToCommaSeparatedString()
                                     : x.ContestMaxPlayers.ToCommaSeparatedString() + "+";

        public TournamaniaPlayerIcon(SceneObject rootSceneObject, WebImageLoader webImageLoader, GameSession gameSession,
                                     IHierarchicContentManager contentManager)
                : base(rootSceneObject, contentManager)
        {
            _gameSession = gameSession;
            // One avatar image is created and moved between the two holders, so both nameplates
            // show the same image object.
            _webImageControl = new WebImageSceneObject(Game, webImageLoader);
            _nameplateUserAva.AddChild(_webImageControl);
            _defaultIconSize = _nameplateUserAva.Size;
            // Touches on PlayerModes, which contains both nameplates, drive Open and Close.
            _playerModes.TouchEvent += RootSceneObjectOnTouchUp;
            _ipadRankSharp = _nameplateRankTxt.Text;
            // Starts hidden; the control appears on the first SetData call that gets a player.
            SetData(null);
        }

        private void RootSceneObjectOnTouchUp(SceneObject sceneObject, Evtero.Events.AbstractTouchEvent abstractTouchEvent)
        {
            // Only the Up event toggles, so each tap opens or closes once instead of reacting to
            // every touch event.
            if (!(abstractTouchEvent is Evtero.Events.UpEvent))
            {
                return;
            }
            if (_isOpen)
            {
                Close();
                return;
            }
            Open();
        }

        public event Action Opened = () => { };

        public void Close()
        {
            if (_isOpen)
            {
                _isOpen = false;
                // Undoes the +1000 from Open; both changes sit behind the _isOpen check, so the
                // draw order returns to its starting value.
                DrawOrder -= 1000;
                _nameplateBigUserAva.RemoveChild(_webImageControl);
                // The avatar goes back to the small holder before UpdateAvaSize shrinks it to
                // _defaultIconSize.
                _nameplateUserAva.AddChild(_webImageControl);
                UpdateIconColor();
                UpdateAvaSize();
                _playerModes.PostStateMachineEvent(GetStateName(_isOpen, PlayerIconState.Normal));
            }
        }

        public void Open()
        {
            if (!_isOpen)
            {
                _isOpen = true;
                // Raises the draw order by 1000 while the icon is open.
                DrawOrder += 1000;
                _nameplateUserAva.RemoveChild(_webImageControl);
                _nameplateBigUserAva.AddChild(_webImageControl);
                UpdateIconColor();
                // Called without points, so the big nameplate copies the score text last written
                // to the small nameplate.
                ShowMaximizedIcon(_player);
                _playerModes.PostStateMachineEvent(GetStateName(_isOpen, PlayerIconState.Normal));
                // Raised before UpdateAvaSize, so handlers run while the avatar still has its
                // small size.
                Opened();
                UpdateAvaSize();
            }
        }

        /// <summary>
        /// Builds the PlayerModes state name from size and flip phase: (true, Normal) gives
        /// ShowBig, (false, FlipStart) gives ShowSmallStartFlip and (true, FlipFinish) gives
        /// ShowBigFinishFlip. Any flip value other than Normal and FlipStart is treated as the
        /// finish phase.
        /// </summary>
        private static string GetStateName(bool isOpen, PlayerIconState flip)
        {
            var open = isOpen ? "Big" : "Small";
            var flipStr = flip == PlayerIconState.Normal ? "" : flip == PlayerIconState.FlipStart ? "StartFlip" : "FinishFlip";
            return "Show" + open + flipStr;
        }

        public bool IsTouchable
        {
            get
            {
                return _playerModes.IsTouchable;
            }
            set
            {
                _playerModes.IsTouchable = value;
            }
        }

        /// <summary>
        /// Being async void, it hands control back to the caller at the first await, and the caller
        /// cannot wait for the flip to end; a new call may start while an earlier one is still
        /// awaiting.
        /// </summary>
        public async void SetData(ContestUserInfoModel player)
        {
            if (player != null)
            {
                Hidden = false;
                // A player counts as the same one only when both SnId and Name match, so a rename
                // also plays the flip.
                var isSameUser = _player != null && _player.SnId == player.SnId && _player.Name == player.Name;
                // Stored before UpdateIconColor and the show methods run, since they read _player
                // rather than the argument.
                _player = player;
                UpdateIconColor();
                if (!isSameUser)
                {
                    // For a new player, this state-machine event is awaited before any text
                    // changes, so the old values stay visible until it completes.
                    await _playerModes.PostStateMachineEventAsync(GetStateName(_isOpen, PlayerIconState.FlipStart));
                }

                _nameTxt.Text = player.Name;
                if (player.IsStandalone)
                {
                    // Standalone players get a ready sprite sheet; others get a URL picked for the
                    // avatar's current size, which is the small or big size depending on _isOpen.
                    _webImageControl.NormalSpriteRenderer.SpriteFrameSheet = player.StandaloneAvatar;
                }
                else
                {
                    _webImageControl.SpriteFrameSheetReference = null;
                    _webImageControl.Url = player.GetAvatarForSize(_webImageControl.Size);
                }
                if (player.IsMe)
                {
                    // The local player counts as not connected under anonymous login or when
                    // standalone; in that case the name label is replaced by "Me".
                    if (_gameSession.LoginMode == Communicator.Core.LoginMode.Anonymous || player.IsStandalone)
                    {
                        NameplateBig_NotConnected();
                        _nameTxt.Text = "Me";
                        _playerConnectionTxt.Text = "You are not connected to Facebook";
                    }
                    else
                    {
                        NameplateBig_Connected();
                        _playerConnectionTxt.Text = "You are connected to Facebook";
                    }
                }
                else
                {
                    if (player.IsStandalone)
                    {
                        NameplateBig_NotConnected();
                        _playerConnectionTxt.Text = "Player is not connected to Facebook";
                    }
                    else
                    {
                        NameplateBig_Connected();
                        _playerConnectionTxt.Text = "Player is connected to Facebook";
                    }
                }
                var points = player.Score.ToCommaSeparatedString();
                // The prize text is written here whether or not the icon is open, as WonValueTxt
                // exists only on the big nameplate.
                _wonValueTxt.Text = player.Prize.ToShortenedString(4, "#,0");
                if (_isOpen)
                {
                    ShowMaximizedIcon(player, points);
                }
                else
                {
                    ShowMinimizedIcon(player, points);
                }
                if (!isSameUser)
                {
                    // The finish of the flip runs only after the new values are in place; the
                    // Normal state is then posted for the same player too.
                    await _playerModes.PostStateMachineEventAsync(GetStateName(_isOpen, PlayerIconState.FlipFinish));
                }
                _playerModes.PostStateMachineEvent(GetStateName(_isOpen, PlayerIconState.Normal));
            }
            else
            {
                // A null player only hides the control; _player and all texts keep their previous
                // values.
                Hidden = true;
            }
        }

        /// <summary>
        /// Blue for a player in the loser group wins over pink for the local player, and everyone
        /// else is gray. Only the nameplate matching _isOpen is recolored, which is why Open and
        /// Close call this after flipping the flag.
        /// </summary>
        private void UpdateIconColor()
        {
            if (_isOpen)
            {
                if (_player.IsPlayingContestInLooserGroup)
                {
                    NameplateBig_Blue();
                }
                else if (_player.IsMe)
                {
                    NameplateBig_Pink();
                }
                else
                {
                    NameplateBig_Gray();
                }
            }
            else
            {
                if (_player.IsPlayingContestInLooserGroup)
                {
                    Nameplate_Blue();
                }
                else if (_player.IsMe)
                {
                    Nameplate_Pink();
                }
                else
                {
                    Nameplate_Gray();
                }
            }
        }

        /// <summary>
        /// Ranks 1 to 3 get medals; any other rank shows gold when the player is in the prize list
        /// and gray otherwise. A player who has not entered shows the win-to-rank state, and the
        /// rank text is left alone.
        /// </summary>
        private void ShowMinimizedIcon(ContestUserInfoModel player, string points)
        {
            _nameplatePlayersValueTxt.Text = points;
            if (player.HasEnteredContest)
            {
                switch (player.Rank)
                {
                    case 1:
                        Nameplate_ShowMedal1();
                        break;
                    case 2:
                        Nameplate_ShowMedal2();
                        break;
                    case 3:
                        Nameplate_ShowMedal3();
                        break;
                    default:
                        if (player.IsInPrizeList)
                        {
                            Nameplate_ShowGold();
                        }
                        else
                        {
                            Nameplate_ShowGray();
                        }
                        break;
                }
                // Without a rank the label keeps its old text, prefix included.
                if (player.HasRank)
                {
                    // The label is rebuilt from _getRank before the prefix is added, so the prefix
                    // never piles up across updates.
                    _nameplateRankTxt.Text = _getRank(player);
                    DisplayRankAspect43();
                }
            }
            else
            {
                Nameplate_ShowWintoRank();
            }
        }

        /// <summary>
        /// Mirrors ShowMinimizedIcon for the big nameplate; when called from Open, points is null
        /// and the small nameplate's score text is copied. On both call paths _player is the same
        /// object as player.
        /// </summary>
        private void ShowMaximizedIcon(ContestUserInfoModel player, string points = null)
        {
            _nameplateBigPlayersValueTxt.Text = points ?? _nameplatePlayersValueTxt.Text;
            if (player.HasEnteredContest)
            {
                switch (player.Rank)
                {
                    case 1:
                        NameplateBig_ShowMedal1();
                        break;
                    case 2:
                        NameplateBig_ShowMedal2();
                        break;
                    case 3:
                        NameplateBig_ShowMedal3();
                        break;
                    default:
                        if (_player.IsInPrizeList)
                        {
                            NameplateBig_ShowGold();
                        }
                        else
                        {
                            NameplateBig_ShowGray();
                        }
                        break;
                }
                if (player.HasRank)
                {
                    // The small rank label is updated too, so it is current when the icon is
                    // closed again; only the small label then gets the prefix.
                    _nameplateRankTxt.Text = _nameplateBigRankTxt.Text = _getRank(player);
                    DisplayRankAspect43();
                }
            }
            else
            {
                NameplateBig_ShowWintoRank();
            }
        }

        /// <summary>
        /// Puts the prefix captured in the constructor in front of the small rank label only; with
        /// an empty or null prefix the label keeps just the rank.
        /// </summary>
        private void DisplayRankAspect43()
        {
            if (!string.IsNullOrEmpty(_ipadRankSharp))
            {
                _nameplateRankTxt.Text = _ipadRankSharp + _nameplateRankTxt.Text;
            }
        }

        private void UpdateAvaSize()
        {
            // The big size is read from its holder on each call, while the small size is the one
            // captured at construction.
            _webImageControl.Size = _isOpen ? _nameplateBigUserAva.Size : _defaultIconSize;
        }

        #region State machine events

        /// <summary>
        /// These send state-machine events directly, while the class itself posts names built by
        /// GetStateName; each string must match an event the part's state machine handles in the
        /// scene resource.
        /// </summary>
        public void PlayerModes_ShowBig()
        {
            _playerModes.StateMachine.SendEvent(new ParamEvent<string>("ShowBig"));
        }

        public void PlayerModes_ShowSmall()
        {
            _playerModes.StateMachine.SendEvent(new ParamEvent<string>("ShowSmall"));
        }

        public void PlayerModes_ShowSmallFinishFlip()
        {
            _playerModes.StateMachine.SendEvent(new ParamEvent<string>("ShowSmallFinishFlip"));
        }

        public void PlayerModes_ShowSmallStartFlip()
        {
            _playerModes.StateMachine.SendEvent(new ParamEvent<string>("ShowSmallStartFlip"));
        }

        public void Nameplate_ShowWintoRank()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("ShowWintoRank"));
        }

        public void Nameplate_ShowGold()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }

        public void Nameplate_ShowGray()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("ShowGray"));
        }

        public void Nameplate_ShowMedal2()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("ShowMedal2"));
        }

        public void Nameplate_ShowMedal3()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("ShowMedal3"));
        }

        public void Nameplate_ShowMedal1()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("ShowMedal1"));
        }

        public void Nameplate_Pink()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("Pink"));
        }

        public void Nameplate_Gray()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("Gray"));
        }

        public void Nameplate_Blue()
        {
            _nameplate.StateMachine.SendEvent(new ParamEvent<string>("Blue"));
        }

        public void NameplateBig_NotConnected()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("NotConnected"));
        }

        public void NameplateBig_Connected()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("Connected"));
        }

        public void NameplateBig_ShowWintoRank()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("ShowWintoRank"));
        }

        public void NameplateBig_ShowGold()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }

        public void NameplateBig_ShowGray()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("ShowGray"));
        }

        public void NameplateBig_ShowMedal2()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("ShowMedal2"));
        }

        public void NameplateBig_ShowMedal3()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("ShowMedal3"));
        }

        public void NameplateBig_ShowMedal1()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("ShowMedal1"));
        }

        public void NameplateBig_Pink()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("Pink"));
        }

        public void NameplateBig_Gray()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("Gray"));
        }

        public void NameplateBig_Blue()
        {
            _nameplateBig.StateMachine.SendEvent(new ParamEvent<string>("Blue"));
        }
        #endregion

        protected override void InitializeComponents()
        {
            // Both nameplates contain children with the same IDs (RankTxt, RankTxtMultiline,
            // PlayersTxt, PlayersValueTxt, UserAva), so each lookup is scoped to its nameplate,
            // and PlayerModes and the two nameplates must be found before their children. The
            // constructor body uses these fields, so they must already be set when it runs.
            _playerModes = _sceneObject.FindById<SceneObject>("PlayerModes");
            _nameplate = _playerModes.FindById<SceneObject>("nameplate");
            _nameplateBig = _playerModes.FindById<SceneObject>("nameplateBig");
            _nameTxt = _nameplateBig.FindById<TtfTextSceneObject>("NameTxt");
            _playerConnectionTxt = _nameplateBig.FindById<MultilineTextRendererSceneObject>("PlayerConnectionTxt");
            _wonTxt = _nameplateBig.FindById<TextRendererSceneObject>("WonTxt");
            _wonValueTxt = _nameplateBig.FindById<TextRendererSceneObject>("WonValueTxt");
            _nameplateRankTxt = _nameplate.FindById<MultilineTextRendererSceneObject>("RankTxt");
            _nameplateBigRankTxt = _nameplateBig.FindById<MultilineTextRendererSceneObject>("RankTxt");
            _nameplateRankTxtMultiline = _nameplate.FindById<MultilineTextRendererSceneObject>("RankTxtMultiline");
            _nameplateBigRankTxtMultiline = _nameplateBig.FindById<MultilineTextRendererSceneObject>("RankTxtMultiline");
            _nameplatePlayersTxt = _nameplate.FindById<TextRendererSceneObject>("PlayersTxt");
            _nameplateBigPlayersTxt = _nameplateBig.FindById<TextRendererSceneObject>("PlayersTxt");
            _nameplatePlayersValueTxt = _nameplate.FindById<TextRendererSceneObject>("PlayersValueTxt");
            _nameplateBigPlayersValueTxt = _nameplateBig.FindById<TextRendererSceneObject>("PlayersValueTxt");
            _nameplateUserAva = _nameplate.FindById<SceneObject>("UserAva");
            _nameplateBigUserAva = _nameplateBig.FindById<SceneObject>("UserAva");
            base.InitializeComponents();
        }
    }
}
