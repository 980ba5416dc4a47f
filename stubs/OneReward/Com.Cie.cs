// Stand-in for the OneReward loyalty SDK binding (Com.Cie), which no registry serves.
// The loyalty service is not reachable here: every request is answered with an error event, no
// response data ever arrives, and a popup closes as soon as it is opened.
using System.Collections.Generic;
using Android.App;
using Com.Cie.Events;
using Com.Cie.One.Reward.Models;

namespace Com.Cie.Events
{
	public class Event
	{
		public Event (string type, object data = null, int errorCode = 0)
		{
			Type = type;
			Data = data;
			ErrorCode = errorCode;
		}

		public string Type { get; }
		public object Data { get; }
		public int ErrorCode { get; }
	}
}

namespace Com.Cie.One.Reward.Models
{
	public class Status
	{
		public int StatusId { get; set; }
		public bool TrEnabled { get; set; }
		public double StatusPoints { get; set; }
	}

	public class StatusChangeEvent
	{
		public int PreviousStatusId { get; set; }
	}

	public class StatusConfig
	{
		public double MinPoints { get; set; }
	}

	public class Config
	{
		public IList<StatusConfig> Statuses { get; set; }
	}

	public class Promotion
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
		public string Description { get; set; }
		public long StartTime { get; set; }
		public long EndTime { get; set; }
		public int StatusBoostFactor { get; set; }
		public float StatusPointsMultiplier { get; set; }
		public float RewardCreditsMultiplier { get; set; }
	}

	public class OneRewardResponseData
	{
		public Status Status { get; set; }
		public StatusChangeEvent StatusChangeEvent { get; set; }
		public Config Config { get; set; }
		public IList<Promotion> Promotions { get; set; }
	}
}

namespace Com.Cie.One.Reward
{
	public static class ErrorCodes
	{
		public const int ServiceUnavailable = 1;

		public static string GetDescription (int errorCode)
		{
			return errorCode == ServiceUnavailable ? "Service unavailable" : "Unknown error";
		}
	}

	public class OneReward
	{
		public OneRewardResponseData OneRewardResponseData { get; protected set; }

		public int StatusId {
			get { return OneRewardResponseData == null ? 0 : OneRewardResponseData.Status.StatusId; }
		}

		public bool StatusBoostActive { get; protected set; }

		public int StatusBoostFactorSum { get; protected set; }

		public virtual void DispatchEvent (Event e)
		{
		}

		public void Init (string url, string appKey, string userId, string sessionId, string currency, string platformName)
		{
			Fail ();
		}

		public void CheckForStatusChange ()
		{
			Fail ();
		}

		public void RetrieveOneRewardData ()
		{
			Fail ();
		}

		public void OpenPopup (Activity activity, string parameter)
		{
			DispatchEvent (new Event ("OneRewardPopupEvent.dataReceived", "OneRewardPopupEvent.close"));
		}

		public void ClosePopup ()
		{
		}

		void Fail ()
		{
			DispatchEvent (new Event ("OneRewardEvent.error", null, ErrorCodes.ServiceUnavailable));
		}
	}
}
