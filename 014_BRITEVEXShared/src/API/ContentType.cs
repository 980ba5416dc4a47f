/*
 * Two kinds of media content: Image, numbered 0, and Video, numbered 1.
 */
namespace BRITEVEX.Shared.API
{
    public enum ContentType
    {
        Image,
        Video,
    }
}
