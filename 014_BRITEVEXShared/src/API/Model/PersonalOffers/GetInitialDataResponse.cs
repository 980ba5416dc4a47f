/*
 * Wraps the array of UserOffer records returned as initial data.
 */
using Evtero.Ext;

namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
	public class GetInitialDataResponse
	{
		public UserOffer[] userInitalData;
	}
}
