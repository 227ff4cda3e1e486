// Stands in for DevExpress: DevExpress.XtraLayout, .XtraDataLayout and .XtraTab (captioned layout panel, header-optional tab control).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils
{
	public struct Padding
	{
		/// <summary>
		/// The constructor ignores all four values in this stub, unlike DevExpress, where the
		/// Padding keeps them as its Left, Right, Top and Bottom sides.
		/// </summary>
		public Padding(int left, int right, int top, int bottom) { }
	}
}

namespace DevExpress.XtraLayout
{
	public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }
	public enum TextAlignModeItem { UseParentOptions, CustomSize, AutoSize }

	public class BaseLayoutItem : Component, ISupportInitialize
	{
		bool enabled = true;
		string text;

		internal LayoutControlGroup parent;
		public string Name { get; set; }
		public Point Location { get; set; }
		public Size Size { get; set; }
		public Size TextSize { get; set; }
		public Size MinSize { get; set; }
		public Size MaxSize { get; set; }
		public SizeConstraintsType SizeConstraintsType { get; set; }
		public bool TextVisible { get; set; } = true;
		public string CustomizationFormText { get; set; }
		public string Text { get => text; set { text = value; Apply(); } }
		public bool Enabled { get => enabled; set { enabled = value; Apply(); } }

		internal bool EffectiveEnabled => enabled && (parent?.EffectiveEnabled ?? true);
		internal LayoutControl Owner => parent?.Owner;
		internal virtual void Apply() { }

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class EmptySpaceItem : BaseLayoutItem
	{
		public bool AllowHotTrack { get; set; }
	}

	/// <summary>Editor with its caption label, placed left of the control.</summary>
	public class LayoutControlItem : BaseLayoutItem
	{
		internal Label label;

		public Control Control { get; set; }
		public ContentAlignment ControlAlignment { get; set; }
		public TextAlignModeItem TextAlignMode { get; set; }
		public int TextToControlDistance { get; set; } = 5;

		internal override void Apply()
		{
			var on = EffectiveEnabled;
			if (Control != null) Control.Enabled = on;
			if (label != null)
			{
				label.Enabled = on;
				label.Text = Text;
			}
		}
	}

	public class LayoutGroupItemCollection : IEnumerable<BaseLayoutItem>
	{
		readonly List<BaseLayoutItem> list = new List<BaseLayoutItem>();
		readonly LayoutControlGroup group;
		internal LayoutGroupItemCollection(LayoutControlGroup group) { this.group = group; }

		public void AddRange(BaseLayoutItem[] items)
		{
			foreach (var i in items)
			{
				i.parent = group;
				list.Add(i);
			}
		}

		public IEnumerator<BaseLayoutItem> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}

	/// <summary>Group of items; Enabled passes down to every item, Text is drawn as a frame caption.</summary>
	public class LayoutControlGroup : BaseLayoutItem
	{
		internal LayoutControl owner;

		public LayoutControlGroup() { Items = new LayoutGroupItemCollection(this); }

		public LayoutGroupItemCollection Items { get; }
		public bool GroupBordersVisible { get; set; } = true;
		public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
		/// <summary>
		/// Padding and Spacing are stored here but never used for placement in this stub, unlike
		/// DevExpress, which indents the group's items by them.
		/// </summary>
		public Utils.Padding Padding { get; set; }
		public Utils.Padding Spacing { get; set; }

		internal new LayoutControl Owner => owner ?? parent?.Owner;

		internal IEnumerable<BaseLayoutItem> All => Items.SelectMany(i => new[] { i }.Concat(i is LayoutControlGroup g ? g.All : Enumerable.Empty<BaseLayoutItem>()));

		internal override void Apply()
		{
			foreach (var i in Items) i.Apply();
			Owner?.Invalidate();
		}

		internal Rectangle Frame()
		{
			var parts = All.OfType<LayoutControlItem>().SelectMany(i => new Control[] { i.Control, i.label }).Where(c => c != null && c.Visible).ToList();
			if (parts.Count == 0) return Rectangle.Empty;
			var r = parts.Select(c => c.Bounds).Aggregate(Rectangle.Union);
			return Rectangle.FromLTRB(r.Left - 6, r.Top - 18, r.Right + 6, r.Bottom + 6);
		}
	}

	public class OptionsCustomizationForm
	{
		public Rectangle? DesignTimeCustomizationFormPositionAndSize { get; set; }
	}

	/// <summary>Panel whose children keep their designer bounds; EndInit adds a caption label left of every captioned item.</summary>
	public class LayoutControl : Panel, ISupportInitialize
	{
		LayoutControlGroup root;

		public LayoutControlGroup Root
		{
			get => root;
			set { root = value; if (value != null) value.owner = this; }
		}

		public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

		public void BeginInit() { }

		public void EndInit()
		{
			if (root == null) return;
			foreach (var item in root.All.OfType<LayoutControlItem>())
			{
				item.label?.Dispose();
				item.label = null;
				var c = item.Control;
				if (c == null || !item.TextVisible || string.IsNullOrEmpty(item.Text)) continue;
				item.label = new Label
				{
					AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true,
					Bounds = new Rectangle(c.Left - item.TextToControlDistance - item.TextSize.Width, c.Top, item.TextSize.Width, Math.Max(c.Height, item.TextSize.Height))
				};
				c.VisibleChanged += (s, e) => { if (item.label != null) item.label.Visible = c.Visible; };
				Controls.Add(item.label);
			}
			root.Apply();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (root == null) return;
			foreach (var g in root.All.OfType<LayoutControlGroup>().Where(x => x.GroupBordersVisible))
			{
				var r = g.Frame();
				if (r.IsEmpty) continue;
				ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
				if (g.TextVisible && !string.IsNullOrEmpty(g.Text))
					TextRenderer.DrawText(e.Graphics, g.Text, Font, new Point(r.Left + 4, r.Top + 2), g.EffectiveEnabled ? ForeColor : SystemColors.GrayText);
			}
		}
	}
}

