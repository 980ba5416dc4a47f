/*
 * Shows an IDataModel as a grid laid out by two Section objects, one per axis, that hold counts,
 * sizes and resize modes. UpdateSeries fills them from the model and, for Content-mode rows and
 * columns, from the binding's size hints; model insert and remove events edit them directly.
 * UpdateGeometry sets the scroll content size to the sections' total lengths. During a content
 * pass, SetContentSize collects measured sizes, and EndUpdateContent applies them, calling Update
 * again if anything changed. VisibleIndexes and the touch hooks turn content coordinates into
 * cells.
 */
using System;
using System.Collections.Generic;
using Evtero.Utils;
using Evtero.Events;
using Evtero.Input;
using Evtero.MVC;
using Index = Evtero.MVC.Index;

namespace Evtero.Scene.V2.Widgets
{
    public class TableView : AbstractScrollView
    {
        /// <summary>
        /// Per-axis layout: Offset and GetSize give a cell's position and length, Element maps a
        /// coordinate to an index, and Length gives the total extent.
        /// </summary>
        private readonly Section _rowsInfo = new Section();
        private readonly Section _columnsInfo = new Section();

        private bool _isContentChanged;
        /// <summary>
        /// Largest sizes measured in the current content pass, keyed by column or row; both are
        /// cleared at the end of each pass.
        /// </summary>
        private readonly Dictionary<int, int> _contentWidths = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _contentHeights = new Dictionary<int, int>();

        public TableView(Game game) : this(game, default(IDataViewBinding)) {}

        public TableView(Game game, IDataViewBinding binding)
            : base(game, binding)
        {
            // Both axes default to Fixed, so only rows or columns switched to Content are
            // measured.
            DefaultColumnResizeMode = ResizeMode.Fixed;
            DefaultRowResizeMode = ResizeMode.Fixed;
        }

        public override IDataModel DataModel
        {
            get { return base.DataModel; }
            set
            {
                // The four model handlers move from the old model to the new one across the base
                // assignment, so events from a replaced model stop updating the sections.
                if (AbstractModel != null)
                {
                    AbstractModel.ColumnsInserted -= OnColumnsInserted;
                    AbstractModel.ColumnsRemoved -= OnColumnsRemoved;
                    AbstractModel.RowsInserted -= OnRowsInserted;
                    AbstractModel.RowsRemoved -= OnRowsRemoved;
                }
                base.DataModel = value;
                if (AbstractModel != null)
                {
                    AbstractModel.ColumnsInserted += OnColumnsInserted; 
                    AbstractModel.ColumnsRemoved += OnColumnsRemoved;
                    AbstractModel.RowsInserted += OnRowsInserted;
                    AbstractModel.RowsRemoved += OnRowsRemoved;
                }
            }
        }
        
        protected override void OnInitialize()
        {
            // The sections are filled from the model before the base initialization runs.
            UpdateSeries(DataModel, Binding);
            base.OnInitialize();
        }

        // Visual info

        public RectangleF VisualRect(int column, int row)
        {
            // The rectangle comes from the two sections, in content coordinates.
            return new RectangleF(_columnsInfo.Offset(column), _rowsInfo.Offset(row),
                                 _columnsInfo.GetSize(column), _rowsInfo.GetSize(row));
        }

        // Interface methods

        public override RectangleF VisualRect(Index index)
        {
            return VisualRect(index.Column, index.Row);
        }

