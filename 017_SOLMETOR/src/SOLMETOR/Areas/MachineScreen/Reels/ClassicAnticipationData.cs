/*
 * Holds the anticipation state for one configured rule and updates it each time a reel is checked.
 * An instance is built from a config entry at an index, or deep-copied from another instance.
 * CheckCondition is then called with a reel number and the visible icon grid, and it dispatches on
 * IconType to either a bonus count or a payline count. FoundCount, IsAnticipation and
 * IsAcceleration carry state between calls, and Reset clears them before a new pass.
 */
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.MachineScreen.Config;

namespace SOLMETOR.Areas.MachineScreen.Reels {
    public class ClassicAnticipationData {
		public int Id {
			get;
			set;
		}

		public int[] Icons {
			get;
			set;
		}

		public int StartIconsCount {
			get;
			set;
		}

		public int StartAccelerateIconsCount {
			get;
			set;
		}

		public int MinIconsForWin {
			get;
			set;
		}

		public int IconType {
			get;
			set;
		}

		public int[] Reels {
			get;
			set;
		}

		public int[][] PossibleLines {
			get;
			set;
		}

		public bool IsAnticipation {
			get;
			set;
		}

		public bool IsAcceleration {
			get;
			set;
		}

		public int FoundCount {
			get;
			set;
		}
        

        /// <summary>
        /// Deep copy, so the clone's arrays can change without touching the source. Icons and Reels
        /// must be non-null in the source, while a null PossibleLines stays null.
        /// </summary>
        public ClassicAnticipationData(ClassicAnticipationData cloneObject) {
            Id = cloneObject.Id;
			StartIconsCount = cloneObject.StartIconsCount;
			StartAccelerateIconsCount = cloneObject.StartAccelerateIconsCount;
			MinIconsForWin = cloneObject.MinIconsForWin;
			IconType = cloneObject.IconType;
			IsAnticipation = cloneObject.IsAnticipation;
			IsAcceleration = cloneObject.IsAcceleration;
			FoundCount = cloneObject.FoundCount;
			Icons = new int[cloneObject.Icons.Length];
			cloneObject.Icons.CopyTo(Icons, 0);
			Reels = new int[cloneObject.Reels.Length];
			cloneObject.Reels.CopyTo(Reels, 0);

            if (cloneObject.PossibleLines != null) {
                PossibleLines = new int[cloneObject.PossibleLines.Length][];
                for (var i = 0; i < PossibleLines.Length; i++)
                {
                    PossibleLines[i] = new int[cloneObject.PossibleLines[i].Length];
                    cloneObject.PossibleLines[i].CopyTo(PossibleLines[i], 0);
                }
            }
		}

		/// <summary>
		/// Reads the parallel config arrays at position index. Icons gets the main anticipation
		/// icon first and then that index's additional icons, for example main 7 with additional
		/// {8, 9} gives {7, 8, 9}.
		/// </summary>
		public ClassicAnticipationData(IClassicAnticipationConfig anticipationConfig, int index) {
		    // A null AdditionalAnticipationIcons counts as length 0, which leaves Icons holding
		    // only the main icon.
		    var additionalIconsLength = anticipationConfig.AdditionalAnticipationIcons?[index].Length ?? 0;
			Id = index;
			Icons = new int[additionalIconsLength + 1];
			Icons[0] = anticipationConfig.AnticipationIcons[index];
		    for (var i = 0; i < additionalIconsLength; i++) {
		        Icons[i + 1] = anticipationConfig.AdditionalAnticipationIcons[index][i];
		    }
			Reels = new int[anticipationConfig.AnticipationReels[index].Length];
			anticipationConfig.AnticipationReels[index].CopyTo(Reels, 0);
			StartIconsCount = anticipationConfig.StartIconsCount[index];
			StartAccelerateIconsCount = anticipationConfig.StartAccelerateIconsCount[index];
			MinIconsForWin = anticipationConfig.MinIconsForWin[index];
			IconType = anticipationConfig.IconTypes[index];

		    // Every index copies all combinations rather than one chosen by index. With no
		    // combinations, PossibleLines stays null, and line checks then fall back to bonus
		    // counting.
		    if (anticipationConfig.AnticipationCombinations != null) {
		        PossibleLines = new int[anticipationConfig.AnticipationCombinations.Length][];
		        for (var i = 0; i < PossibleLines.Length; i++)
		        {
		            PossibleLines[i] = new int[anticipationConfig.AnticipationCombinations[i].Length];
		            anticipationConfig.AnticipationCombinations[i].CopyTo(PossibleLines[i], 0);
		        }
		    }

			FoundCount = 0;
		}

		public void Reset() {
			FoundCount = 0;
			IsAnticipation = false;
			IsAcceleration = false;
		}

		/// <summary>
		/// Any IconType other than 0, 1 or 2 leaves the count and both flags unchanged.
		/// </summary>
		public virtual void CheckCondition(int reel, List<List<int>> viewReels) {
			switch (IconType) {
			    case 0:
			        CheckBonusCondition(reel, viewReels);
			        break;
			    case 1:
			        CheckLineCondition(reel, viewReels);
			        break;
			    case 2:
			        CheckLineCondition(reel, viewReels, true);
			        break;
			}
		}

