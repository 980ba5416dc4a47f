using System.Collections.Generic;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Scene.V2;

namespace ReelsEngine
{
    /// <summary>
    /// Icons found by name in the icons scene, a static and an animated one per index, and a sound
    /// per index from the sounds scene. Every reel shares the same icons.
    /// </summary>
    public class DefaultIconModel : IIconModel
    {
        protected readonly Dictionary<int, SceneObject> StaticIcons = new Dictionary<int, SceneObject>();
        protected readonly Dictionary<int, SceneObject> AnimIcons = new Dictionary<int, SceneObject>();
        protected readonly Dictionary<int, SoundPlayerSceneObject> Sounds = new Dictionary<int, SoundPlayerSceneObject>();

        private readonly int _iconCount;

        /// <summary>
        /// The icon count is the number of static icons named from index 0 up without a gap.
        /// </summary>
        public DefaultIconModel(SceneObject icons, SceneObject sounds, IIconNameConvention nameConvention, string[] animationNames)
            : this(icons, sounds, nameConvention, CountIcons(icons, nameConvention), animationNames)
        {
        }

        public DefaultIconModel(SceneObject icons, SceneObject sounds, IIconNameConvention nameConvention, int iconCount, params string[] animationNames)
        {
            _iconCount = iconCount;
            for (var index = 0; index < iconCount; index++)
            {
                ProcessStatic(index, icons, nameConvention, animationNames);
                ProcessAnimated(index, icons, nameConvention, animationNames);
                ProcessSound(index, sounds, nameConvention);
            }
        }

        public Dictionary<int, int> StaticIconsMapping { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> AnimatedIconsMapping { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> SoundsMapping { get; } = new Dictionary<int, int>();

        public int IconCount(int reelIndex)
        {
            return _iconCount;
        }

        /// <summary>
        /// An index without an animated icon gets its static one; an unknown index gives null.
        /// </summary>
        public virtual SceneObject Icon(int reelIndex, int iconIndex, bool animated)
        {
            SceneObject icon;
            if (animated && AnimIcons.TryGetValue(Mapped(AnimatedIconsMapping, iconIndex), out icon))
            {
                return icon;
            }
            return StaticIcons.TryGetValue(Mapped(StaticIconsMapping, iconIndex), out icon) ? icon : null;
        }

        public SoundPlayerSceneObject GetIconSound(int iconIndex)
        {
            SoundPlayerSceneObject sound;
            return Sounds.TryGetValue(Mapped(SoundsMapping, iconIndex), out sound) ? sound : null;
        }

        protected virtual void ProcessStatic(int index, SceneObject icons, IIconNameConvention nameConvention, string[] animationNames)
        {
            var icon = icons.FindById<SceneObject>(nameConvention.GetName(index, false));
            if (icon != null)
            {
                StaticIcons.Add(index, WrapIcon(icon, animationNames));
            }
        }

        protected virtual void ProcessAnimated(int index, SceneObject icons, IIconNameConvention nameConvention, string[] animationNames)
        {
            var icon = icons.FindById<SceneObject>(nameConvention.GetName(index, true));
            if (icon != null)
            {
                AnimIcons.Add(index, WrapIcon(icon, animationNames));
            }
        }

        protected virtual void ProcessSound(int index, SceneObject sounds, IIconNameConvention nameConvention)
        {
            var sound = sounds?.FindById<SoundPlayerSceneObject>(nameConvention.GetSoundName(index));
            if (sound != null)
            {
                Sounds.Add(index, sound);
            }
        }

        /// <summary>
        /// Takes the icon out of its scene, since the reel renderer places it, and gives it an empty
        /// action for every named animation it lacks, so playing that animation shows nothing.
        /// </summary>
        protected SceneObject WrapIcon(SceneObject icon, params string[] animationNames)
        {
            icon.Parent?.RemoveChild(icon, ComponentRemoveMode.Remove);
            foreach (var name in animationNames)
            {
                if (!icon.Actions.ContainsKey(name))
                {
                    icon.Actions.Add(name, new EmptyIntervalAction());
                }
            }
            return icon;
        }

        private static int Mapped(Dictionary<int, int> mapping, int index)
        {
            int mapped;
            return mapping.TryGetValue(index, out mapped) ? mapped : index;
        }

        private static int CountIcons(SceneObject icons, IIconNameConvention nameConvention)
        {
            var count = 0;
            while (icons.FindById<SceneObject>(nameConvention.GetName(count, false)) != null)
            {
                count++;
            }
            return count;
        }
    }
}
