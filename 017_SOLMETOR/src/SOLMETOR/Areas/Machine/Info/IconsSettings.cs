namespace SOLMETOR.Areas.Machine.Info
{
	/// <summary>
	/// Icon scale animation is on unless turned off explicitly. Nothing here depends on
	/// hasPackages, which some machines pass.
	/// </summary>
	public class IconsSettings
	{
		public readonly bool IconScaleAnimation;

		public IconsSettings(bool iconScaleAnimation = true, bool hasPackages = true)
		{
			IconScaleAnimation = iconScaleAnimation;
		}

	}
}
