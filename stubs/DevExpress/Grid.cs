// Stands in for DevExpress: DevExpress.XtraGrid (GridControl, GridView, columns, event args) on a virtual-mode DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
	/// <summary>
	/// GridControl hosts a virtual-mode DataGridView, and assigning a GridView as MainView links
	/// the two. The view then hooks the grid's events and, on Rebuild, creates one DataGridView
	/// column per GridColumn. ApplyLook copies captions, widths, order and sort glyphs to those
	/// columns. LoadRows reads the data source and sorts an index list, with grouped columns as the
	/// leading keys, and inserts group rows that get negative handles. Cell values are fetched on
	/// demand by field path or through CustomUnboundColumnData, then formatted, styled and painted
	/// through the view's events. Column and sort changes go through GridView.Changed, which
	/// applies them at once unless BeginUpdate or BeginInit holds them, in which case EndUpdate or
	/// EndInit catches up. A source that is an IBindingList is watched, so its list changes reload
	/// the rows.
	/// </summary>
	public class NavigatorButton
	{
		public bool Visible { get; set; } = true;
	}

	public class NavigatorButtons
	{
		public NavigatorButton Append { get; } = new NavigatorButton();
		public NavigatorButton CancelEdit { get; } = new NavigatorButton();
		public NavigatorButton Edit { get; } = new NavigatorButton();
		public NavigatorButton EndEdit { get; } = new NavigatorButton();
		public NavigatorButton Remove { get; } = new NavigatorButton();
	}

	public class EmbeddedNavigator
	{
		public NavigatorButtons Buttons { get; } = new NavigatorButtons();
		public Padding Margin { get; set; }
	}

	public class ViewCollection : List<BaseView> { }
	public class RepositoryItemCollection : List<RepositoryItem> { }

	/// <summary>Hosts one DataGridView that its MainView (a GridView) fills and drives.</summary>
	public class GridControl : Control, ISupportInitialize
	{
		internal readonly DataGridView Grid = new DataGridView
		{
			Dock = DockStyle.Fill, VirtualMode = true, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
			AllowUserToOrderColumns = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false,
			BorderStyle = BorderStyle.None, BackgroundColor = SystemColors.Window, EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2
		};
		object dataSource;
		BaseView mainView;
		internal bool initializing;

		public GridControl() { Controls.Add(Grid); }

		public object DataSource
		{
			get => dataSource;
			set { dataSource = value; View?.Rebuild(); }
		}

		public BaseView MainView
		{
			get => mainView;
			set { mainView = value; if (value is GridView gv) gv.GridControl = this; }
		}

		GridView View => mainView as GridView;
		public BaseView FocusedView => mainView;
		public ToolTipController ToolTipController { get; set; }
		public ViewCollection ViewCollection { get; } = new ViewCollection();
		public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
		public EmbeddedNavigator EmbeddedNavigator { get; } = new EmbeddedNavigator();
		/// <summary>
		/// Only stored here, so no navigator is shown. In DevExpress, true shows the record
		/// navigator under the grid.
		/// </summary>
		public bool UseEmbeddedNavigator { get; set; }

		public void BeginUpdate() => View?.BeginUpdate();
		public void EndUpdate() => View?.EndUpdate();

		public void BeginInit() => initializing = true;

		public void EndInit()
		{
			initializing = false;
			View?.Rebuild();
		}
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public class OptionsColumn
	{
		public bool AllowEdit { get; set; } = true;
		public bool ReadOnly { get; set; }
		public bool ShowInCustomizationForm { get; set; } = true;
		public DefaultBoolean AllowGroup { get; set; }
	}

	public class GridColumn : Component
	{
		internal GridView view;
		internal DataGridViewColumn cell;
		string fieldName = "", caption;
		bool visible;
		int visibleIndex = -1, width = 75, minWidth = 20;
		UnboundColumnType unboundType;
		RepositoryItem columnEdit;

		public string Name { get; set; }
		public string FieldName { get => fieldName; set { fieldName = value ?? ""; Structure(); } }
		public string Caption { get => caption ?? fieldName; set { caption = value; Look(); } }
		public UnboundColumnType UnboundType { get => unboundType; set { unboundType = value; Structure(); } }
		public RepositoryItem ColumnEdit { get => columnEdit; set { columnEdit = value; Structure(); } }
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
		public string ToolTip { get; set; }
		public string CustomizationCaption { get; set; }
		public ImageOptions ImageOptions { get; } = new ImageOptions();
		public int ImageIndex => ImageOptions.ImageIndex;
		public int AbsoluteIndex => view?.Columns.IndexOf(this) ?? -1;

		public bool Visible
		{
			get => visible;
			set
			{
				if (value == visible) return;
				visible = value;
				visibleIndex = value ? int.MaxValue / 2 : -1;
				Look();
			}
		}

		public int VisibleIndex
		{
			get => visibleIndex;
			set { visibleIndex = value < 0 ? -1 : value; visible = value >= 0; Look(); }
		}

		public int Width { get => width; set { width = Math.Max(value, minWidth); Look(); } }
		public int MinWidth { get => minWidth; set { minWidth = value; Look(); } }
		public int MaxWidth { get; set; }

		/// <summary>Sorts by the column first and puts a group row above each run of its values.</summary>
		public void Group() => view?.GroupBy(this);

		internal void SetFromGrid(int index, int w)
		{
			visibleIndex = index;
			width = w;
		}

		void Structure() => view?.Changed(true);
		void Look() => view?.Changed(false);
	}

	public class GridColumnCollection : IEnumerable<GridColumn>
	{
		readonly List<GridColumn> list = new List<GridColumn>();
		readonly GridView view;

		internal GridColumnCollection(GridView view) { this.view = view; }

		public GridColumn this[string fieldName] => list.FirstOrDefault(c => c.FieldName == fieldName);
		public GridColumn this[int index] => list[index];
		public int Count => list.Count;
		public int IndexOf(GridColumn c) => list.IndexOf(c);

		public GridColumn Add()
		{
			var c = new GridColumn();
			Add(c);
			return c;
		}

		public void Add(GridColumn c)
		{
			c.view = view;
			list.Add(c);
			view.Changed(true);
		}

		public GridColumn AddVisible(string fieldName)
		{
			var c = new GridColumn { FieldName = fieldName, Visible = true };
			Add(c);
			return c;
		}

		public void AddRange(GridColumn[] columns)
		{
			foreach (var c in columns) Add(c);
		}

		public void Remove(GridColumn c)
		{
			if (!list.Remove(c)) return;
			c.view = null;
			view.Changed(true);
		}

		public IEnumerator<GridColumn> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}

	public class GridColumnSortInfo
	{
		public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
		public GridColumn Column { get; }
		public ColumnSortOrder SortOrder { get; }
	}

	public class GridColumnSortInfoCollection : List<GridColumnSortInfo>
	{
		readonly GridView view;
		internal GridColumnSortInfoCollection(GridView view) { this.view = view; }
		public new void AddRange(IEnumerable<GridColumnSortInfo> items) { base.AddRange(items); view.Changed(false); }
	}
}

