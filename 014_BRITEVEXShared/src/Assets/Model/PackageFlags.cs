/*
 * Bit flags for asset packages: Binary is bit 0x01, and None means no flag is set.
 */
using System;

namespace BRITEVEX.Shared.Assets.Model
{
    [Flags]
    public enum PackageFlags
    {
        None        = 0x00,
        Binary      = 0x01
    }
}