        public override List<VisualIndex> VisibleIndexes()
        {
            // 50 is only the starting list capacity.
            var container = new List<VisualIndex>(50);
            var columnsCount = DataModel.ColumnsCount;
            var rowsCount = DataModel.RowsCount;
            var contentOffsetX = (int) ContentOffset.X;
            var contentOffsetY = (int) ContentOffset.Y;
            var viewpointWidth = BoundingRect.Width;
            var viewpointHeight = BoundingRect.Height;
            // The first column and row come from the integer content offset and are clamped into
            // the valid index range.
            var startColumn = MathHelper.Clamp(_columnsInfo.Element(contentOffsetX), 0, columnsCount - 1);
            var startRow = MathHelper.Clamp(_rowsInfo.Element(contentOffsetY), 0, rowsCount - 1);
            
            var rowIndex = startRow;

            RectangleF itemVisualRect = VisualRect(startColumn, startRow);
            var y = itemVisualRect.Y;
            // Rows are emitted while their top is above the viewport bottom. Example: offset y 95,
            // viewport height 100 and 30-unit rows with the first visible row at y 90 emit rows at
            // 90, 120, 150 and 180; 210 ends the loop.
            while (y < contentOffsetY + viewpointHeight && rowIndex < rowsCount)
            {
                int columnIndex = startColumn;
                var height = _rowsInfo.GetSize(rowIndex);
                // Each row restarts at the first visible column's x and walks right until past the
                // viewport's right edge.
                var x = itemVisualRect.X;
                while(x < contentOffsetX + viewpointWidth && columnIndex < columnsCount)
                {
                    var width = _columnsInfo.GetSize(columnIndex);
                    var index = DataModel.Index(rowIndex, columnIndex);
                    container.Add(new VisualIndex(index, new RectangleF(x, y, width, height)));
                    x += width;
                    ++columnIndex;
                }
                
                y += height;
                ++rowIndex;
            }
            return container;
        }

        // Properties
        
        public int DefaultColumnWidth
        {
            // Changing a default does not call Update; it takes effect on the next geometry
            // update.
            get { return _columnsInfo.DefaultSize; }
            set { _columnsInfo.DefaultSize = value; }
        }

        public int DefaultRowHeight
        {
            get { return _rowsInfo.DefaultSize; }
            set { _rowsInfo.DefaultSize = value; }
        }

        public ResizeMode DefaultColumnResizeMode
        {
            get { return _columnsInfo.DefaultResizeMode; }
            set { _columnsInfo.DefaultResizeMode = value; }
        }

        public ResizeMode DefaultRowResizeMode
        {
            get { return _rowsInfo.DefaultResizeMode; }
            set { _rowsInfo.DefaultResizeMode = value; }
        }

        public int ColumnWidth(int column)
        {
            return _columnsInfo.GetSize(column);
        }

        public int RowHeight(int row)
        {
            return _rowsInfo.GetSize(row);
        }

        public void SetColumnWidth(int column, int width)
        {
            // The size is stored at once, but the re-layout in Update only runs after
            // initialization.
            _columnsInfo.SetSize(column, width);
            Update();
        }

        public void SetRowHeight(int row, int height)
        {
            _rowsInfo.SetSize(row, height);
            Update();
        }

        public ResizeMode ColumnResizeMode(int column)
        {
            return _columnsInfo.GetResizeMode(column);
        }

        public ResizeMode RowResizeMode(int row)
        {
            return _rowsInfo.GetResizeMode(row);
        }
        
        public void SetColumnResizeMode(int column, ResizeMode mode)
        {
            // Setting the mode a column already has does nothing, so no re-layout runs.
            if (mode != _columnsInfo.GetResizeMode(column))
            {
                _columnsInfo.SetResizeMode(column, mode);
                Update();
            }
        }

        public void SetRowResizeMode(int row, ResizeMode mode)
        {
            if (mode != _rowsInfo.GetResizeMode(row))
            {
                _rowsInfo.SetResizeMode(row, mode);
                Update();
            }
        }

        // Private members

