/*
 * Fills the Game 1004 bonus win popup. The constructor finds the total bet, multiplier and bonus
 * win text objects and holds a fixed multiplier table. SetData sums response.icons and uses the
 * sum as an index into that table. It shows totalWin divided by that multiplier as the total bet,
 * the multiplier as "x" plus its value, and totalWin itself as the bonus win.
 */
using System.Linq;
using SOLMETOR.Areas.MachineScreen;
using Core;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using Evtero.Scene.V2.Widgets;

namespace SOLMETOR.Slots.Game1004
{
    /// <summary>
    /// Win Popup for Game 1004.
    /// </summary>
    public class Bonus1004WinPopup : Popup<Unit>
    {
        private readonly TextRendererSceneObject _totalBet;
        private readonly TextRendererSceneObject _multiplier;
        private readonly TextRendererSceneObject _bonusWin;
        private readonly int[] _multiplyers;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="winPopupContent">Win popup SceneOject object.</param>
        public Bonus1004WinPopup(SceneObject winPopupContent) : base(winPopupContent, null)
        {
            _totalBet = winPopupContent.FindById<TextRendererSceneObject>("TotalBetText");
            _multiplier = winPopupContent.FindById<TextRendererSceneObject>("MultiplierText");
            _bonusWin = winPopupContent.FindById<TextRendererSceneObject>("BonusWinText");

            // The table is indexed by the sum of the icons. For example, icons {1,2, 0, 0} sum to
            // 3, which selects 5. Sums above 9 have no entry.
            _multiplyers = new[]{ 1, 2, 3, 5, 10, 25, 50, 100, 500, 1000};

        }

        /// <summary>
        /// Sets the specified win values to popup.
        /// </summary>
        /// <param name="response">The response.</param>
        public void SetData(CommonResponse response)
        {
            // The total bet is derived back from the win. For example, totalWin 500 with
            // multiplier 5 shows 100.
            _totalBet.Text = (response.totalWin / GetMultiplier(response.icons)).ToShortenedString(6, "#,0", true);
            _multiplier.Text = ResponseValuesToMultiplier(response.icons);
            _bonusWin.Text = response.totalWin.ToShortenedString(6, "#,0", true);

            
        }

        private string ResponseValuesToMultiplier(int[] icons)
        {
            return "x" + GetMultiplier(icons).ToCommaSeparatedString();
        }

        private int GetMultiplier(int[] icons)
        {
            // Null icons give index 0, which is multiplier 1.
            return _multiplyers[icons?.Sum() ?? 0];
        }
    }
}
