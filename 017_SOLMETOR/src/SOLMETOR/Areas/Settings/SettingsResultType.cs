namespace SOLMETOR.Areas.Settings
{
	public enum SettingsResultType
	{
		None,
		PaymentPpagePopup,
		InvitePopup
	}
}
