/*
 * Loads standalone avatar sprites by index from the "UI/Common" content manager.
 */
using Evtero;
using Evtero.Content;
using Evtero.Graphics;
using SF.Common.Resources;

namespace BRITEVEX.Machines.Tournamania.Controllers
{
    public class StandaloneAvatarProvider
    {
        public const int DefaultUserAvatarId = 99;

        private IHierarchicContentManager _cm;
        public StandaloneAvatarProvider(IResourceManager resManager)
        {
            _cm = resManager.GetContentManager("UI/Common");
        }

        public SpriteFrameSheet LoadAvatar(int index)
        {
            // File names are one-based: index 0 maps to Avatar1.spr, and DefaultUserAvatarId 99
            // maps to Avatar100.spr.
            string path = string.Format("Avatar{0}.spr", index + 1);
            return _cm.Load<SpriteFrameSheet>(path);
        }
    }
}
