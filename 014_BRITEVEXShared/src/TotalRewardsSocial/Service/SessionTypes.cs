/*
 * Session type codes 1, 2 and 4; the value 3 is not used.
 */
namespace BRITEVEX.Shared.TotalRewardsSocial.Service
{
    public static class SessionTypes
    {
        public const int Welcome = 1;
        public const int Introduction = 2;
        public const int Regular = 4;
    }
}