		/// <summary>
		/// Walks down from reel to 0 and returns the position in Reels of the first listed reel
		/// number it meets, or -1 if none is listed. For example, Reels {0, 2, 4} with reel 3: reel
		/// 3 is absent, and reel 2 sits at position 1, so the result is 1.
		/// </summary>
		protected int GetNearestReelIndex(int reel) {
			int nearestIndex = -1;
			for (int i = reel; i >= 0; i--) {
				int reelPosition = Reels.ToList().IndexOf(i);
				if (reelPosition >= 0) {
					nearestIndex = reelPosition;
					break;
				}
			}
			return nearestIndex;
		}

		protected void CheckBonusCondition(int reel, List<List<int>> viewReels) {
		    var reelsList = Reels.ToList();
            var currentReelIndex = reelsList.IndexOf(reel);
			int nextReelIndex = reelsList.IndexOf(reel + 1);
            // A hit needs both conditions: the reel is listed in Reels, and any visible icon on it
            // is in Icons. FoundCount accumulates across calls, which is why Reset must run before
            // a new pass.
            if (viewReels[reel].Any(icon => Icons.Contains(icon)) && currentReelIndex >= 0)
		    {
		        FoundCount++;
		    }
		    
			// Both flags are recomputed from scratch on every bonus check.
			IsAnticipation = false;
			IsAcceleration = false;

		    if (FoundCount >= StartIconsCount && currentReelIndex >= 0) {
		        IsAnticipation = true;
		    }

		    // Acceleration also requires the next reel (reel + 1) to be listed in Reels.
		    if (FoundCount >= StartAccelerateIconsCount && nextReelIndex >= 0) {
		        IsAcceleration = true;
		    }
			// Drops both flags when a hit on every remaining listed reel still can't reach
			// MinIconsForWin. For example, Reels {0, 2, 4}, reel 2, FoundCount 1: the nearest
			// position is 1, so 3 − 2 = 1 reel remains, and 1 + 1 = 2 is below a MinIconsForWin of
			// 3.
			if (FoundCount + Reels.Length - (GetNearestReelIndex(reel) + 1) < MinIconsForWin) {
				IsAnticipation = false;
				IsAcceleration = false;
			}
		}

		protected void CheckLineCondition(int reel, List<List<int>> viewReels, bool forced = false) {
		    // Falls back to bonus counting when there are no combinations or when Reels doesn't
		    // have one entry per visible reel.
		    if (PossibleLines == null || Reels.Length != viewReels.Count) {
		        CheckBonusCondition(reel, viewReels);
                return;
		    }

            // Overwrites FoundCount rather than adding to it, because the count is rebuilt from
            // every reel up to this one.
            FoundCount = GetIconCountInLine(reel, viewReels, forced);

			// Flags aren't cleared first on this path, so a flag set by an earlier call stays set
			// unless the check below clears it.
			if (FoundCount >= StartIconsCount) {
				IsAnticipation = true;
			}
			if (FoundCount >= StartAccelerateIconsCount) {
				IsAcceleration = true;
			}
		    
            // Remaining reels are counted from the reel number itself, for example 5 reels at reel
            // 2 leave 5 − 3 = 2.
            if (FoundCount + Reels.Length - (reel + 1) < MinIconsForWin)
            {
                IsAnticipation = false;
				IsAcceleration = false;
			}
		}

        /// <summary>
        /// Returns the best count over the combinations that pass through a matching icon on
        /// reelNum, counting that icon plus matches on reels 0 to reelNum − 1. Without forceCheck a
        /// miss is just skipped, while with it a miss zeroes that line. For example, with line rows
        /// {1, 0, 2}, reelNum 2, and matches on reels 0 and 2 but not 1, the plain count is 2 and
        /// the forced count is 0.
        /// </summary>
        protected int GetIconCountInLine(int reelNum, List<List<int>> viewReels, bool forceCheck = false) {
            var maxIconCount = 0;
			var currentReel = viewReels[reelNum];
		    for (var row = 0; row < currentReel.Count; row++) {
		        var currentIcon = currentReel[row];
		        if (!Icons.Contains(currentIcon)) continue;
		        
		        // Only combinations whose row on this reel equals the matching row are counted.
		        var currentLines = PossibleLines.Where(line => line[reelNum] == row);
		        foreach (var currentLine in currentLines)
		        {
		            var iconCount = 1;
		            for (var countReelNum = 0; countReelNum < reelNum; countReelNum++)
		            {
		                var revelIcon = viewReels[countReelNum][currentLine[countReelNum]];
		                if (Icons.Contains(revelIcon))
		                {
		                    iconCount += 1;
		                }
		                else
		                {
		                    if (forceCheck)
		                    {
		                        iconCount = 0;
		                        break;                                    
		                    }							
		                }
		            }
		            if (iconCount > maxIconCount)
		            {
		                maxIconCount = iconCount;
		            }
		        }
		    }

		    return maxIconCount;
		}
	}
}
