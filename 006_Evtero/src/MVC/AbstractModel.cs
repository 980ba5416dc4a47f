/*
 * Base grid data model that checks structural edits and raises change events. The public Insert
 * and Remove methods check the start position against the current RowsCount or ColumnsCount. They
 * then hand the actual change to the protected Do* hooks. The matching event fires only when the
 * hook returns true. The default hooks return false, so a subclass that does not override them
 * never changes shape and never raises these events.
 */
using System;

namespace Evtero.MVC
{
    public abstract class AbstractModel : IDataModel
    {
        public abstract Int32 RowsCount 
        {
            get;
        }


        public abstract Int32 ColumnsCount 
        { 
            get;
        }


        public abstract Object Data(Index index);
        
        
        public abstract Index Index(Int32 row, Int32 column);

                
        public event Action<Index, Index, Int32> DataChanged;

        
        public event Action<Int32, Int32> ColumnsInserted;


        public event Action<Int32, Int32> ColumnsRemoved;


        public event Action<Int32, Int32> RowsInserted;


        public event Action<Int32, Int32> RowsRemoved;


        /// <summary>
        /// True only for a cell inside 0..RowsCount-1 and 0..ColumnsCount-1; with 3 rows, row 3
        /// fails.
        /// </summary>
        public Boolean HasIndex(Int32 row, Int32 column)
        {
            return row >= 0 && column >= 0 && row < RowsCount && column < ColumnsCount;
        }


        /// <summary>
        /// Raises DataChanged from (0,0) to a corner built from RowsCount and ColumnsCount, e.g.
        /// (3,2) for 3 rows and 2 columns; role is passed through to listeners.
        /// </summary>
        public void Invalidate(Int32 role = 0)
        { 
            Index topLeft = new Index(this, 0, 0);
            Index bottomRight = new Index(this, RowsCount, ColumnsCount);

            OnDataChanged(topLeft, bottomRight, role);
        }


        /// <summary>
        /// The single-item helpers forward to the range methods with count 1, so they share their
        /// bounds checks and events.
        /// </summary>
        public Boolean InsertRow(Int32 row)
        {
            return InsertRows(row, 1);
        }

        
        public Boolean RemoveRow(Int32 row)
        {
            return RemoveRows(row, 1);
        }


        public Boolean InsertColumn(Int32 column)
        {
            return InsertColumns(column, 1);
        }


        public Boolean RemoveColumn(Int32 column)
        {
            return RemoveColumns(column, 1);
        }


        /// <summary>
        /// startRow may equal RowsCount to append after the last row; count goes to DoInsertRows
        /// unchecked, and RowsInserted fires only if the hook reports success.
        /// </summary>
        public Boolean InsertRows(Int32 startRow, Int32 count)
        { 
            Boolean inserted = false;

            if (startRow >= 0 && startRow <= RowsCount)
            { 
                inserted = DoInsertRows(startRow, count);

                if (inserted)
                { 
                    OnRowsInserted(startRow, count); 
                } 
            }

            return inserted;
        }


        /// <summary>
        /// startRow must address an existing row, and count is clamped to the rows left: with 5
        /// rows, start 3 and count 10, count becomes 2, which is what DoRemoveRows and RowsRemoved
        /// receive.
        /// </summary>
        public Boolean RemoveRows(Int32 startRow, Int32 count)
        { 
            Boolean removed = false; 
            
            Int32 latestRow = RowsCount;
            
            if (startRow >= 0 && startRow < latestRow) 
            { 
                if (startRow + count > latestRow) 
                { 
                    count = latestRow - startRow; 
                }

                removed = DoRemoveRows(startRow, count);
                if (removed) 
                { 
                    OnRowsRemoved(startRow, count); 
                } 
            }
            
            return removed;
        }


        /// <summary>
        /// Mirrors InsertRows for columns: startColumn may equal ColumnsCount to append.
        /// </summary>
        public Boolean InsertColumns(Int32 startColumn, Int32 count)
        { 
            Boolean inserted = false;
            
            if (startColumn >= 0 && startColumn <= ColumnsCount)
            { 
                inserted = DoInsertColumns(startColumn, count);
                if (inserted) 
                { 
                    OnColumnsInserted(startColumn, count); 
                }
            }

            return inserted;
        } 


        /// <summary>
        /// Mirrors RemoveRows: with 4 columns, start 1 and count 9, count is clamped to 3 before
        /// DoRemoveColumns and ColumnsRemoved.
        /// </summary>
        public Boolean RemoveColumns(Int32 startColumn, Int32 count)
        { 
            Boolean removed = false; 

            Int32 latestColumn = ColumnsCount;

            if (startColumn >= 0 && startColumn < latestColumn)
            {
                if (startColumn + count > latestColumn)
                {
                    count = latestColumn - startColumn;
                }

                removed = DoRemoveColumns(startColumn, count);

                if (removed)
                {
                    OnColumnsRemoved(startColumn, count);
                } 
            }

            return removed;
        } 


        /// <summary>
        /// Hook for the storage change; return true only if rows were inserted, since that decides
        /// whether the event fires.
        /// </summary>
        protected virtual Boolean DoInsertRows(Int32 startRow, Int32 count)
        { 
            return false;
        }


        protected virtual Boolean DoRemoveRows(Int32 startRow, Int32 count)
        { 
            return false;
        } 


        protected virtual Boolean DoInsertColumns(Int32 startColumn, Int32 count)
        { 
            return false;
        } 


        protected virtual Boolean DoRemoveColumns(Int32 startColumn, Int32 count)
        { 
            return false;
        }


        public virtual Type TypeRole(Index index)
        { 
            return null;
        }


        public virtual Int32 OrderRole(Index index)
        { 
            return 0;
        } 


        /// <summary>
        /// Role 1 gives TypeRole, role 2 gives OrderRole boxed as an Int32, and every other role,
        /// including 0, gives null.
        /// </summary>
        public virtual Object DataByRole(Index index, Int32 role)
        { 
            switch (role)
            { 
                case 1: 
                    return TypeRole(index);

                case 2: 
                    return OrderRole(index); 
                
                default: 
                    return null; 
            }
        }


        public virtual Boolean SetData(Index index, Object data)
        { 
            return false;
        } 


        /// <summary>
        /// Binds the index to this model, which Index.IsValid requires.
        /// </summary>
        protected Index CreateIndex(Int32 row, Int32 column)
        {
            return new Index(this, row, column);
        }


        protected void OnColumnsInserted(Int32 startColumn, Int32 count)
        { 
            if (ColumnsInserted != null)
            { 
                ColumnsInserted(startColumn, count);
            }
        }


        protected void OnColumnsRemoved(Int32 startColumn, Int32 count)
        { 
            if (ColumnsRemoved != null)
            { 
                ColumnsRemoved(startColumn, count);
            }
        } 


        protected void OnRowsInserted(Int32 startRow, Int32 count)
        { 
            if (RowsInserted != null)
            { 
                RowsInserted(startRow, count);
            }
        } 


        protected void OnRowsRemoved(Int32 startRow, Int32 count)
        { 
            if (RowsRemoved != null)
            { 
                RowsRemoved(startRow, count);
            }
        }


        /// <summary>
        /// Each On* method checks for subscribers first, because invoking a null delegate throws a
        /// NullReferenceException.
        /// </summary>
        protected void OnDataChanged(Index leftTop, Index rightBottom, Int32 role = 0)
        {
            if (DataChanged != null)
            {
                DataChanged(leftTop, rightBottom, role);
            }
        }
    }
}
