/*
 * Table model: Index returns a model-bound index for in-range cells, else a model-less (-1,-1).
 */
namespace Evtero.MVC
{
    public abstract class AbstractTableModel : AbstractModel
    {
        public override Index Index(int row, int column)
        {
            if (!HasIndex(row, column))
            {
                return new Index(-1, -1);
            }

            return CreateIndex(row, column);
        }
    } 
}
