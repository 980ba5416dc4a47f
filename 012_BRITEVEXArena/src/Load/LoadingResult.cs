/*
 * Outcome of a load; UnexpectedError aliases UnknownError, so both have the value 4.
 */
namespace BRITEVEX.Arena.Load
{
    public enum LoadingResult
    {
        Success,

        ConnectionError,

        RemoteResourceError,
        ClassicRoomInfoError,

        UnknownError,

        Disposed,
        UnexpectedError = UnknownError
    }
}
