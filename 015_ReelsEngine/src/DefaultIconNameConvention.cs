namespace ReelsEngine
{
    /// <summary>
    /// Names are a prefix plus the icon index, e.g. "icon_3" and "anim_3"; a sound is named like
    /// its static icon.
    /// </summary>
    public class DefaultIconNameConvention : IIconNameConvention
    {
        private readonly string _iconPrefix;
        private readonly string _animatedPrefix;

        public DefaultIconNameConvention(string iconPrefix, string animatedPrefix)
        {
            _iconPrefix = iconPrefix;
            _animatedPrefix = animatedPrefix;
        }

        public string GetName(int iconIndex, bool isAnimated)
        {
            return (isAnimated ? _animatedPrefix : _iconPrefix) + iconIndex;
        }

        public string GetSoundName(int iconIndex)
        {
            return _iconPrefix + iconIndex;
        }
    }
}
