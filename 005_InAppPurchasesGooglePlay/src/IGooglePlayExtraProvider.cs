/*
 * Turns caller-supplied purchase extras into the developer payload string.
 */
namespace InAppPurchases.GooglePlay
{
    public interface IGooglePlayExtraProvider<in TExtra> where TExtra : class, new()
    {
        string GetDeveloperPayload(TExtra extra);
    }
}
