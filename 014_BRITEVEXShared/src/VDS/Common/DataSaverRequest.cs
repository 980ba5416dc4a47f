using BRITEVEX.Shared.API.Model;

namespace VDS.Common
{
    /// <summary>
    /// Reads or writes one value the server keeps for the user under saverType.
    /// </summary>
    public class DataSaverRequest : AuthenticatedRequestBase
    {
        public string saverType;
        public int data;
    }
}
