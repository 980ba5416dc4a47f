/*
 * A UI control loaded from a scene resource, built from a root scene object and a content manager.
 * It unloads that content manager when disposed explicitly.
 */
using Evtero.Content;
using Evtero.Scene.V2;
using SF.Common.UI;

namespace BRITEVEX.Shared.LevelUp
{
    [SceneResource("Coins/sceneLevelUpCoins.object", ScreenConstructor.RootAndContentManager)]
    public class LevelUpCoins : UIControl
    {
        public LevelUpCoins(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Runs only on explicit disposal, after the base control has been disposed.
                ContentManager.UnLoad();
            }
        }
    }
}
