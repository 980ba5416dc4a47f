/*
 * Decides, returning true or false, whether one ZIP archive entry passes a check.
 */
namespace Evtero.Zip
{
    public interface IZipEntryTest
    {
        bool CheckEntry(ZipArchiveEntry entry);
    }
}
