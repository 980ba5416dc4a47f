/*
 * Contract for a table-like data model addressed by row and column through Index values. It raises
 * events for inserted or removed rows and columns and for data changes. Role-based lookups sit
 * alongside plain Data and SetData.
 */
using System;

namespace Evtero.MVC
{
	public interface IDataModel
	{
		event Action<int,int> ColumnsInserted;
		event Action<int,int> ColumnsRemoved;
		event Action<Index,Index,int> DataChanged;
		event Action<int,int> RowsInserted;
		event Action<int,int> RowsRemoved;

		int RowsCount { get; }
		int ColumnsCount { get; }
		
		object Data (Index index);
		bool InsertColumn(int column);
		bool InsertColumns(int startColumn, int count);
		bool InsertRow(int row);
		bool InsertRows(int startRow, int count);
		void Invalidate (int role = 0);
		bool RemoveColumn(int column);
		bool RemoveColumns(int startColumn, int count);
		bool RemoveRow(int row);
		bool RemoveRows(int startRow, int count);
		bool SetData(Index index, object data);
		Index Index(int row, int column);
		bool HasIndex(int row, int column);
		object DataByRole (Index index, int role);
		int OrderRole (Index index);
		Type TypeRole (Index index);
	};

	/// <summary>
	/// Each role is a distinct single bit (1, 2, 4), so roles can be combined with OR; for example,
	/// DataType | Order is 3.
	/// </summary>
	public static class DataRole
	{
		public const int DataType = 1 << 0;
		public const int Order    = 1 << 1;
		public const int UserRole = 1 << 2;
	};
}
