/*
 * Per-item state: its index into Answer, its button, and whether OnSelectResponse revealed it.
 */
using Evtero.Scene.V2.Widgets;

namespace SOLMETOR.Slots.Game1003
{
    public class ButtonInfoHolder
    {
        public int UserSelection { get; set; }
        public Button Button { get; set; }
        public bool IsSelected { get; set; }
    }
}
