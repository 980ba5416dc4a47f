/*
 * Single-column model: Index uses column 0 whatever column is passed, and returns a model-less
 * (-1,-1) for rows out of range.
 */
using System;

namespace Evtero.MVC
{
    public abstract class AbstractListModel : AbstractModel
    {
        public override Index Index(Int32 row, Int32 column = 0)
        {
            if (!HasIndex(row, 0))
            {
                return new Index(-1, -1);
            }

            return CreateIndex(row, 0);
        }

        public override Int32 ColumnsCount
        {
            get { return 1; }
        }
    }
}
