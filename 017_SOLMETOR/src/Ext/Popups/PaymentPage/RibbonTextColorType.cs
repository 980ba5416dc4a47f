namespace Ext.Popups.PaymentPage
{
	/// <summary>
	/// Colour of the discount percent shown on a purchase slot's ribbon.
	/// </summary>
	public enum RibbonTextColorType
	{
		Pink,
		White
	}
}
