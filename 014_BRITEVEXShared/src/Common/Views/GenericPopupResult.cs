/*
 * Two popup results; Ok, Yes and Accept all equal FirstButton.
 */
namespace BRITEVEX.Shared.Common.Views
{
	public enum GenericPopupResult
	{
		FirstButton,
		SecondButton,
		Ok = FirstButton,
		Yes = FirstButton,
		Accept = FirstButton
	}
}
