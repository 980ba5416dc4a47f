/*
 * Table view that lays out cells from a data model by row and column, keeping per-row and
 * per-column size and resize mode in two Section objects. Row and column counts follow the model
 * through its insert and remove events. Rows and columns set to ResizeMode.Content take their
 * sizes from the binding's size hints when the series is rebuilt, and from sizes reported during
 * content updates. Any size change calls Update, which resizes the content to the sums of all rows
 * and columns and refreshes the cells. Visible cells and touch targets are found by mapping
 * content coordinates to section indexes.
 */
using System;
using System.Collections.Generic;
using Evtero.MVC;
using Index = Evtero.MVC.Index;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets {
    public class TableNode : AbstractScrollItemNode {
        public TableNode(Game game) : this(game, null) {
        }

        /// <summary>
        /// Row and column geometry; Offset, GetSize and Element map between indexes and content
        /// coordinates.
        /// </summary>
        private readonly Section _rowsInfo = new Section();
        private readonly Section _columnsInfo = new Section();

        private bool _isContentChanged;
        /// <summary>
        /// Largest reported width for each content-sized column and height for each content-sized
        /// row, gathered between BeginUpdateContent and EndUpdateContent.
        /// </summary>
        private readonly Dictionary<int, int> _contentWidths = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _contentHeights = new Dictionary<int, int>();
        public TableNode(Game game, IDataViewBinding binding) : base(game, binding) {
            // Rows and columns keep a fixed size unless switched to Content.
            DefaultColumnResizeMode = ResizeMode.Fixed;
            DefaultRowResizeMode = ResizeMode.Fixed;
        }

        public override IDataModel DataModel {
            get { return base.DataModel; }
            set {
                // Handlers move from the old model to the new one, so only the current model's
                // insert and remove events reach this table.
                if (Model != null) {
                    Model.ColumnsInserted -= OnColumnsInserted;
                    Model.ColumnsRemoved -= OnColumnsRemoved;
                    Model.RowsInserted -= OnRowsInserted;
                    Model.RowsRemoved -= OnRowsRemoved;
                }
                base.DataModel = value;
                if (Model != null) {
                    Model.ColumnsInserted += OnColumnsInserted;
                    Model.ColumnsRemoved += OnColumnsRemoved;
                    Model.RowsInserted += OnRowsInserted;
                    Model.RowsRemoved += OnRowsRemoved;
                }
            }
        }

        protected override void OnInitialize() {
            // Row and column sizes are filled in before the base initialization runs.
            UpdateSeries(DataModel, Binding);
            base.OnInitialize();
        }

        /// <summary>
        /// The rectangle is in content coordinates and is not shifted by the scroll offset.
        /// </summary>
        public RectangleF VisualRect(int column, int row) {
            return new RectangleF(_columnsInfo.Offset(column), 
                                  _rowsInfo.Offset(row), 
                                  _columnsInfo.GetSize(column),
                                  _rowsInfo.GetSize(row));
        }

        public override RectangleF VisualRect(Index index) {
            return VisualRect(index.Column, index.Row);
        }

        public override List<VisualIndex> VisibleIndexes() {
            var results = new List<VisualIndex>(50);
            int columns = DataModel.ColumnsCount;
            int rows = DataModel.RowsCount;
            int offsetX = (int)ContentOffset.X;
            int offsetY = (int)ContentOffset.Y;
            int viewPortWidth = ViewportSize.Width;
            int viewPortHeight = ViewportSize.Height;

            // The first visible column and row are the ones under the current offset, clamped to
            // the model's range.
            int firstColumn = MathHelper.Clamp(_columnsInfo.Element(offsetX), 0, columns - 1);
            int firstRow = MathHelper.Clamp(_rowsInfo.Element(offsetY), 0, rows - 1);

            int row = firstRow;
            RectangleF curRect = VisualRect(firstColumn, firstRow);
            // Rows are walked from the first visible row until one starts at or past the bottom of
            // the viewport. For example, with 20-high rows, offset 50, viewport 100 and a first
            // row starting at 40, rows at 40, 60 and so on up to 140 are listed. Columns are
            // walked the same way in each row.
            for (float y = curRect.Y; y < offsetY + viewPortHeight && row < rows; row++) {
                int column = firstColumn;
                int cellHeight = _rowsInfo.GetSize(row);
                for (float x = curRect.X; x < offsetX + viewPortWidth && column < columns; column++) {
                    int cellWidth = _columnsInfo.GetSize(column);
                    Index index = DataModel.Index(row, column);
                    // Each entry pairs the model index with its cell rectangle in content
                    // coordinates.
                    results.Add(new VisualIndex(index, new RectangleF(x, y, cellWidth, cellHeight)));
                    x += cellWidth;
                }
                y += cellHeight;
            }
            return results;
        }

        public int DefaultColumnWidth {
            get { return _columnsInfo.DefaultSize; }
            set { _columnsInfo.DefaultSize = value; }
        }

        public int DefaultRowHeight {
            get { return _rowsInfo.DefaultSize; }
            set { _rowsInfo.DefaultSize = value; }
        }

        public ResizeMode DefaultColumnResizeMode {
            get { return _columnsInfo.DefaultResizeMode; }
            set { _columnsInfo.DefaultResizeMode = value; }
        }

        public ResizeMode DefaultRowResizeMode {
            get { return _rowsInfo.DefaultResizeMode; }
            set { _rowsInfo.DefaultResizeMode = value; }
        }

        public int ColumnWidth(int column) {
            return _columnsInfo.GetSize(column);
        }

        public int RowHeight(int row) {
            return _rowsInfo.GetSize(row);
        }

        public void SetColumnWidth(int column, int width) {
            _columnsInfo.SetSize(column, width);
            // Update does nothing before initialization.
            Update();
        }

        public void SetRowHeight(int row, int height) {
            _rowsInfo.SetSize(row, height);
            Update();
        }

        public ResizeMode ColumnResizeMode(int column) {
            return _columnsInfo.GetResizeMode(column);
        }

        public ResizeMode RowResizeMode(int row) {
            return _rowsInfo.GetResizeMode(row);
        }

        public void SetColumnResizeMode(int column, ResizeMode mode) {
            // Setting the same mode again does not trigger a layout update.
            if (mode != _columnsInfo.GetResizeMode(column)) {
                _columnsInfo.SetResizeMode(column, mode);
                Update();
            }
        }

        public void SetRowResizeMode(int row, ResizeMode mode) {
            if (mode != _rowsInfo.GetResizeMode(row)) {
                _rowsInfo.SetResizeMode(row, mode);
                Update();
            }
        }

        private void UpdateSeries(IDataModel model, IDataViewBinding binding) {
            if (model != null) {
                // Section counts are taken from the model first, so the loops below use the
                // model's dimensions.
                _rowsInfo.Count = model.RowsCount;
                _columnsInfo.Count = model.ColumnsCount;

                if (binding != null) {
                    int[] rows = new int[_rowsInfo.Count];
                    int[] columns = new int[_columnsInfo.Count];
                    // Only cells in a content-sized row or column are measured, and each row or
                    // column keeps the largest size seen.
                    for (int row = 0; row < _rowsInfo.Count; row++) {
                        bool hResizeByContent = (_rowsInfo.GetResizeMode(row) == ResizeMode.Content);
                        for (int column = 0; column < _columnsInfo.Count; column++) {
                            bool wResizeByContent = (_columnsInfo.GetResizeMode(column) == ResizeMode.Content);
                            if (wResizeByContent || hResizeByContent) {
                                var index = model.Index(row, column);
                                // The default size is used when the binding gives no hint. For
                                // example, a default width of 50 with hints of 80 and Size.Empty
                                // in one column gives 80 and 50, so the column becomes 80 wide.
                                var size = new Size(DefaultColumnWidth, DefaultRowHeight);

                                Type type = model.TypeRole(index);
                                Size hint = binding.SizeHint(index, type);
                                
                                if (!hint.Equals(Size.Empty)) {
                                    size = hint;
                                }
                                if (hResizeByContent && size.Height > rows[row]) {
                                    rows[row] = size.Height;
                                }
                                if (wResizeByContent && size.Width > columns[column]) {
                                    columns[column] = size.Width;
                                }
                            }
                        }
                    }
                    // Установка размеров
                    for (int i = 0; i < rows.Length; i++) {
                        // Zero means nothing was measured for that row, so its current size stays.
                        if (rows[i] > 0) {
                            _rowsInfo.SetSize(i, rows[i]);
                        }
                    }
                    for (int i = 0; i < columns.Length; i++) {
                        if (columns[i] > 0) {
                            _columnsInfo.SetSize(i, columns[i]);
                        }
                    }
                }
            }
        }

        public int ColumnAt(int x) {
            // x is in content coordinates; callers add the scroll offset first.
            return _columnsInfo.Element(x);
        }

        public int RowAt(int y) {
            return _rowsInfo.Element(y);
        }

        protected override void OnBindingChanged() {
            // Before initialization, OnInitialize rebuilds the series instead.
            if (IsInitialized) {
                UpdateSeries(DataModel, Binding);
            }
            base.OnBindingChanged();
        }

        protected override void OnModelChanged() {
            if (IsInitialized) {
                UpdateSeries(DataModel, Binding);
            }
            base.OnModelChanged();
        }


        protected void OnRowsInserted(int startRow, int count) {
            // The section is updated in place, and then OnModelChanged rebuilds the sizes if the
            // table is initialized.
            _rowsInfo.Insert(startRow, count);
            UpdateAfterRowInsert();
            OnModelChanged();
        }

        protected void OnColumnsInserted(int startColumn, int count) {
            _columnsInfo.Insert(startColumn, count);
            UpdateAfterColumnInsert();
            OnModelChanged();
        }

        protected void OnRowsRemoved(int startRow, int count) {
            _rowsInfo.Remove(startRow, count);
            UpdateAfterRowRemove();
            OnModelChanged();
        }

        protected void OnColumnsRemoved(int startColumn, int count) {
            _columnsInfo.Remove(startColumn, count);
            UpdateAfterColumnRemove();
            OnModelChanged();
        }


        protected void UpdateAfterRowInsert() {
            // Adding rows to a model with no columns still gives the column section one entry.
            if (Model.ColumnsCount == 0) {
                _columnsInfo.Insert(0, 1);
            }
        }

        protected void UpdateAfterColumnInsert() {
            if (Model.RowsCount == 0) {
                _rowsInfo.Insert(0, 1);
            }
        }

        protected void UpdateAfterRowRemove() {
            // When the last row goes, all column sizes are cleared as well.
            if (Model.RowsCount == 0) {
                _columnsInfo.Clear();
            }
        }

        protected void UpdateAfterColumnRemove() {
            if (Model.ColumnsCount == 0) {
                _rowsInfo.Clear();
            }
        }

        protected void Update() {
            if (IsInitialized) {
                // Geometry goes first so that the content is refreshed against the new total size.
                UpdateGeometry();
                UpdateContent(true);
            }
        }

        protected override void UpdateGeometry() {
            // The total content size is the sum of all column widths and all row heights.
            int width = _columnsInfo.Length();
            int height = _rowsInfo.Length();
            ContentSize = new Size(width, height);
        }

        /// <summary>
        /// Size changes reported while content is updated are collected, keeping the largest per row
        /// and column. The layout is rebuilt once, in EndUpdateContent.
        /// </summary>
        protected override void SetContentSize(Size size, Index index) {
            int column = index.Column;
            int row = index.Row;
            int known;
            // Only content-sized columns and rows are recorded; for example, widths 30, 45 and 40
            // reported for one column leave 45.
            if (_columnsInfo.GetResizeMode(column) == ResizeMode.Content &&
                (!_contentWidths.TryGetValue(column, out known) || size.Width > known)) {
                _contentWidths[column] = size.Width;
            }
            if (_rowsInfo.GetResizeMode(row) == ResizeMode.Content &&
                (!_contentHeights.TryGetValue(row, out known) || size.Height > known)) {
                _contentHeights[row] = size.Height;
            }
        }

        protected override void BeginUpdateContent() {
            _isContentChanged = false;
        }

        protected override void EndUpdateContent() {
            foreach (var pair in _contentWidths) {
                // Only sizes that differ from the section's current value count as a change.
                if (_columnsInfo.GetSize(pair.Key) != pair.Value) {
                    _isContentChanged = true;
                    _columnsInfo.SetSize(pair.Key, pair.Value);
                }
            }
            foreach (var pair in _contentHeights) {
                if (_rowsInfo.GetSize(pair.Key) != pair.Value) {
                    _isContentChanged = true;
                    _rowsInfo.SetSize(pair.Key, pair.Value);
                }
            }
            // Cleared on every pass so that sizes from one update never carry into the next.
            _contentWidths.Clear();
            _contentHeights.Clear();
            // Update runs again only when a size changed, so a pass that reports the same sizes
            // ends the cycle.
            if (_isContentChanged) {
                Update();
            }
        }

        protected override void OnPointTouch(Vector2D point) {
            // The touch point is shifted by the scroll offset into content coordinates, with each
            // part truncated separately; for example, 10.7 plus 30.4 gives 10 + 30 = 40.
            var column = ColumnAt((int)point.X + (int)ContentOffset.X);
            var row = RowAt((int)point.Y + (int)ContentOffset.Y);

            if (Model != null) {
                var index = Model.Index(row, column);
                // Touches that map outside the model give an invalid index and are ignored.
                if (index.IsValid) {
                    DoIndexTouch(index);
                }
            }
        }

        protected override void OnPointTouchUp(Vector2D point) {
            // Same mapping as OnPointTouch, used for the release.
            var column = ColumnAt((int)point.X + (int)ContentOffset.X);
            var row = RowAt((int)point.Y + (int)ContentOffset.Y);
            
            if (Model != null) {
                var index = Model.Index(row, column);
                if (index.IsValid) {
                    DoIndexTouchUp(index);
                }
            }
        }
    }
}
