/*
 * Holds the user messages of one banner kind, sorted by priority. The kind is the message type of
 * the T instance passed to the constructor. After each SetData it reports whether that filtered
 * list differs from the previous one. LobbyBanner and CasinoBanner are fixed type markers for the
 * two kinds. Dispose clears the list and forgets the previous response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRITEVEX.Shared.API;

namespace BRITEVEX.Shared.Common.Model
{
	public interface IUserMessageType
	{
		UserMessage.MessageType Type { get; set; }
	}

	/// <summary>
	/// The setter ignores its value, so the type stays LobbyBanner.
	/// </summary>
	public class LobbyBanner : IUserMessageType
	{
		public UserMessage.MessageType Type
		{
			get { return UserMessage.MessageType.LobbyBanner; }
			set { }
		}
	}

	public class CasinoBanner : IUserMessageType
	{
		public UserMessage.MessageType Type
		{
			get { return UserMessage.MessageType.CasinoBanner; }
			set { }
		}
	}

	public class BannersRepository<T> : IDisposable where T : IUserMessageType
	{
		public bool IsChanged { get; private set; }
		public List<UserMessage> Banners { get; private set; }

		private UserMessage[] _prevResponse;
		private readonly IUserMessageType _bannerType;

		public BannersRepository(T bannerType)
		{
			_bannerType = bannerType;
			Reset();
		}

		/// <summary>
		/// Banners stays null until the first call. The filtered array becomes the next comparison
		/// base. Against the empty base left by Reset, a first call that yields any banner reports
		/// a change, while one that yields none does not.
		/// </summary>
		public void SetData(UserMessage[] messages)
		{
			Banners = messages.Where(m => _bannerType.Type == m.message_type_id).OrderBy(m => m.message_priority).ToList();
			var banners = Banners.ToArray();
			IsChanged = HaveChanges(banners);
			_prevResponse = banners;
		}

		/// <summary>
		/// Compares position by position, so the same banners in a new order count as a change.
		/// Only act id, act data, URL, priority and rotation time are compared.
		/// </summary>
		bool HaveChanges(UserMessage[] messages)
		{
			if (messages.Length != _prevResponse.Length)
				return true;

			var length = messages.Length;
			for (int i = 0; i < length; i++)
			{
				var m = messages[i];
				var p = _prevResponse[i];
				if (m.message_act_id != p.message_act_id 
					|| m.act_data != p.act_data
					|| m.message_url != p.message_url
					|| m.message_priority != p.message_priority
					|| m.rotation_time != p.rotation_time)
					return true;
			}

			return false;
		}

		void Reset()
		{
			Banners?.Clear();
			_prevResponse = new UserMessage[0];
		}

		public void Dispose()
		{
			Reset();
		}
	}
}
