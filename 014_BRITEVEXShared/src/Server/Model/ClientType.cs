namespace BRITEVEX.Shared.Server.Model
{
    /// <summary>
    /// Server platform ids are fixed and sparse, for example 4 and 5 are unused.
    /// </summary>
    public enum ServerPlatformType
    {
        IPhone3 = 1,
        IPhone = 2,
        IPad = 3,
        AndroidGoogle = 6,
        AndroidAmazon = 7,
        WindowsPhone = 14,
        Windows10 = 15,
        Google = AndroidGoogle
    }

    /// <summary>
    /// Appland shares 2 with Google, so the two cannot be told apart by value.
    /// </summary>
    public enum PoPlatformType
    {   Unknown=0,
        Apple = 1,
        Google = 2,
        Amazon = 6,
        Appland = 2
    }
    
    /// <summary>
    /// Each platform has a normal id and a standalone id one apart. For Windows10 the order is
    /// reversed: 159 is normal and 158 is standalone. The server's id of IOSAppStoreSA is not known
    /// here; 160 only keeps it apart.
    /// </summary>
    public enum ClientType
    {
        iPhone = 128,
        iPhoneStandalone = 129,
        iPad = 130,
        iPadStandalone = 131,
        AndroidGoogle = 132,
        AndroidGoogleStandalone = 133,
        AndroidAmazon = 150,
        AndroidAmazonStandalone = 151,
        Windows10 = 159,
        Windows10Standalone = 158,
        IOSAppStoreSA = 160,
        IOSSA = iPhoneStandalone,
        AndroidGooglePlayFbVDS = AndroidGoogle,
        AndroidGooglePlayVDS = AndroidGoogleStandalone,
        AndroidSA = AndroidGoogleStandalone,
        AndroidAmazonSA = AndroidAmazonStandalone,
    }
}
