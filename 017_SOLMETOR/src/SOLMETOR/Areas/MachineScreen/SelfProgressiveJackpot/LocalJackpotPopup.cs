/*
 * Wraps a jackpot win scene whose parts are looked up by id and may be absent. Each property
 * guards its own element, and WinValue expects the WinText element to exist. Closing through the
 * OK button yields Sharing when the share checkbox is down and Closed otherwise.
 */
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using Evtero.Ext;

namespace SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot {
    /// <summary>
    /// CloseAndShare has the same underlying value as Sharing, so the two can't be told apart.
    /// </summary>
    public enum LocalJackpotPopupResult {
        Closed,
        Sharing,
        CloseAndShare = Sharing
    }

    public class LocalJackpotPopup : Popup<LocalJackpotPopupResult> {
        private readonly bool _shouldPreprocessJackpotNumber;

        private readonly TextRendererSceneObject _winText;
        private readonly TextRendererSceneObject _jackpotNumberText;
        private readonly CheckBox _shareBox;
        private readonly Button _closeButton;

        /// <summary>
        /// True only when the scene contains a ShareChb checkbox.
        /// </summary>
        public bool WithSharing {
            get { return _shareBox != null; }
        }

        public bool WithCollect {
            get { return _closeButton != null; }
        }

        /// <summary>
        /// Reads false and ignores writes when there is no checkbox.
        /// </summary>
        public bool IsSharingSelected
        {
            get { return _shareBox != null && _shareBox.Down; }
            set
            {
                if (_shareBox != null)
                    _shareBox.Down = value;
            }
        }
			
        /// <summary>
        /// Write-only. Puts a dollar sign in front of the comma-separated form of the value.
        /// </summary>
        public double WinValue {
            set { _winText.Text = "$" + value.ToCommaSeparatedString(); }
        }

        /// <summary>
        /// When preprocessing is on, appends an English ordinal suffix for 1 through 9 only, so
        /// values such as 11 or 21 show as plain digits. Write-only, and it has no effect when the
        /// scene has no JackpotNumberText.
        /// </summary>
        public virtual int JackpotNumber {
            set {
                var number = value.ToString();
                if (_shouldPreprocessJackpotNumber) {
                    switch (value) {
                        case 1:
                            number += "st";
                            break;
                        case 2:
                            number += "nd";
                            break;
                        case 3:
                            number += "rd";
                            break;
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                            number += "th";
                            break;
                    }
                }
                if (_jackpotNumberText != null)
                    _jackpotNumberText.Text = number;
            }
        }

        /// <summary>
        /// Only the OK button gets a click handler, and within this class closing happens only
        /// through that handler.
        /// </summary>
        public LocalJackpotPopup(SceneObject rootSceneObject, bool shouldPreprocessJackpotNumber = true) : base(rootSceneObject, null) {
            _shouldPreprocessJackpotNumber = shouldPreprocessJackpotNumber;
            _jackpotNumberText = _sceneObject.FindById<TextRendererSceneObject>("JackpotNumberText");
            _winText = _sceneObject.FindById<TextRendererSceneObject>("WinText");
            _shareBox = _sceneObject.FindById<CheckBox>("ShareChb");
            _closeButton = _sceneObject.FindById<Button>("OkBtn");

            if (_closeButton != null)
                _closeButton.Clicked += OnCloseButtonClicked;
        }

        protected void OnCloseButtonClicked() {
            // Reads the checkbox when the click happens, so the result reflects its state at that
            // moment.
            var result = IsSharingSelected ? LocalJackpotPopupResult.Sharing : LocalJackpotPopupResult.Closed;
            DoClose(result);
        }
    }
}
