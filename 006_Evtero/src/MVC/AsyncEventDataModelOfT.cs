/*
 * Wraps another data model so that queries and edits go straight through to it, while its change
 * events are raised again later through a posted callback. The constructor subscribes to the
 * wrapped model's five change events. Each handler copies its arguments and posts a closure to
 * _context. When the closure runs, it raises the wrapper's own event to whatever subscribers are
 * attached at that moment. AssignSyncContext decides where those closures are posted, and
 * disposing the wrapper disposes the wrapped model.
 */
using System;
using Evtero.Threading;

namespace Evtero.MVC {
  public sealed class AsyncEventDataModel<T> : Disposable, IDataModel where T : class, IDataModel {
    private readonly AssignSyncContext _context = new AssignSyncContext();
    public readonly T DataModel;

    public AsyncEventDataModel(T model) {
      DataModel = model;
      DataModel.ColumnsInserted += _model_ColumnsInserted;
      DataModel.ColumnsRemoved += _model_ColumnsRemoved;
      DataModel.RowsInserted += _model_RowsInserted;
      DataModel.RowsRemoved += _model_RowsRemoved;
      DataModel.DataChanged += _model_DataChanged;
    }

    /// <summary>
    /// Indexes from the wrapped model are rebuilt with this wrapper as their model before posting,
    /// so subscribers get indexes tied to the wrapper rather than to the inner model. Row, column
    /// and the third argument are passed through unchanged.
    /// </summary>
    private void _model_DataChanged(Index arg1, Index arg2, int arg3) {
      var i1 = new Index(this, arg1.Row, arg1.Column);
      var i2 = new Index(this, arg2.Row, arg2.Column);
      _context.Post(s => { if (DataChanged != null) DataChanged(i1, i2, arg3); }, null);
    }

    private void _model_RowsRemoved(int arg1, int arg2) {
      _context.Post(s => { if (RowsRemoved != null) RowsRemoved(arg1, arg2); }, null);
    }

    private void _model_RowsInserted(int arg1, int arg2) {
      _context.Post(s => { if (RowsInserted != null) RowsInserted(arg1, arg2); }, null);
    }

    private void _model_ColumnsRemoved(int arg1, int arg2) {
      _context.Post(s => { if (ColumnsRemoved != null) ColumnsRemoved(arg1, arg2); }, null);
    }

    private void _model_ColumnsInserted(int arg1, int arg2) {
      _context.Post(s => { if (ColumnsInserted != null) ColumnsInserted(arg1, arg2); }, null);
    }

    /// <summary>
    /// Forwards to _context.AssignContext, which decides where the handlers above post their event
    /// closures. Events raised before this call are still posted through _context as it stood at
    /// that time.
    /// </summary>
    public void AssignSyncContext() { _context.AssignContext(); }
    public int ColumnsCount => DataModel.ColumnsCount;
    public int RowsCount => DataModel.RowsCount;
    public event Action<int, int> ColumnsInserted;
    public event Action<int, int> ColumnsRemoved;
    public event Action<Index, Index, int> DataChanged;
    public object Data(Index index) { return DataModel.Data(index); }
    public object DataByRole(Index index, int role) { return DataModel.DataByRole(index, role); }
    public bool HasIndex(int row, int column) { return DataModel.HasIndex(row, column); }

    /// <summary>
    /// Asks the wrapped model for the index, then rebuilds it with this wrapper as the model
    /// argument. This matches the indexes that DataChanged raises.
    /// </summary>
    public Index Index(int row, int column) {
      var idx = DataModel.Index(row, column);
      return new Index(this, idx.Row, idx.Column);
    }

    public bool InsertColumn(int column) { return DataModel.InsertColumn(column); }
    public bool InsertColumns(int startColumn, int count) { return DataModel.InsertColumns(startColumn, count); }
    public bool InsertRow(int row) { return DataModel.InsertRow(row); }
    public bool InsertRows(int startRow, int count) { return DataModel.InsertRows(startRow, count); }
    public void Invalidate(int role = 0) { DataModel.Invalidate(role); }
    public int OrderRole(Index index) { return DataModel.OrderRole(index); }
    public bool RemoveColumn(int column) { return DataModel.RemoveColumn(column); }
    public bool RemoveColumns(int startColumn, int count) { return DataModel.RemoveColumns(startColumn, count); }
    public bool RemoveRow(int row) { return DataModel.RemoveRow(row); }
    public bool RemoveRows(int startRow, int count) { return DataModel.RemoveRows(startRow, count); }
    public event Action<int, int> RowsInserted;
    public event Action<int, int> RowsRemoved;
    public bool SetData(Index index, object data) { return DataModel.SetData(index, data); }
    public Type TypeRole(Index index) { return DataModel.TypeRole(index); }

    /// <summary>
    /// Only the managed path disposes the wrapped model, and only if it implements IDisposable,
    /// since the wrapper owns the model it was given.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        var d = DataModel as IDisposable;
        if (d != null) d.Dispose();
      }
    }
  }
}