        private void UpdateSeries(IDataModel model, IDataViewBinding binding)
        {
            // A null model leaves the sections untouched; otherwise counts follow the model, and
            // sizes are measured only when a binding exists.
            if (model != null)
            {
                _rowsInfo.Count = model.RowsCount;
                _columnsInfo.Count = model.ColumnsCount;
                if (binding != null)
                {
                    // Per-axis maxima start at 0, and 0 later means no measured size.
                    var rowHeights = new int[_rowsInfo.Count];
                    var columnWidths = new int[_columnsInfo.Count];

                    for (int rowIndex = 0; rowIndex < _rowsInfo.Count; ++rowIndex)
                    {
                        bool rowNeedResize = _rowsInfo.GetResizeMode(rowIndex) == ResizeMode.Content;
                        for (int columnIndex = 0; columnIndex < _columnsInfo.Count; ++columnIndex)
                        {
                            bool columnNeedResize = _columnsInfo.GetResizeMode(columnIndex) == ResizeMode.Content;
                            // Cells are visited only if their row or column is in Content mode;
                            // for a Content-mode cell the binding's hint is used unless it equals
                            // Size.Empty, in which case the default width and height count
                            // instead.
                            if (rowNeedResize || columnNeedResize)
                            {
                                var index = model.Index(rowIndex, columnIndex);

                                var size = new Size(DefaultColumnWidth, DefaultRowHeight);
                                var typeRole = model.TypeRole(index);
                                var sizeHint = binding.SizeHint(index, typeRole);
                                if (!sizeHint.Equals(Size.Empty))
                                {
                                    size = sizeHint;
                                }

                                // Each axis takes the largest value only for its own Content-mode
                                // entries. Example: hints of width 40 and 70 in column 2 leave
                                // width 70.
                                if (rowNeedResize && size.Height > rowHeights[rowIndex])
                                {
                                    rowHeights[rowIndex] = size.Height;
                                }
                                if (columnNeedResize && size.Width > columnWidths[columnIndex])
                                {
                                    columnWidths[columnIndex] = size.Width;
                                }
                            }
                        }
                    }

                    for (int rowIndex = 0; rowIndex < rowHeights.Length; ++rowIndex)
                    {
                        // Only positive maxima are written, so rows and columns left at 0 keep
                        // their current section sizes.
                        if (rowHeights[rowIndex] > 0)
                        {
                            _rowsInfo.SetSize(rowIndex, rowHeights[rowIndex]);
                        }
                    }
                    for (int columnIndex = 0; columnIndex < columnWidths.Length; ++columnIndex)
                    {
                        if (columnWidths[columnIndex] > 0)
                        {
                            _columnsInfo.SetSize(columnIndex, columnWidths[columnIndex]);
                        }
                    }
                }
            }
        }

        public int ColumnAt(int x)
        {
            // x is a content coordinate, so it must already include the scroll offset.
            return _columnsInfo.Element(x);
        }

        public int RowAt(int y)
        {
            return _rowsInfo.Element(y);
        }

        // AbstractView

        protected override void OnBindingChanged()
        {
            // Before initialization there is nothing to refresh; OnInitialize calls UpdateSeries
            // itself.
            if (IsInitialized)
            {
                UpdateSeries(DataModel, Binding);
            }
            base.OnBindingChanged();
        }

        protected override void OnModelChanged()
        {
            if (IsInitialized)
            {
                UpdateSeries(DataModel, Binding);
            }
            base.OnModelChanged();
        }

        // Model signals

        protected void OnRowsInserted(int startRow, int count)
        {
            // Each handler edits the section first, then adjusts the other axis, then calls
            // OnModelChanged, which reruns UpdateSeries once initialized.
            _rowsInfo.Insert(startRow, count);
            UpdateAfterRowInsert();
            OnModelChanged();
        }

        protected void OnColumnsInserted(int startColumn, int count)
        {
            _columnsInfo.Insert(startColumn, count);
            UpdateAfterColumnInsert();
            OnModelChanged();
        }

        protected void OnRowsRemoved(int startRow, int count)
        {
            _rowsInfo.Remove(startRow, count);
            UpdateAfterRowRemove();
            OnModelChanged();
        }

        protected void OnColumnsRemoved(int startColumn, int count)
        {
            _columnsInfo.Remove(startColumn, count);
            UpdateAfterColumnRemove();
            OnModelChanged();
        }

        protected void UpdateAfterRowInsert()
        {
            // If rows arrive while the model reports no columns, one column entry is inserted in
            // the column section.
            if (AbstractModel.ColumnsCount == 0)
            {
                _columnsInfo.Insert(0, 1);
            }
        }

        protected void UpdateAfterColumnInsert()
        {
            if (AbstractModel.RowsCount == 0)
            {
                _rowsInfo.Insert(0, 1);
            }
        }

