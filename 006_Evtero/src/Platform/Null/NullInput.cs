using Evtero.Input;

namespace Evtero.Platform.Null
{
	/// <summary>
	/// Touch panel fed only through its Do methods.
	/// </summary>
	public class NullTouchPanel : AbstractTouchPanel
	{
		protected override void Dispose (bool disposing)
		{
		}
	}

	/// <summary>
	/// Keyboard fed only through DoKeyDown and DoKeyUp.
	/// </summary>
	public class NullKeyboard : AbstractKeyboard
	{
		protected override void Dispose (bool disposing)
		{
		}
	}

	/// <summary>
	/// Soft input with no keyboard on screen: Show and Hide report at once.
	/// </summary>
	public class NullSoftInput : AbstractSoftInput
	{
		protected override void ShowImpl (SoftInputData inputData)
		{
			DoShowEvent ();
		}

		protected override void HideImpl ()
		{
			DoHideEvent ();
		}

		protected override void SetTextImpl (string text)
		{
		}

		protected override void Dispose (bool disposing)
		{
		}
	}
}