namespace DevExpress.XtraDataLayout
{
	public class DataLayoutControl : DevExpress.XtraLayout.LayoutControl { }
}

namespace DevExpress.XtraTab
{
	public class PageAppearance
	{
		public AppearanceObject PageClient { get; } = new AppearanceObject();
	}

	public class XtraTabPage : Panel
	{
		public PageAppearance Appearance { get; } = new PageAppearance();
	}

	/// <summary>
	/// These event arguments carry no pages in this stub, unlike DevExpress, whose
	/// TabPageChangedEventArgs exposes the newly selected page and the previous one.
	/// </summary>
	public class TabPageChangedEventArgs : EventArgs { }
	public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

	public class XtraTabPageCollection : IEnumerable<XtraTabPage>
	{
		readonly List<XtraTabPage> list = new List<XtraTabPage>();
		readonly XtraTabControl owner;
		internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }

		public void Add(XtraTabPage page)
		{
			list.Add(page);
			owner.Added(page);
		}

		public void AddRange(XtraTabPage[] pages)
		{
			foreach (var p in pages) Add(p);
		}

		public IEnumerator<XtraTabPage> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}

	/// <summary>Shows the selected page only; headers are a ToolStrip of page buttons unless ShowTabHeader is False.</summary>
	public class XtraTabControl : Control, ISupportInitialize
	{
		readonly ToolStrip header = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
		XtraTabPage selected;
		DefaultBoolean showHeader;

		public XtraTabControl()
		{
			TabPages = new XtraTabPageCollection(this);
			Controls.Add(header);
		}

		public XtraTabPageCollection TabPages { get; }
		public event TabPageChangedEventHandler SelectedPageChanged;

		public DefaultBoolean ShowTabHeader
		{
			get => showHeader;
			set { showHeader = value; header.Visible = value != DefaultBoolean.False; }
		}

		public XtraTabPage SelectedTabPage
		{
			get => selected;
			set
			{
				if (value == selected) return;
				selected = value;
				ShowSelected();
				SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs());
			}
		}

		internal void Added(XtraTabPage page)
		{
			page.Dock = DockStyle.Fill;
			page.Visible = false;
			if (!Controls.Contains(page)) Controls.Add(page);
			page.TextChanged += (s, e) => BuildHeader();
			if (selected == null) selected = page;
			BuildHeader();
			ShowSelected();
		}

		void BuildHeader()
		{
			header.Items.Clear();
			foreach (var p in TabPages)
			{
				var page = p;
				var b = new ToolStripButton(p.Text) { Checked = p == selected };
				b.Click += (s, e) => SelectedTabPage = page;
				header.Items.Add(b);
			}
		}

		void ShowSelected()
		{
			foreach (var p in TabPages) p.Visible = p == selected;
			selected?.BringToFront();
			foreach (ToolStripButton b in header.Items) b.Checked = b.Text == selected?.Text;
		}

		public void BeginInit() { }
		public void EndInit() => BuildHeader();
	}
}