        protected void UpdateAfterRowRemove()
        {
            // When the last row goes, the column section is cleared as well.
            if (AbstractModel.RowsCount == 0)
            {
                _columnsInfo.Clear();
            }
        }

        protected void UpdateAfterColumnRemove()
        {
            if (AbstractModel.ColumnsCount == 0)
            {
                _rowsInfo.Clear();
            }
        }
        
        protected void Update()
        {
            // Does nothing before initialization; otherwise it recomputes the content size and
            // then starts a content pass with true.
            if (IsInitialized)
            {
                UpdateGeometry();
                UpdateContent(true);
            }
        }

        protected override void UpdateGeometry()
        {
            var width = _columnsInfo.Length();
            var height = _rowsInfo.Length();
            // The content rectangle is always anchored at (0, 0), and it is replaced only when the
            // total width or height changes.
            if (ContentSize.Width != width || ContentSize.Height != height)
            {
                ContentSize = new Rectangle(0, 0, width, height);
            }
        }

        /// <summary>
        /// Called per item during a content pass. Only Content-mode axes adopt the reported size,
        /// and the largest size reported for a row or column in a pass is kept.
        /// </summary>
        protected override void SetContentSize(Size size, Index index)
        {
            var columnIndex = index.Column;
            var rowIndex = index.Row;
            int known;
            // The first report for a column is stored, and later ones only if larger. Example:
            // reports of 40, 90 and 60 leave 90.
            if (_columnsInfo.GetResizeMode(columnIndex) == ResizeMode.Content &&
                (!_contentWidths.TryGetValue(columnIndex, out known) || size.Width > known))
            {
                _contentWidths[columnIndex] = size.Width;
            }
            if (_rowsInfo.GetResizeMode(rowIndex) == ResizeMode.Content &&
                (!_contentHeights.TryGetValue(rowIndex, out known) || size.Height > known))
            {
                _contentHeights[rowIndex] = size.Height;
            }
        }

        protected override void BeginUpdateContent()
        {
            // The flag is reset at the start of every pass, so it reflects only this pass's
            // results.
            _isContentChanged = false;
        }

        protected override void EndUpdateContent()
        {
            foreach (var pair in _contentWidths)
            {
                // Measured sizes replace section sizes whenever they differ, so they can shrink as
                // well as grow. Example: measured 120 against 100 sets 120 and marks a change.
                if (_columnsInfo.GetSize(pair.Key) != pair.Value)
                {
                    _isContentChanged = true;
                    _columnsInfo.SetSize(pair.Key, pair.Value);
                }
            }
            foreach (var pair in _contentHeights)
            {
                if (_rowsInfo.GetSize(pair.Key) != pair.Value)
                {
                    _isContentChanged = true;
                    _rowsInfo.SetSize(pair.Key, pair.Value);
                }
            }
            _contentWidths.Clear();
            _contentHeights.Clear();
            if (_isContentChanged)
            {
                // A change calls Update, which starts another content pass; the passes stop once a
                // pass measures only sizes the sections already hold.
                Update();
            }
        }

        // Actions

        protected override void OnPointTouch(Vector2D point)
        {
            // The point is in the area's local coordinates, and adding ContentOffset gives content
            // coordinates. Example: local y 10 with offset y 300 looks up RowAt(310). Only a valid
            // index reaches DoIndexTouch.
            var column = ColumnAt((int) point.X + (int) ContentOffset.X);
            var row = RowAt((int) point.Y + (int) ContentOffset.Y);
            if (AbstractModel != null)
            {
                var index = AbstractModel.Index(row, column);
                if (index.IsValid)
                {
                    DoIndexTouch(index);
                }
            }
        }

        protected override void OnPointTouchUp(Vector2D point)
        {
            var column = ColumnAt((int)point.X + (int)ContentOffset.X);
            var row = RowAt((int)point.Y + (int)ContentOffset.Y);
            if (AbstractModel != null)
            {
                var index = AbstractModel.Index(row, column);
                if(index.IsValid)
                {
                    DoIndexTouchUp(index);
                }
            }
        }
    }
}
