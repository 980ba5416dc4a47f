/*
 * Gathers a slot machine's fixed layout and icon rules and answers which icon stands for a group
 * of icons. Every omitted argument gets a default, so the icon lists, exclusions, settings and
 * perspective fields are never null.
 */
using System;
using System.Collections.Generic;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using Evtero;


namespace SOLMETOR.Areas.Machine.Info
{
	using System.Linq;
	using MachineScreen.Slots.Core;

    class SlotParams
	{
		public readonly int Lines;
		public readonly int Reels;
		public readonly int IconCount;
		public readonly int GapIndex;
		public readonly List<int> WildIcons;
		public readonly List<int> BonusIcons;
		public readonly List<int> ScatterIcons;
		public readonly List<ClassicLongIcon> LongIcons;
		public readonly List<int> SmallIcons;
		public readonly List<int> PaysIcons;
		public readonly int LongIconsInterval;
		public readonly IconsSettings IconsSettings;
		public readonly bool Wide;
		readonly Dictionary<int, IEnumerable<int>> _iconAssociation;
		public readonly SlotInfoMessage SlotInfoMessage;
		readonly IEnumerable<int> _bonusReelIndices;
		public readonly Dictionary<int, int[]> ExcludedIcons;
		public readonly SlotPerspectiveScale SlotPespective;



		public SlotParams(
			int reels,
			int lines,
			int iconCount = 30,
			int gapIndex = -1,
			bool wide = false,
			IEnumerable<int> wildIcons = null,
			IEnumerable<int> scatterIcons = null,
			IEnumerable<int> bonusIcons = null,
			Dictionary<int, IEnumerable<int>> iconAssociation = null,
			IEnumerable<int> bonusReelIndices = null,
			SlotInfoMessage scatterPaysMessage = null,
			Dictionary<int, int[]> chaos = null,
            IEnumerable<ClassicLongIcon> @lock = null,
            IEnumerable<int> filler2 = null,
            IEnumerable<int> filler = null,
            int longIconsInterval = 0,
			IconsSettings iconsSettings = null,
			SlotPerspectiveScale perspectiveScale = null)
		{
			Reels = reels;
			Lines = lines;
			IconCount = iconCount;
			GapIndex = gapIndex;
			Wide = wide;
			_iconAssociation = iconAssociation;
			SlotInfoMessage = scatterPaysMessage;
			_bonusReelIndices = bonusReelIndices ?? new int[] {};
			WildIcons = (wildIcons != null) ? wildIcons.ToList() : new List<int>();
			// Bonus and scatter lists default to the single icon 0. The wild, long, small and pays
			// lists default to empty.
			BonusIcons = (bonusIcons != null) ? bonusIcons.ToList() : new List<int>() { 0 };
			ScatterIcons = (scatterIcons != null) ? scatterIcons.ToList() : new List<int>() { 0 };
			// The chaos argument becomes ExcludedIcons. Its default maps reels 0 to 4 each to a
			// one-element array whose element is the int default, 0.
			ExcludedIcons = chaos ?? new Dictionary<int, int[]>()
			{
				{0, new int[1]},
				{1, new int[1]},
				{2, new int[1]},
				{3, new int[1]},
				{4, new int[1]}
			};

            // The @lock, filler2 and filler arguments feed LongIcons, SmallIcons and PaysIcons.
            LongIcons = (@lock != null) ? @lock.ToList() : new List<ClassicLongIcon>();
            SmallIcons = (filler2 != null) ? filler2.ToList() : new List<int>();
            PaysIcons = (filler != null) ? filler.ToList() : new List<int>();
            LongIconsInterval = longIconsInterval;
            IconsSettings = iconsSettings ?? new IconsSettings();

            // Unless given, the perspective scale is 0.15 horizontally and 0.5 vertically.
            SlotPespective = perspectiveScale ?? new SlotPerspectiveScale(0.15f, 0.5f);
		}

		/// <summary>
		/// Returns the first association key, in dictionary enumeration order, whose icon set
		/// contains every given icon. With no input icons, no association map or no match, it
		/// returns emptyIconId. Example: with {7: [1,2,3]}, input [1,3] gives 7 and input [1,4]
		/// gives emptyIconId.
		/// </summary>
		public int GetAssociatedIconIndex(IEnumerable<int> iconIndex, int emptyIconId)
		{
			var iconIndexes = iconIndex.ToList();
			if (iconIndexes.Count == 0)
				return emptyIconId;

			if (_iconAssociation == null)
				return emptyIconId;

			foreach (var pair in _iconAssociation)
			{
				if (iconIndexes.All(icon => pair.Value.Contains(icon)))
					return pair.Key;
			}

			return emptyIconId;
		}
		/// <summary>
		/// Always returns false, whatever reel is passed.
		/// </summary>
		public bool CanRoundBonus(int reel)
		{
			return false;
		}
	}
}
