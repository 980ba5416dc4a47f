/*
 * TrsService's widget update catches only this exception type and logs it as a warning.
 */
using System;

namespace BRITEVEX.Shared.TotalRewardsSocial.Exceptions
{
	public class OneRewardException : Exception
	{
		public OneRewardException(string message) : base(message)
		{
		}
	}
}
