/*
 * Soft keyboard layouts with explicit values 0 to 3; Default is 0.
 */
namespace Evtero.Input
{
    public enum SoftInputType
    {
        Default      = 0,
        Number       = 1,
        EmailAddress = 2,
        Password     = 3
    }
}
