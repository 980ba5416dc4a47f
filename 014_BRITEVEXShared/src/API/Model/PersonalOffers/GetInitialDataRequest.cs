/*
 * Authenticated request for initial offer data; lang is a const, so it is static and always "en".
 */
using BRITEVEX.Shared.Server.Model;
using Communicator.Core.Serialization;
using BRITEVEX.Shared.API.Model.Auth;

namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
	public class GetInitialDataRequest : AuthenticatedRequestBase
    {        
        public const string lang = "en";

        public int platform_type_id = 0;
        public int device_id = 0;
        public ClientType client_type_id;
	}
}
