using Evtero.Ext;

namespace BRITEVEX.Machines.Tournamania.View
{
    public partial class TournamaniaGamePanel
    {
        public partial class MenuHandler
        {
            /// <summary>
            /// Three top-3 icons side by side in the top-3 place; UpdateTop3 fills or hides each.
            /// </summary>
            private void CreateTop3()
            {
                var layout = new LinearLayout(P.Game, LinearLayout.Direction.Horizontal);
                _top3UserIcons = new TournamaniaTopUser[3];
                for (var i = 0; i < _top3UserIcons.Length; i++)
                {
                    _top3UserIcons[i] = _uiFactory.CreateAndInitialize<TournamaniaTopUser>();
                    layout.Add(_top3UserIcons[i]);
                }
                P._placeItemTop3.AddChild(layout);
            }
        }
    }
}
