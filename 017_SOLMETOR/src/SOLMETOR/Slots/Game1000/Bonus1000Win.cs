/*
 * Shows the result of the 1000 bonus wheel. The constructor finds the SectorWheel and the Mode
 * texts, then hides Mode. OnSector paints the landed sector, and With fills the feature, bet and
 * total texts. Both return the same instance, so calls chain, e.g. OnSector(i, icons).With(w, m,
 * t).
 */
using System.Globalization;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Utils;
using System.Linq;

namespace SOLMETOR.Slots.Game1000
{
    public class Bonus1000Win : SceneObject
    {
        private readonly SceneObject _sceneObject;

        private SceneObject _mode;
        private SceneObject _sectorWheel;

        private TextRendererSceneObject _wheelFeatureText;
        private TextRendererSceneObject _betMultiplierText;
        private TextRendererSceneObject _totalWinText;

        public SceneObject WinSceneObject
        {
            get { return _sceneObject; }
        }

        protected SceneObject SectorWheel
        {
            get { return _sectorWheel; }
        }

        public Bonus1000Win(SceneObject sceneObject)
            : base(sceneObject.Game)
        {
            _sceneObject = sceneObject;
            AddChild(_sceneObject);
            Size = _sceneObject.Size;

            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _sectorWheel = _sceneObject.FindById<SceneObject>("SectorWheel");

            _wheelFeatureText = _mode.FindById<TextRendererSceneObject>("WheelFeatureText");
            _betMultiplierText = _mode.FindById<TextRendererSceneObject>("BetMultiplierText");
            _totalWinText = _mode.FindById<TextRendererSceneObject>("TotalWinText");

            // Mode starts hidden; nothing here shows it again, so the caller must drive that
            // through Mode's state machine.
            _mode.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public virtual Bonus1000Win OnSector(int index, int[] icons)
        {
            var defaultValue = _sectorWheel.FindById<MultilineBitmapTextSceneObject>("DefaultSectorValue");
            var whiteValue = _sectorWheel.FindById<MultilineBitmapTextSceneObject>("WhiteSectorValue");
            // With both value text objects present, the sector's icon value is drawn as vertical
            // text; otherwise a "sector" + index event such as "sector5" is sent.
            if (defaultValue != null && whiteValue != null)
            {
                var value = icons[index].ToString().ToVerticalString();
                var maxValue = icons.Max();
                // Every sector whose value equals the largest in icons gets the white state and
                // text, so ties all go white.
                if (icons[index] != maxValue)
                {
                    // The colour comes from index modulo the 22 entries: index 3 gives "red", and
                    // index 23 gives "yellow".
                    _sectorWheel.PostStateMachineEventAsync(SectorColors[index % SectorColors.Length]);
                    defaultValue.Text = value;
                }
                else
                {
                    _sectorWheel.PostStateMachineEventAsync("white");
                    whiteValue.Text = value;
                }
            }
            else
            {
                SectorWheel.StateMachine.SendEvent(new ParamEvent<string>("sector" + index.ToString(CultureInfo.InvariantCulture)));
            }
            return this;
        }

        public Bonus1000Win With(double wheel, double multiplier, double total)
        {
            _wheelFeatureText.Text = wheel.ToCommaSeparatedString() + "x";
            _betMultiplierText.Text = "$" + multiplier.ToShortenedString(6, "#,0", true);
            _totalWinText.Text = "$" + total.ToShortenedString(6, "#,0", true);
            return this;
        }

        public SceneObject Mode
        {
            get { return _mode; }
        }

        /// <summary>
        /// One colour state name per sector, 22 in all, the same count as SectorsCount in
        /// Bonus1000.
        /// </summary>
        public static string[] SectorColors = new[]
        { "blue", "yellow", "green", "red", "blue", "yellow", "pink", "orange", "green", "red", "pink",
          "yellow", "blue", "red", "orange", "green", "pink", "yellow", "blue", "green", "pink", "red" };

    }
}
