/*
 * Groups a game-offer response, its user offer and an end time with Shown and IsForced flags.
 */
namespace BRITEVEX.Shared.PersonalOffers.Model
{
    using System;

    using BRITEVEX.Shared.API.Model.PersonalOffers;

    public class PersonalOffer
    {
        #region Fields

        public GameOfferResponse GameOffer;

        public UserOffer Offer;

        public DateTime EndTime;

        public bool Shown;

        public bool IsForced;

        #endregion
    }
}
