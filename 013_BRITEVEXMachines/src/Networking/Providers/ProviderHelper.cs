/*
 * Static helpers for response providers: transposing a row-major reel grid into columns and
 * mapping server win-type values to WinType.
 */
using System;
using System.Collections.Generic;
using BRITEVEX.Machines.Networking.Model;

namespace BRITEVEX.Machines.Networking.Providers
{
	internal static class ProviderHelper
	{
		public static List<List<int>> FlipReels(int[][] reels)
		{
			var res = new List<List<int>>();

			// The column count comes from the first row, so reels must be non-empty and no row may
			// be shorter; {{1,2,3},{4,5,6}} gives [[1,4],[2,5],[3,6]].
			for(int col=0; col<reels[0].Length; col++)
			{
				res.Add(new List<int>());

				for (int row = 0; row < reels.Length; row++)
				{
					res[col].Add(reels[row][col]);
				}
			}

			return res;
		}

		/// <summary>
		/// Any unlisted string, including null, falls through to Normal.
		/// </summary>
		public static WinType GetWinType(string winType)
		{
			switch (winType)
			{
				case "BIGWIN": return WinType.BigWin;
				case "BIGWIN_AND_DUST": return WinType.BigWinAndDust;
				case "MEGA_WIN": return WinType.MegaWin;
				default: return WinType.Normal;
			}
		}

	    public static WinType GetWinType(int[] winTypes)
	    {
	        if(winTypes == null)
                return WinType.Normal;

	        //Sorted by winType priority
	        if (Array.IndexOf(winTypes, 103) >= 0)
	            return WinType.MegaWin;
	        // With {101,103} the result is MegaWin, because 103 is checked before the others.
	        if (Array.IndexOf(winTypes, 102) >= 0)
	            return WinType.BigWinAndDust;
	        if (Array.IndexOf(winTypes, 101) >= 0)
	            return WinType.BigWin;

            return WinType.Normal;
	    }
	}
}
