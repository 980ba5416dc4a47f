namespace SOLMETOR.Areas.Machine.Info
{
	/// <summary>
	/// Icon scale animation is on unless turned off explicitly.
	/// </summary>
	public class IconsSettings
	{
		public readonly bool IconScaleAnimation;

		public IconsSettings(bool iconScaleAnimation = true)
		{
			IconScaleAnimation = iconScaleAnimation;
		}

	}
}
