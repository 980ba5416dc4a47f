using System;

namespace SOLMETOR.Areas.LobbyScreen.Room
{
	[Flags]
	public enum LabelState
	{
		Empty = 0,
		Comingsoon = 1 << 0,
		CasinoOpenToAll = 1 << 1,
		GameOpenToAll = 1 << 2,
		New = 1 << 3,
		NewGame = 1 << 4,
		UnlockFromLevel = 1 << 5,
		Maintenance = 1 << 6,
		OpenCasinoForTime = 1 << 7,
		OpenGameForTime = 1 << 8,
		Disabled = 1 << 9
	}
}
