namespace VDS.Common
{
    public enum ImageIndex
    {
        SocialNetwork
    }
}
