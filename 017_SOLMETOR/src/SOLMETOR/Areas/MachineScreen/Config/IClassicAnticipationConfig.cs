using ReelsEngine.BaseGame.Config;

namespace SOLMETOR.Areas.MachineScreen.Config
{
	public interface IClassicAnticipationConfig : IAnticipationConfig
	{
		int[] StartIconsCount { get; }
		int[] StartAccelerateIconsCount { get; }
		int[] IconTypes { get; }
		int[] ReelsSpeeds { get; }
		int[] ReelsDelays { get; }
	}
}
