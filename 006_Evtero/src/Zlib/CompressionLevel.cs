namespace Evtero.Zlib
{
    /// <summary>
    /// Several names share a value (BestCopmpression = Level9 = 9, Default = Level5 = 5), so
    /// converting a value back to its name picks one of them arbitrarily.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary>
        /// Level 0 stores the data without compressing it.
        /// </summary>
        NoCompression = 0, //!< No compression
        BestSpeed = 1, //!< Best speed of compression
        BestCopmpression = 9, //!< Best ratio of compression

        Default = 5, //!< Default level

        Level0 = 0, //!< No compression
        Level1 = 1, //!< Level 1 (fast) compression
        Level2 = 2, //!< Level 2 (fast) compression
        Level3 = 3, //!< Level 3 (fast) compression
        Level4 = 4, //!< Level 4 (fast) compression
        Level5 = 5, //!< Level 5 (normal) compression
        Level6 = 6, //!< Level 6 (normal) compression
        Level7 = 7, //!< Level 7 (normal) compression
        Level8 = 8, //!< Level 8 (high) compression
        Level9 = 9, //!< Level 9 (high) compression
    }
}
