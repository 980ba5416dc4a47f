using System;
using System.Collections.Generic;
using System.Linq;


namespace SOLMETOR.Areas.Machine
{
	public static class MachineExt
	{
		private static readonly Random Rnd = new Random();

		/// <summary>
		/// Converts tabular reels (horizontal reels)
		/// into simple reels (vertical reels)
		/// </summary>
		/// <param name="lineReel">Tabular reels</param>
		/// <returns>Simple reels</returns>
		public static List<List<int>> ToReelLine(this List<List<int>> lineReel)
		{
			// Transposes rows into columns; the first row's length sets the column count, so an
			// empty outer list throws and shorter rows throw out of range. Rows [[1,2],[3,4]]
			// become [[1,3],[2,4]].
			var reelsCount = lineReel.First().Count;
			var linesCount = lineReel.Count;
			var result = new List<List<int>>();
			for (var i = 0; i < reelsCount; i++)
			{
				result.Add(new List<int>(linesCount));
				for (var j = 0; j < linesCount; j++)
				{
					result[i].Add(lineReel[j][i]);
				}
			}
			return result;
		}

		/// <summary>
		/// Insert gap. Generate items for gap
		/// </summary>
		/// <param name="reel">Reel</param>
		public static List<int> InsertGaps(this IEnumerable<int> reel, int gapIndex, int iconCount, bool canRndBonus, IEnumerable<int> bonusIcons)
		{
			// Delegates with no excluded icons and hasGap left true.
			return reel.InsertGaps(gapIndex, iconCount, canRndBonus, bonusIcons, new int[]{});
		}

		/// <summary>
		/// Insert gap. Generate items for gap
		/// </summary>
		/// <param name="reel">Reel</param>
		public static List<int> InsertGaps(this IEnumerable<int> reel, int gapIndex, int iconCount, bool canRndBonus, IEnumerable<int> bonusIcons, int[] excludeIcons , bool hasGap = true)
		{
			// Convert reel to list
			var reelList = new List<int>(reel);

			// If reel starts with gap or has no gap, then insert generated items to begin and end
			if (reelList[0] == gapIndex || !hasGap)
			{
				// Both ends get random icons chosen from outside the gap and bonus icons, so a
				// reel starting with a gap never gets a second gap next to it. Any excluded icon
				// also turns off bonus icons. An empty reel throws on the first-element check.
				var bounsIconsList = bonusIcons.ToList();
				reelList.Insert(0, GenerateItem(canRndBonus, iconCount, bounsIconsList, excludeIcons, gapIndex));
				reelList.Add(GenerateItem(canRndBonus, iconCount, bounsIconsList, excludeIcons, gapIndex));
			}
			else
			{
				// A reel that starts with a real icon is padded with the gap on both sides, making
				// it two items longer.
				reelList.Insert(0, gapIndex);
				reelList.Add(gapIndex);
			}

			return reelList;
		}

		/// <summary>
		/// Get reel by line with icons near gap exclude
		/// </summary>
		/// <param name="line">Reel line</param>
		/// <param name="index">Index of replacement item</param>
		/// <param name="values">Excluded icons</param>
		/// <returns>Reel line</returns>
		public static List<int> ReplaceWithRandom(this IEnumerable<int> line, int index, int[] values)
		{
			var lineList = new List<int>(line);
			// The upper bound of Random.Next is exclusive, so the last entry of values is never
			// picked; a one-element array always yields its only entry.
			var rnd = Rnd.Next(0, values.Length - 1);
			lineList[index] = values[rnd];
			return lineList;
		}

		/// <summary>
		/// Replaces the item at index with a random icon below iconCount other than the one it holds.
		/// </summary>
		public static List<int> ReplaceWithRandom(this IEnumerable<int> line, int index, int iconCount)
		{
			var lineList = new List<int>(line);
			lineList[index] = GenerateItem(false, iconCount, new List<int>(), new[] { lineList[index] });
			return lineList;
		}

		/// <summary>
		/// Generate reel item
		/// </summary>
		/// <param name="canRndBonus">Can round "bonus icon"</param>
		/// <param name="iconCount">Iocn count</param>
		/// <param name="bonusIcons">Bonus icons</param>
		/// <param name="excludeIcons">Excluded icons</param>
		/// <param name="gapIndex">Gap index</param>
		/// <returns>Icon index</returns>
		public static int GenerateItem(bool canRndBonus, int iconCount, List<int> bonusIcons, int[] excludeIcons, int gapIndex = -1)
		{
			// Generate icon index
			var iconIndex = Rnd.Next(0, iconCount - 1);

			// Convert to list
			var bonusIconsCombined = new List<int>(bonusIcons);

			// Combine bonus icons with gap
			if (gapIndex >= 0)
			{
				// Only a gap index of zero or more is added to the icons to avoid.
				bonusIconsCombined.Add(gapIndex);
			}
			
			// Combine bonus icons with exculde icons
			if (excludeIcons.Length > 0)
			{
				// Any exclusion forces the avoid-list check even when bonus icons are allowed.
				canRndBonus = false;
				bonusIconsCombined.AddRange(excludeIcons.ToList());
			}

			// If bonus icon not allowed - regenerate icon index
			if (!canRndBonus)
			{
				// Redraws until the icon is outside the avoid list. If every value from 0 to
				// iconCount-2 is in that list, this loop never ends.
				while (bonusIconsCombined.ToList().Contains(iconIndex))
				{
					iconIndex = Rnd.Next(0, iconCount - 1);
				}
			}

			// Return icon index
			return iconIndex;
		}
	}


}
