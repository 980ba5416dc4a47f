/*
 * One header star slot and the pick button that filled it.
 */
using Evtero.Scene.V2;

namespace SOLMETOR.Slots.Game1003
{
    public class SelectItemHolder
    {
        public SceneObject StarSceneObject;
        public SceneObject SelectedItem;
    }
}