namespace DevExpress.XtraGrid.Views.Base
{
	public class BaseView : Component
	{
		public string Name { get; set; }
	}

	public class CustomColumnDisplayTextEventArgs : EventArgs
	{
		internal CustomColumnDisplayTextEventArgs(GridColumn column, object value, string text, int listSourceRowIndex)
		{
			Column = column; Value = value; DisplayText = text; ListSourceRowIndex = listSourceRowIndex;
		}
		public GridColumn Column { get; }
		public object Value { get; }
		public string DisplayText { get; set; }
		public int ListSourceRowIndex { get; }
	}
	public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

	public class CustomColumnDataEventArgs : EventArgs
	{
		internal CustomColumnDataEventArgs(GridColumn column, object row, object value, bool isGet)
		{
			Column = column; Row = row; Value = value; IsGetData = isGet;
		}
		public GridColumn Column { get; }
		public object Row { get; }
		public object Value { get; set; }
		public bool IsGetData { get; }
		public bool IsSetData => !IsGetData;
	}
	public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

	public class RowCellCustomDrawEventArgs : EventArgs
	{
		readonly Action defaultDraw;
		internal bool drawn;

		internal RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, Rectangle bounds, GraphicsCache cache, Action defaultDraw)
		{
			RowHandle = rowHandle; Column = column; Bounds = bounds; Cache = cache; this.defaultDraw = defaultDraw;
		}
		public int RowHandle { get; }
		public GridColumn Column { get; }
		public Rectangle Bounds { get; }
		public GraphicsCache Cache { get; }
		public bool Handled { get; set; }
		public void DefaultDraw() { defaultDraw(); drawn = true; }
	}
	public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

	public class RowObjectCustomDrawEventArgs : EventArgs
	{
		public ObjectInfoArgs Info { get; set; }
		public GraphicsCache Cache { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);

	public class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs(int focusedRowHandle) { FocusedRowHandle = focusedRowHandle; }
		public int FocusedRowHandle { get; }
	}
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

	public class ValidateRowEventArgs : EventArgs { }
	public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);

	public class CustomColumnSortEventArgs : EventArgs { }
	public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public enum GridEditingMode { Default, Inplace, EditForm }
	public enum DrawFocusRectStyle { None, RowFocus, CellFocus }
	public enum RowVisibleState { Hidden, Visible, Partially }

	public class GridOptionsBehavior
	{
		public bool Editable { get; set; } = true;
		public DefaultBoolean AllowAddRows { get; set; }
		public DefaultBoolean AllowDeleteRows { get; set; }
		public bool AllowIncrementalSearch { get; set; }
		public GridEditingMode EditingMode { get; set; }
	}

	public class GridOptionsEditForm
	{
		public DefaultBoolean ShowOnDoubleClick { get; set; }
		public DefaultBoolean ShowOnEnterKey { get; set; }
		public DefaultBoolean ShowOnF2Key { get; set; }
	}

	public class GridOptionsFind
	{
		public bool AlwaysVisible { get; set; }
		public int FindDelay { get; set; }
	}

	public class GridOptionsView
	{
		public bool ColumnAutoWidth { get; set; } = true;
		public bool ShowDetailButtons { get; set; }
		/// <summary>
		/// No group panel is ever drawn, whatever this is set to. In DevExpress, true shows the
		/// panel that columns are dragged onto to group by them.
		/// </summary>
		public bool ShowGroupPanel { get; set; }
		public int BestFitMaxRowCount { get; set; } = -1;
	}

	public class GridOptionsDetail
	{
		public bool AllowExpandEmptyDetails { get; set; }
	}

	public class GridOptionsSelection
	{
		public bool EnableAppearanceFocusedCell { get; set; }
	}

	public class PopupMenuShowingEventArgs : EventArgs
	{
		internal PopupMenuShowingEventArgs(GridHitInfo hitInfo, Point point) { HitInfo = hitInfo; Point = point; }
		public GridHitInfo HitInfo { get; }
		public Point Point { get; }
	}
	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

	public class RowStyleEventArgs : EventArgs
	{
		internal RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
		public int RowHandle { get; }
		public AppearanceObject Appearance { get; }
		public bool HighPriority { get; set; }
	}
	public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

	public class RowCellStyleEventArgs : EventArgs
	{
		internal RowCellStyleEventArgs(int rowHandle, GridColumn column, object cellValue, AppearanceObject appearance)
		{
			RowHandle = rowHandle; Column = column; CellValue = cellValue; Appearance = appearance;
		}
		public int RowHandle { get; }
		public GridColumn Column { get; }
		public object CellValue { get; }
		public AppearanceObject Appearance { get; }
	}
	public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

	/// <summary>Base of an edit-form user control; field binding is the control's own business here.</summary>
	public class EditFormUserControl : UserControl
	{
		/// <summary>
		/// Empty here, so no control is bound. DevExpress binds the named property of the control
		/// to the edited row's field.
		/// </summary>
		public void SetBoundPropertyName(Control control, string propertyName) { }
	}

	/// <summary>The rows of the grid's data source (sorted; a group row with a negative handle above each group, none collapses), columns by field path, unbound columns through an event.</summary>
	public class GridView : BaseView, ISupportInitialize
	{
		public const int InvalidRowHandle = int.MinValue;

		GridControl grid;
		IList source = new object[0];
		IBindingList watched;
		List<int> order = new List<int>();
		// grid row -> row handle (data rows 0.., group rows -1, -2, ...)
		List<int> rows = new List<int>();
		readonly List<GroupRow> groups = new List<GroupRow>();
		readonly List<GridColumn> grouped = new List<GridColumn>();
		readonly List<GridColumnSortInfo> sorting = new List<GridColumnSortInfo>();
		int updateLock, dataLock, lastFocused = InvalidRowHandle;
		object lastFocusedRow;
		bool initializing, syncing, structureDirty, lookDirty;

		public GridView()
		{
			Columns = new GridColumnCollection(this);
			SortInfo = new GridColumnSortInfoCollection(this);
		}

		public GridColumnCollection Columns { get; }
		public GridColumnSortInfoCollection SortInfo { get; }
		public IReadOnlyList<GridColumn> GroupedColumns => grouped;
		public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
		public GridOptionsEditForm OptionsEditForm { get; } = new GridOptionsEditForm();
		/// <summary>
		/// No find panel exists here, so AlwaysVisible and FindDelay change nothing. In DevExpress,
		/// AlwaysVisible keeps the find panel shown.
		/// </summary>
		public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
		public GridOptionsView OptionsView { get; } = new GridOptionsView();
		public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
		public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
		public Rectangle CustomizationFormBounds { get; set; }
		public int DetailHeight { get; set; }
		public int FixedLineWidth { get; set; }
		public string GroupFormat { get; set; }
		public object Images { get; set; }
		public DrawFocusRectStyle FocusRectStyle { get; set; }
		/// <summary>
		/// Stored only, so rows are never filtered by it. DevExpress shows only the rows that match
		/// the filter.
		/// </summary>
		public string ActiveFilterString { get; set; }

		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event SelectionChangedEventHandler SelectionChanged;
		public event CustomColumnDataEventHandler CustomUnboundColumnData;
		public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
		public event RowCellStyleEventHandler RowCellStyle;
		public event RowStyleEventHandler RowStyle;
		public event RowCellCustomDrawEventHandler CustomDrawCell;
		public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
		public event PopupMenuShowingEventHandler PopupMenuShowing;
		/// <summary>
		/// ValidateRow and CustomColumnSort are never raised in this stub. DevExpress raises them
		/// when a modified row loses focus and when a column set to custom sorting is sorted.
		/// </summary>
		public event ValidateRowEventHandler ValidateRow;
		public event CustomColumnSortEventHandler CustomColumnSort;
		public event BaseContainerValidateEditorEventHandler ValidatingEditor;
		public event EventHandler DoubleClick;
		public event EventHandler Click;
		public event KeyEventHandler KeyDown;
		public event EventHandler Layout;

		DataGridView Dgv => grid?.Grid;

		public GridControl GridControl
		{
			get => grid;
			set
			{
				if (grid == value) return;
				grid = value;
				if (grid == null) return;
				if (grid.MainView != this) grid.MainView = this;
				Hook(grid.Grid);
				Rebuild();
			}
		}

		public object DataSource => grid?.DataSource;

		void Hook(DataGridView d)
		{
			d.CellValueNeeded += (s, e) => { var h = Handle(e.RowIndex); if (Ok(h) && e.ColumnIndex >= 0) e.Value = Value(order[h], Col(e.ColumnIndex)); };
			d.CellValuePushed += (s, e) => { var h = Handle(e.RowIndex); if (Ok(h)) Push(order[h], Col(e.ColumnIndex), e.Value); };
			d.CellFormatting += OnCellFormatting;
			d.CellPainting += OnCellPainting;
			d.RowPrePaint += OnRowPrePaint;
			d.CellBeginEdit += (s, e) =>
			{
				var c = Col(e.ColumnIndex);
				e.Cancel = !OptionsBehavior.Editable || !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly || !Ok(Handle(e.RowIndex));
			};
			d.CellValidating += (s, e) =>
			{
				if (ValidatingEditor == null || !d.IsCurrentCellDirty) return;
				var a = new BaseContainerValidateEditorEventArgs(e.FormattedValue);
				ValidatingEditor(this, a);
				e.Cancel = !a.Valid;
			};
			// Mono never raises CurrentCellDirtyStateChanged; its check box cell has toggled when CellContentClick comes
			d.CellContentClick += (s, e) =>
			{
				if (d.IsCurrentCellInEditMode && Col(e.ColumnIndex).ColumnEdit is RepositoryItemCheckEdit ce)
					ce.RaiseCheckStateChanged(this);
			};
			d.CurrentCellChanged += (s, e) => { if (!syncing) CheckFocus(); };
			d.ColumnHeaderMouseClick += (s, e) => { if (e.Button == MouseButtons.Left) SortByUser(Col(e.ColumnIndex)); };
			d.ColumnWidthChanged += (s, e) => { if (!syncing) FromGrid(); };
			d.ColumnDisplayIndexChanged += (s, e) => { if (!syncing) FromGrid(); };
			d.MouseUp += (s, e) =>
			{
				if (e.Button != MouseButtons.Right || PopupMenuShowing == null) return;
				var p = grid.PointToClient(d.PointToScreen(e.Location));
				PopupMenuShowing(this, new PopupMenuShowingEventArgs(CalcHitInfo(p), p));
			};
			d.MouseMove += (s, e) => grid.ToolTipController?.Hover(grid, d, grid.PointToClient(d.PointToScreen(e.Location)));
			d.DoubleClick += (s, e) => DoubleClick?.Invoke(this, e);
			d.Click += (s, e) => Click?.Invoke(this, e);
			d.KeyDown += (s, e) => KeyDown?.Invoke(this, e);
		}

		// The bound list may shrink before the rows are reloaded (e.g. under BeginUpdate): its gone rows count as no row.
		bool Ok(int h) => h >= 0 && h < order.Count && order[h] < source.Count;
		int Handle(int index) => index >= 0 && index < rows.Count && (rows[index] < 0 || Ok(rows[index])) ? rows[index] : InvalidRowHandle;
		int At(int h) => !Ok(h) && !IsGroupRow(h) ? -1 : groups.Count == 0 ? h : rows.IndexOf(h);
		GridColumn Col(int index) => (GridColumn)Dgv.Columns[index].Tag;

		object Value(int src, GridColumn c)
		{
			var row = source[src];
			if (c.UnboundType == UnboundColumnType.Bound) return Members.Get(row, c.FieldName);
			var e = new CustomColumnDataEventArgs(c, row, null, true);
			CustomUnboundColumnData?.Invoke(this, e);
			return e.Value;
		}

		void Push(int src, GridColumn c, object value)
		{
			var row = source[src];
			if (c.UnboundType != UnboundColumnType.Bound)
			{
				CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(c, row, value, false));
				return;
			}
			var path = c.FieldName;
			var dot = path.LastIndexOf('.');
			var owner = dot < 0 ? row : Members.Get(row, path.Substring(0, dot));
			var pd = owner == null ? null : TypeDescriptor.GetProperties(owner).Find(path.Substring(dot + 1), true);
			if (pd != null && !pd.IsReadOnly) pd.SetValue(owner, Members.To(value, pd.PropertyType));
		}

		string Text(int h, GridColumn c, object v)
		{
			var text = c.DisplayFormat.Format(v);
			if (CustomColumnDisplayText == null) return text;
			var e = new CustomColumnDisplayTextEventArgs(c, v, text, order[h]);
			CustomColumnDisplayText(this, e);
			return e.DisplayText;
		}

		void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			var h = Handle(e.RowIndex);
			if (!Ok(h) || e.ColumnIndex < 0) return;
			var c = Col(e.ColumnIndex);
			var look = new AppearanceObject();
			RowStyle?.Invoke(this, new RowStyleEventArgs(h, look));
			RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(h, c, e.Value, look));
			if (!look.ForeColor.IsEmpty) e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor = look.ForeColor;
			if (!look.BackColor.IsEmpty) e.CellStyle.BackColor = look.BackColor;
			if (c.ColumnEdit is RepositoryItemImageComboBox ic)
				e.Value = ic.ImageOf(e.Value);
			else if (c.ColumnEdit is RepositoryItemCheckEdit)
				e.Value = e.Value is bool b && b;
			else
				e.Value = Text(h, c, e.Value);
			e.FormattingApplied = true;
		}

		void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			var h = Handle(e.RowIndex);
			if (!Ok(h) || e.ColumnIndex < 0) return;
			var c = Col(e.ColumnIndex);
			if (CustomDrawCell != null)
			{
				var a = new RowCellCustomDrawEventArgs(h, c, e.CellBounds, new GraphicsCache(e.Graphics), () => e.Paint(e.ClipBounds, DataGridViewPaintParts.All));
				CustomDrawCell(this, a);
				if (a.Handled || a.drawn) { e.Handled = true; return; }
			}
			if (c.ColumnEdit is RepositoryItemProgressBar)
			{
				e.PaintBackground(e.ClipBounds, true);
				double pct = 0;
				try { pct = Math.Max(0, Math.Min(100, Convert.ToDouble(e.Value))); } catch (Exception ex) when (ex is FormatException || ex is InvalidCastException) { }
				var r = Rectangle.Inflate(e.CellBounds, -2, -3);
				e.Graphics.FillRectangle(SystemBrushes.GradientInactiveCaption, new Rectangle(r.X, r.Y, (int)(r.Width * pct / 100), r.Height));
				TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, r, e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				e.Handled = true;
			}
		}

		/// <summary>Paints a group row across the grid: CustomDrawGroupRow first, else the background and "caption: value".</summary>
		void OnRowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			var h = Handle(e.RowIndex);
			if (!IsGroupRow(h)) return;
			var g = groups[-1 - h];
			var b = e.RowBounds;
			var info = new GridGroupRowInfo(Dgv, e.Graphics, Text(g.First, g.Column, g.Value))
			{
				Column = g.Column, ViewInfo = new GridViewInfo { View = this }, Bounds = b,
				ButtonBounds = new Rectangle(b.X + 4 + g.Level * 16, b.Y + 2, 12, b.Height - 4)
			};
			info.GroupText = g.Column.Caption + ": " + info.value;
			var selected = (e.State & DataGridViewElementStates.Selected) != 0;
			info.Appearance.BackColor = selected ? Dgv.DefaultCellStyle.SelectionBackColor : Dgv.DefaultCellStyle.BackColor;
			info.Appearance.ForeColor = selected ? Dgv.DefaultCellStyle.SelectionForeColor : Dgv.DefaultCellStyle.ForeColor;
			var a = new RowObjectCustomDrawEventArgs { Info = info, Cache = new GraphicsCache(e.Graphics) };
			CustomDrawGroupRow?.Invoke(this, a);
			if (!a.Handled)
			{
				info.DrawBackground();
				ObjectPainter.DrawObject(a.Cache, info.CreatePainter(), info);
			}
			e.Handled = true;
		}

		internal void Changed(bool structure)
		{
			if (structure) structureDirty = true; else lookDirty = true;
			if (updateLock == 0) Flush();
		}

		void Flush()
		{
			if (structureDirty) Rebuild();
			else if (lookDirty) ApplyLook();
		}

		internal void Rebuild()
		{
			if (grid == null || initializing || grid.initializing || updateLock > 0) { structureDirty = true; return; }
			structureDirty = false;
			syncing = true;
			try
			{
				Dgv.Columns.Clear();
				foreach (var c in Columns)
				{
					DataGridViewColumn dc;
					if (c.ColumnEdit is RepositoryItemCheckEdit) dc = new DataGridViewCheckBoxColumn();
					else if (c.ColumnEdit is RepositoryItemImageComboBox) dc = new DataGridViewImageColumn { DefaultCellStyle = { NullValue = null } };
					else dc = new DataGridViewTextBoxColumn();
					dc.Tag = c;
					dc.SortMode = DataGridViewColumnSortMode.Programmatic;
					c.cell = dc;
					Dgv.Columns.Add(dc);
				}
			}
			finally { syncing = false; }
			ApplyLook();
			LoadRows();
		}

		void ApplyLook()
		{
			if (grid == null || initializing || grid.initializing || updateLock > 0) { lookDirty = true; return; }
			lookDirty = false;
			syncing = true;
			try
			{
				Dgv.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
				var shown = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ThenBy(c => c.AbsoluteIndex).ToList();
				for (int n = 0; n < shown.Count; n++) shown[n].SetFromGrid(n, shown[n].Width);
				int d = 0;
				foreach (var c in shown.Concat(Columns.Where(x => !x.Visible)))
				{
					var dc = c.cell;
					if (dc == null) continue;
					dc.HeaderText = c.Caption;
					dc.ToolTipText = c.ToolTip;
					dc.MinimumWidth = Math.Max(2, c.MinWidth);
					dc.Width = Math.Max(dc.MinimumWidth, c.Width);
					dc.Visible = c.Visible;
					dc.DisplayIndex = d;
					// Mono renumbers after a move and may leave the column behind the one it displaced: that one moves on
					if (dc.DisplayIndex != d) Dgv.Columns.Cast<DataGridViewColumn>().First(x => x.DisplayIndex == d).DisplayIndex = d + 2;
					d++;
					var s = sorting.FirstOrDefault(x => x.Column == c);
					dc.HeaderCell.SortGlyphDirection = s == null ? SortOrder.None : s.SortOrder == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.Ascending;
				}
				if (grid.ToolTipController != null) Dgv.ShowCellToolTips = false;
			}
			finally { syncing = false; }
			Layout?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Takes back widths and order the user changed in the grid.</summary>
		void FromGrid()
		{
			foreach (DataGridViewColumn dc in Dgv.Columns)
				if (dc.Visible) ((GridColumn)dc.Tag).SetFromGrid(dc.DisplayIndex, dc.Width);
			Layout?.Invoke(this, EventArgs.Empty);
		}

		void LoadRows()
		{
			if (grid == null || initializing || grid.initializing || updateLock > 0 || dataLock > 0) return;
			var focusedRow = GetFocusedRow();
			var focusedGroup = IsGroupRow(FocusedRowHandle) ? groups[-1 - FocusedRowHandle] : null;
			var prev = FocusedRowHandle;
			var ds = grid.DataSource;
			source = (ds == null ? null : ListBindingHelper.GetList(ds) as IList) ?? new object[0];
			if (!ReferenceEquals(source, watched))
			{
				if (watched != null) watched.ListChanged -= OnListChanged;
				watched = source as IBindingList;
				if (watched != null) watched.ListChanged += OnListChanged;
			}
			order = Enumerable.Range(0, source.Count).ToList();
			var keys = grouped.Select(c => new GridColumnSortInfo(c, ColumnSortOrder.Ascending)).Concat(sorting.Where(s => !grouped.Contains(s.Column))).ToList();
			object[][] vals = null;
			if (keys.Count > 0)
			{
				vals = keys.Select(k => order.Select(i => Value(i, k.Column)).ToArray()).ToArray();
				order.Sort((a, b) =>
				{
					for (int k = 0; k < keys.Count; k++)
					{
						var r = Compare(vals[k][a], vals[k][b]);
						if (r != 0) return keys[k].SortOrder == ColumnSortOrder.Descending ? -r : r;
					}
					return a.CompareTo(b);
				});
			}
			// a group row above the first row of each level whose value changes (grouped columns lead the keys)
			groups.Clear();
			rows = new List<int>(order.Count);
			for (int n = 0; n < order.Count; n++)
			{
				int l = 0;
				if (n > 0) while (l < grouped.Count && Compare(vals[l][order[n]], vals[l][order[n - 1]]) == 0) l++;
				for (; l < grouped.Count; l++)
				{
					groups.Add(new GroupRow { Column = grouped[l], Value = vals[l][order[n]], Level = l, First = n });
					rows.Add(-groups.Count);
				}
				rows.Add(n);
			}
			syncing = true;
			try
			{
				if (Dgv.Columns.Count > 0 && Dgv.RowCount != rows.Count) Dgv.RowCount = rows.Count;
				var h = focusedRow == null ? -1 : FindRow(focusedRow);
				var g = focusedGroup == null ? -1 : groups.FindIndex(x => x.Column == focusedGroup.Column && Compare(x.Value, focusedGroup.Value) == 0);
				var want = g >= 0 ? -1 - g : h >= 0 ? h : rows.Count > 0 ? rows[0] : InvalidRowHandle;
				if (want != FocusedRowHandle) Focus(want);
			}
			finally { syncing = false; }
			Dgv.Invalidate();
			if (prev != FocusedRowHandle || !ReferenceEquals(lastFocusedRow, GetFocusedRow())) CheckFocus(true);
		}

		static int Compare(object a, object b)
		{
			if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
			if (a.GetType() == b.GetType() && a is IComparable ca) return ca.CompareTo(b);
			return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
		}

		void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (dataLock > 0) return;
			if (e.ListChangedType == ListChangedType.ItemChanged)
				Dgv.Invalidate();
			else
				LoadRows();
		}

		void CheckFocus(bool force = false)
		{
			var h = FocusedRowHandle;
			if (h == lastFocused && !force) return;
			lastFocused = h;
			lastFocusedRow = GetFocusedRow();
			FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(h));
			// single row selection: the focused row is the selected one
			SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
		}

		void Focus(int h)
		{
			var first = Dgv.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).FirstOrDefault();
			var i = At(h);
			if (i >= 0 && first != null)
				Dgv.CurrentCell = Dgv[first.Index, i];
			else if (i < 0)
				Dgv.CurrentCell = null;
		}

		public int FocusedRowHandle
		{
			get => Dgv?.CurrentCell != null ? Handle(Dgv.CurrentCell.RowIndex) : InvalidRowHandle;
			set
			{
				if (grid == null) return;
				Focus(value);
				MakeRowVisible(value);
			}
		}

		public GridColumn FocusedColumn => Dgv?.CurrentCell == null ? null : Col(Dgv.CurrentCell.ColumnIndex);

		public object GetRow(int rowHandle) => Ok(rowHandle) ? source[order[rowHandle]] : null;
		public object GetFocusedRow() => GetRow(FocusedRowHandle);
		public object GetRowCellValue(int rowHandle, GridColumn column) => Ok(rowHandle) && column != null ? Value(order[rowHandle], column) : null;
		public string GetRowCellDisplayText(int rowHandle, GridColumn column) => Ok(rowHandle) && column != null ? Text(rowHandle, column, GetRowCellValue(rowHandle, column)) : "";
		public int DataRowCount => order.Count;
		/// <summary>
		/// Counts only data rows here. DevExpress's RowCount also counts visible group rows, so
		/// once grouping is on it is larger than DataRowCount.
		/// </summary>
		public int RowCount => order.Count;
		public int SelectedRowsCount => GetSelectedRows().Length;
		public bool IsGroupRow(int rowHandle) => rowHandle < 0 && -1 - rowHandle < groups.Count;
		public bool IsDataRow(int rowHandle) => Ok(rowHandle);

		public int FindRow(object row)
		{
			var h = order.FindIndex(i => Equals(source[i], row));
			return h < 0 ? InvalidRowHandle : h;
		}

		public int LocateByValue(string fieldName, object value)
		{
			var h = order.FindIndex(i => Equals(Members.Get(source[i], fieldName), value));
			return h < 0 ? InvalidRowHandle : h;
		}

		/// <summary>Single row selection: the focused row is the selected one (the grid's own selection moves after CurrentCellChanged).</summary>
		public int[] GetSelectedRows() => FocusedRowHandle != InvalidRowHandle ? new[] { FocusedRowHandle } : new int[0];
		public void SelectRow(int rowHandle) { if (At(rowHandle) >= 0) Dgv.Rows[At(rowHandle)].Selected = true; }
		public void ClearSelection() => Dgv?.ClearSelection();

		public void MakeRowVisible(int rowHandle)
		{
			if (At(rowHandle) < 0 || IsRowVisible(rowHandle) == RowVisibleState.Visible) return;
			Dgv.FirstDisplayedScrollingRowIndex = At(rowHandle);
		}

		public RowVisibleState IsRowVisible(int rowHandle)
		{
			var i = At(rowHandle);
			if (i < 0 || Dgv.FirstDisplayedScrollingRowIndex < 0) return RowVisibleState.Hidden;
			var first = Dgv.FirstDisplayedScrollingRowIndex;
			return i >= first && i < first + Dgv.DisplayedRowCount(true) ? RowVisibleState.Visible : RowVisibleState.Hidden;
		}

		public void RefreshRow(int rowHandle) { if (At(rowHandle) >= 0) Dgv.InvalidateRow(At(rowHandle)); }
		public void RefreshRowCell(int rowHandle, GridColumn column) { if (At(rowHandle) >= 0 && column?.cell?.DataGridView != null) Dgv.InvalidateCell(column.cell.Index, At(rowHandle)); }
		public void RefreshData() => LoadRows();
		public void PostEditor() => Dgv?.CommitEdit(DataGridViewDataErrorContexts.Commit);

		/// <summary>
		/// Only data cells and group rows are recognised here. Headers and empty space give HitTest
		/// None with InvalidRowHandle, whereas DevExpress also reports column headers and other
		/// elements.
		/// </summary>
		public GridHitInfo CalcHitInfo(Point pt)
		{
			var info = new GridHitInfo();
			if (Dgv == null) return info;
			var p = Dgv.PointToClient(grid.PointToScreen(pt));
			var ht = Dgv.HitTest(p.X, p.Y);
			var h = ht.Type == DataGridViewHitTestType.Cell ? Handle(ht.RowIndex) : InvalidRowHandle;
			if (h == InvalidRowHandle) return info;
			info.RowHandle = h;
			info.Column = IsGroupRow(h) ? null : Col(ht.ColumnIndex);
			info.HitTest = IsGroupRow(h) ? GridHitTest.GroupRow : GridHitTest.RowCell;
			return info;
		}

		public void BestFitColumns()
		{
			if (Dgv == null || Dgv.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill) return;
			Dgv.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
			FromGrid();
		}

		internal void GroupBy(GridColumn c)
		{
			if (!grouped.Contains(c)) grouped.Add(c);
			ApplyLook();
			LoadRows();
		}

		public void ClearGrouping()
		{
			grouped.Clear();
			LoadRows();
		}

		public void ClearSorting()
		{
			sorting.Clear();
			ApplyLook();
			LoadRows();
		}

		/// <summary>
		/// A left click sorts by the clicked column alone, switching to descending only when that
		/// column was already the single ascending key. DevExpress also adds sort columns with
		/// Shift+click and clears a sort with Ctrl+click, which this stub does not do.
		/// </summary>
		void SortByUser(GridColumn c)
		{
			var desc = sorting.Count == 1 && sorting[0].Column == c && sorting[0].SortOrder == ColumnSortOrder.Ascending;
			sorting.Clear();
			sorting.Add(new GridColumnSortInfo(c, desc ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending));
			ApplyLook();
			LoadRows();
		}

		public void BeginUpdate() => updateLock++;

		public void EndUpdate()
		{
			if (updateLock > 0 && --updateLock == 0)
			{
				if (structureDirty) Rebuild();
				else { ApplyLook(); LoadRows(); }
			}
		}

		public void BeginDataUpdate() => dataLock++;

		public void EndDataUpdate()
		{
			if (dataLock > 0 && --dataLock == 0) LoadRows();
		}

		/// <summary>Saves column visibility, order, width, sorting and grouping by field name.</summary>
		public void SaveLayoutToXml(string path)
		{
			var doc = new XmlDocument();
			var root = doc.AppendChild(doc.CreateElement("GridLayout"));
			foreach (var c in Columns)
			{
				var e = (XmlElement)root.AppendChild(doc.CreateElement("Column"));
				e.SetAttribute("Field", c.FieldName);
				e.SetAttribute("Visible", c.Visible ? "1" : "0");
				e.SetAttribute("Index", c.VisibleIndex.ToString());
				e.SetAttribute("Width", c.Width.ToString());
			}
			foreach (var s in sorting)
			{
				var e = (XmlElement)root.AppendChild(doc.CreateElement("Sort"));
				e.SetAttribute("Field", s.Column.FieldName);
				e.SetAttribute("Order", s.SortOrder.ToString());
			}
			foreach (var g in grouped)
				((XmlElement)root.AppendChild(doc.CreateElement("Group"))).SetAttribute("Field", g.FieldName);
			doc.Save(path);
		}

		/// <summary>
		/// Reads only the format written by SaveLayoutToXml. Elements whose Field matches no column
		/// are skipped, and the whole restore runs under BeginUpdate, so the view rebuilds once at
		/// EndUpdate.
		/// </summary>
		public void RestoreLayoutFromXml(string path)
		{
			var doc = new XmlDocument();
			doc.Load(path);
			BeginUpdate();
			sorting.Clear();
			grouped.Clear();
			foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				var c = Columns[e.GetAttribute("Field")];
				if (c == null) continue;
				if (e.Name == "Column")
				{
					c.Width = int.Parse(e.GetAttribute("Width"));
					c.VisibleIndex = e.GetAttribute("Visible") == "1" ? int.Parse(e.GetAttribute("Index")) : -1;
				}
				else if (e.Name == "Sort")
					sorting.Add(new GridColumnSortInfo(c, (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), e.GetAttribute("Order"))));
				else if (e.Name == "Group")
					grouped.Add(c);
			}
			EndUpdate();
		}

		class GroupRow
		{
			public GridColumn Column;
			public object Value;
			public int Level, First;
		}

		public void BeginInit() => initializing = true;

		public void EndInit()
		{
			initializing = false;
			sorting.AddRange(SortInfo.Where(s => !sorting.Contains(s)));
			Rebuild();
		}
	}
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	public enum GridHitTest { None, RowCell, GroupRow }

	public class GridHitInfo
	{
		public int RowHandle { get; internal set; } = GridView.InvalidRowHandle;
		public GridColumn Column { get; internal set; }
		public GridHitTest HitTest { get; internal set; }
		public bool InRowCell => HitTest == GridHitTest.RowCell;
		public bool InRow => InRowCell || InGroupRow;
		public bool InDataRow => InRowCell;
		public bool InGroupRow => HitTest == GridHitTest.GroupRow;
	}

	public class GridViewInfo
	{
		public GridView View { get; set; }
	}

	/// <summary>A group row being drawn: drawn as its background and GroupText after the button (no button is drawn, none collapses); its editor info is the value's text.</summary>
	public class GridGroupRowInfo : ObjectInfoArgs
	{
		readonly DataGridView grid;
		readonly Graphics graphics;
		internal readonly string value;

		internal GridGroupRowInfo(DataGridView grid, Graphics graphics, string value) { this.grid = grid; this.graphics = graphics; this.value = value; }

		public string GroupText { get; set; }
		public Rectangle ButtonBounds { get; set; }
		public Rectangle Bounds { get; set; }
		public GridColumn Column { get; set; }
		public GridViewInfo ViewInfo { get; set; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public ObjectInfoArgs EditorInfo { get; set; }
		public void CreateEditorInfo(Rectangle bounds, Color foreColor) => EditorInfo = new TextInfo(value, grid.Font, bounds, foreColor);
		public ObjectPainter CreatePainter() => new ObjectPainter();

		internal void DrawBackground()
		{
			using (var b = new SolidBrush(Appearance.BackColor)) graphics.FillRectangle(b, Bounds);
			using (var p = new Pen(grid.GridColor)) graphics.DrawLine(p, Bounds.Left, Bounds.Bottom - 1, Bounds.Right, Bounds.Bottom - 1);
		}

		internal override void Draw(GraphicsCache cache) =>
			new TextInfo((GroupText ?? "").Replace("[#image]", ""), grid.Font, Rectangle.FromLTRB(ButtonBounds.Right + 4, Bounds.Top, Bounds.Right, Bounds.Bottom), Appearance.GetForeColor()).Draw(cache);
	}

	class TextInfo : ObjectInfoArgs
	{
		readonly string text;
		readonly Font font;
		readonly Rectangle bounds;
		readonly Color color;

		internal TextInfo(string text, Font font, Rectangle bounds, Color color) { this.text = text; this.font = font; this.bounds = bounds; this.color = color; }

		internal override void Draw(GraphicsCache cache) =>
			TextRenderer.DrawText(cache.Graphics, text, font, bounds, color, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
	}
}

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
	public class GroupRowPainter : ObjectPainter
	{
		public void DrawGroupRowBackground(ObjectInfoArgs e) => (e as GridGroupRowInfo)?.DrawBackground();
	}

	public class GridElementsPainter
	{
		public GroupRowPainter GroupRow { get; } = new GroupRowPainter();
	}

	public class GridPainter
	{
		public GridPainter(GridView view) { }
		public GridElementsPainter ElementsPainter { get; } = new GridElementsPainter();
	}
}
