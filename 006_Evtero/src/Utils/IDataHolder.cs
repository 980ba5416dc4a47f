/*
 * Gives untyped access to held data and reports the data's Type separately.
 */
using System;

namespace Evtero.Utils
{
    public interface IDataHolder
    {
        Type DataType { get; }
        object DataObject { get; }
    }
}
