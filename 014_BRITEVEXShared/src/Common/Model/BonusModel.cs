/*
 * Tracks when the next bonus is ready and which kind it is, rebuilt from server bonus info through
 * the Update overloads. A counter of 4 selects MegaBonus and any other value SpecialBonus. The
 * lotto overload can switch the result to LottoBonus. ReadyTime uses local time, while the lotto
 * times use UTC.
 */
using System;
using BRITEVEX.Shared.API.Bonus;

namespace BRITEVEX.Shared.Common.Model
{
	public class BonusModel
	{
		public BonusType BonusType { get; set; }
		public DateTime ReadyTime { get; set; }
		public DateTime LottoReadyTime { get; set; }
		public DateTime LottoExpireTime { get; set; }
		/// <summary>
		/// Returns 4 while the bonus type is LottoBonus. Otherwise it returns 3 minus the whole
		/// days until LottoReadyTime, so 1 day 5 hours left gives 2, and it returns 0 once that
		/// time has passed.
		/// </summary>
		public int LottoConsecutiveDay 
		{
			get 
			{
				if (BonusType == BonusType.LottoBonus) 
				{
					return 4;
				}

				return LottoReadyTime > DateTime.UtcNow ? 3 - (LottoReadyTime - DateTime.UtcNow).Days : 0;
			}
		}
		public int Counter { get; set; }

		public BonusModel()
		{
			ReadyTime = DateTime.Now;
			Counter = 0;
			BonusType = BonusType.SpecialBonus;
		}


		public BonusModel(int timeTillNextBonus, int counter)
		{
			Update(timeTillNextBonus, counter);
		}

		public void Update(int timeTillNextBonus, int counter)
		{
			ReadyTime = DateTime.Now.AddSeconds(timeTillNextBonus);
			Counter = counter;
			BonusType = Counter == 4 ? BonusType.MegaBonus : BonusType.SpecialBonus;
		}

		public void Update(BonusInfoBase bonusInfo)
		{
			Counter = bonusInfo.specialBonusCounter;

			if (Counter == 4)
			{
				ReadyTime = DateTime.Now.AddSeconds(bonusInfo.timeToNextBonus);
				BonusType = BonusType.MegaBonus;
			}
			else
			{
				ReadyTime = DateTime.Now.AddSeconds(bonusInfo.timeToNextBonus);
				BonusType = BonusType.SpecialBonus;
			}
		}

		/// <summary>
		/// Runs the base update first, then sets the lotto times; with lotto disabled, both times
		/// are set to now.
		/// </summary>
		public void Update(SpecialBonusInfo bonusInfo, bool isLottBonuseEnabled)
		{
			Update(bonusInfo as BonusInfoBase);
			if (isLottBonuseEnabled)
			{
				LottoReadyTime = DateTime.UtcNow.AddSeconds(bonusInfo.timeToLottoBonus);
				LottoExpireTime = DateTime.UtcNow.AddSeconds(bonusInfo.timeToDisableLottoBonus);
			}
			else
			{
				LottoReadyTime = DateTime.UtcNow;
				LottoExpireTime = DateTime.UtcNow;
			}
			
			// An active lotto makes the bonus ready now unless the counter is 4. The second branch
			// does not check Counter, so a lotto due no later than the next bonus replaces it even
			// at 4. timeToNextBonus 600 and timeToLottoBonus 300 give a LottoBonus ready in 300
			// seconds.
			if (Counter != 4 && isLottBonuseEnabled && bonusInfo.lottoActive)
			{
				ReadyTime = DateTime.Now;
				BonusType = BonusType.LottoBonus;
			}
			else if (isLottBonuseEnabled && bonusInfo.timeToLottoBonus > 0 && bonusInfo.timeToNextBonus > 0 && bonusInfo.timeToNextBonus >= bonusInfo.timeToLottoBonus)
			{
				ReadyTime = DateTime.Now.AddSeconds(bonusInfo.timeToLottoBonus);
				BonusType = BonusType.LottoBonus;
			}
		}
	}
}
