/*
 * Write-only receiver for device ids: every member has only a setter, so no value can be read back
 * through this interface.
 */
namespace BRITEVEX.Shared.API.Model.Auth
{
    public interface IDeviceIdentification
    {
        string Udid { set; }
        string Guid { set; }
        string IdForVendor { set; }
        string IdForAdvertiser { set; }
        string AndroidId { set; }
        string MacAddress { set; }
        string OUid { set; }
    }
}
