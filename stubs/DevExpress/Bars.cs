// Stands in for DevExpress: DevExpress.XtraBars and .XtraBars.Docking (bar manager, bars, items, popup menus) on MenuStrip/ToolStrip/ContextMenuStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
	public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
	public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
	[Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
	public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
	public enum BarLinkUserDefines { None = 0, KeyTip = 0x100 }
	public enum MenuDrawMode { Default, SmallImagesText, LargeImagesText, LargeImagesTextDescription }

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
		public BarItem Item { get; }
		public BarItemLink Link { get; }
	}
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class BarShortcut
	{
		public BarShortcut(Keys key) { Key = key; }
		public Keys Key { get; }
	}

	public class BarManagerCategory
	{
		/// <summary>
		/// The name and guid are discarded and the category keeps nothing, unlike DevExpress, where
		/// a BarManagerCategory exposes them as its Name and Guid.
		/// </summary>
		public BarManagerCategory(string name, Guid guid) { }
	}

	public class BarItemAppearances
	{
		public AppearanceObject Normal { get; } = new AppearanceObject();
	}

	/// <summary>A command shown as one ToolStripItem in every menu or bar that links it.</summary>
	public class BarItem : Component
	{
		internal readonly List<ToolStripItem> views = new List<ToolStripItem>();
		string caption, hint, description;
		bool enabled = true;
		BarItemVisibility visibility;
		Image largeGlyph;

		public BarItem()
		{
			ImageOptions.Changed += Update;
			ItemAppearance.Normal.Changed += Update;
		}

		public BarManager Manager { get; internal set; }
		public string Name { get; set; }
		public int Id { get; set; }
		public Guid CategoryGuid { get; set; }
		public object Tag { get; set; }
		public string Caption { get => caption; set { caption = value; Update(); } }
		public string Hint { get => hint; set { hint = value; Update(); } }
		public string Description { get => description; set { description = value; Update(); } }
		public Image LargeGlyph { get => largeGlyph; set { largeGlyph = value; Update(); } }
		public bool Enabled { get => enabled; set { enabled = value; Update(); } }
		public BarItemVisibility Visibility { get => visibility; set { visibility = value; Update(); } }
		public ImageOptions ImageOptions { get; } = new ImageOptions();
		public BarItemAppearances ItemAppearance { get; } = new BarItemAppearances();
		public BarShortcut ItemShortcut { get; set; }
		public string ShortcutKeyDisplayString { get; set; }
		/// <summary>
		/// ShowItemShortcut is stored but never read, so a menu item shows its valid ItemShortcut
		/// whatever this holds, unlike DevExpress, where False hides the shortcut text.
		/// </summary>
		public DefaultBoolean ShowItemShortcut { get; set; }
		public int GroupIndex { get; set; }

		public event ItemClickEventHandler ItemClick;

		internal virtual BarItemLink CreateLink() => new BarItemLink(this);
		internal virtual bool IsChecked => false;
		internal virtual bool CaptionOnBar => true;

		internal virtual void Click(BarItemLink link) => RaiseItemClick(link);

		protected void RaiseItemClick(BarItemLink link)
		{
			var m = Manager;
			if (m != null) m.HighlightedLink = link;
			try { ItemClick?.Invoke(this, new ItemClickEventArgs(this, link)); }
			finally { if (m != null) m.HighlightedLink = null; }
		}

		internal void Update()
		{
			foreach (var v in views) Apply(v);
		}

		internal void Apply(ToolStripItem t)
		{
			var onBar = !(t.Owner is ToolStripDropDownMenu) && !(t.Owner is MenuStrip);
			t.Text = caption;
			t.Enabled = enabled;
			t.Available = visibility != BarItemVisibility.Never && visibility != BarItemVisibility.OnlyInCustomizing;
			t.ToolTipText = string.IsNullOrEmpty(description) ? hint : description;
			t.Image = largeGlyph ?? (onBar ? ImageOptions.LargeImage ?? ImageOptions.Image : ImageOptions.Image);
			if (onBar && t.Image != null) t.DisplayStyle = CaptionOnBar ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
			t.BackColor = ItemAppearance.Normal.BackColor;
			if (t is ToolStripMenuItem mi)
			{
				mi.Checked = IsChecked;
				mi.ShortcutKeyDisplayString = ShortcutKeyDisplayString;
				if (t.Owner is MenuStrip || t.OwnerItem != null)
				{
					var key = ItemShortcut?.Key ?? Keys.None;
					if (key != Keys.None && ToolStripManager.IsValidShortcut(key)) mi.ShortcutKeys = key;
				}
			}
			else if (t is ToolStripButton tb)
				tb.Checked = IsChecked;
		}
	}

	public class BarButtonItem : BarItem
	{
		BarButtonStyle style;
		bool down;

		public BarButtonItem() { }

		public BarButtonItem(BarManager manager, string caption)
		{
			Caption = caption;
			manager?.Items.Add(this);
		}

		public BarButtonStyle ButtonStyle { get => style; set { style = value; Update(); } }
		public bool ActAsDropDown { get; set; }
		public PopupMenu DropDownControl { get; set; }

		/// <summary>Pressed state of a Check-style button.</summary>
		public bool Down { get => down; set { down = value; Update(); } }

		internal override bool IsChecked => down;
		internal override BarItemLink CreateLink() => new BarButtonItemLink(this);

		internal override void Click(BarItemLink link)
		{
			if (style == BarButtonStyle.Check) Down = !down;
			base.Click(link);
		}
	}

	public class BarLargeButtonItem : BarButtonItem
	{
		public bool ShowCaptionOnBar { get; set; } = true;
		public DefaultBoolean CloseSubMenuOnClickMode { get; set; }
		internal override bool CaptionOnBar => ShowCaptionOnBar;
	}

	public class BarCheckItem : BarItem
	{
		bool isChecked;

		public BarCheckItem() { }

		public BarCheckItem(BarManager manager, bool check)
		{
			isChecked = check;
			manager?.Items.Add(this);
		}

		/// <summary>Setting it (by click or by code) raises CheckedChanged; GroupIndex other than 0 makes the group exclusive within one menu or bar.</summary>
		public bool Checked
		{
			get => isChecked;
			set
			{
				if (value == isChecked) return;
				isChecked = value;
				if (value && GroupIndex != 0 && Manager != null)
					foreach (var other in Manager.Items.OfType<BarCheckItem>().Where(x => x != this && x.GroupIndex == GroupIndex && x.views.Any(v => views.Any(w => w.Owner == v.Owner))))
						other.Checked = false;
				Update();
				CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
			}
		}

		public event ItemClickEventHandler CheckedChanged;
		internal override bool IsChecked => isChecked;

		internal override void Click(BarItemLink link)
		{
			Checked = GroupIndex != 0 || !isChecked;
			base.Click(link);
		}
	}

	public class BarToggleSwitchItem : BarItem
	{
		bool isChecked;

		public bool Checked
		{
			get => isChecked;
			set
			{
				if (value == isChecked) return;
				isChecked = value;
				Update();
				CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
			}
		}

		public event ItemClickEventHandler CheckedChanged;
		internal override bool IsChecked => isChecked;

		internal override void Click(BarItemLink link)
		{
			Checked = !isChecked;
			base.Click(link);
		}
	}

	public class BarSubItem : BarItem
	{
		public BarSubItem()
		{
			ItemLinks = new BarItemLinkCollection();
			LinksPersistInfo = new LinksInfo(ItemLinks);
		}

		public BarItemLinkCollection ItemLinks { get; }
		public LinksInfo LinksPersistInfo { get; }
		public event EventHandler Popup;
		internal void RaisePopup() => Popup?.Invoke(this, EventArgs.Empty);
	}

	public class BarItemLink
	{
		bool beginGroup;
		internal BarItemLinkCollection owner;
		internal ToolStripItem view;

		internal BarItemLink(BarItem item) { Item = item; }

		public BarItem Item { get; }
		public bool BeginGroup { get => beginGroup; set { beginGroup = value; owner?.Raise(); } }
		internal bool Visible = true;
	}

	public class BarButtonItemLink : BarItemLink
	{
		internal BarButtonItemLink(BarItem item) : base(item) { }

		/// <summary>Opens the drop-down menu of the link's button.</summary>
		public void ShowPopup()
		{
			if (view is ToolStripSplitButton split)
				split.ShowDropDown();
			else
				(Item as BarButtonItem)?.DropDownControl?.ShowPopup(Cursor.Position);
		}
	}

	public class BarItemLinkCollection : IEnumerable<BarItemLink>
	{
		readonly List<BarItemLink> list = new List<BarItemLink>();
		internal event Action Changed;
		internal void Raise() => Changed?.Invoke();

		internal BarItemLink Add(BarItemLink link)
		{
			link.owner = this;
			list.Add(link);
			Raise();
			return link;
		}

		public void Clear() { list.Clear(); Raise(); }
		public void Remove(BarItemLink link) { if (list.Remove(link)) Raise(); }
		public IEnumerator<BarItemLink> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}

	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item) : this(item, false) { }
		public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
		/// <summary>
		/// Only item, beginGroup and visible reach the link; caption, width, paint style and the
		/// key tips are dropped, which DevExpress applies to the link it creates.
		/// </summary>
		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed,
			int width, object keyTip, BarItemPaintStyle paintStyle, string keyTipText, string dropDownKeyTip)
			: this(item, beginGroup) { Visible = visible; }
		public BarItem Item { get; }
		public bool BeginGroup { get; }
		public bool Visible { get; } = true;
	}

	/// <summary>Designer list of links; adding turns each entry into a link of the owner.</summary>
	public class LinksInfo : List<LinkPersistInfo>
	{
		readonly BarItemLinkCollection links;
		internal LinksInfo(BarItemLinkCollection links) { this.links = links; }

		public new void AddRange(IEnumerable<LinkPersistInfo> infos)
		{
			foreach (var i in infos)
			{
				Add(i);
				var l = i.Item.CreateLink();
				l.BeginGroup = i.BeginGroup;
				l.Visible = i.Visible;
				links.Add(l);
			}
		}
	}

	/// <summary>
	/// These options are only stored and change nothing in how the bar's strip is built, unlike
	/// DevExpress, where for example UseWholeRow stretches the bar across its row and MultiLine
	/// wraps its items.
	/// </summary>
	public class OptionsBar
	{
		public bool AllowQuickCustomization { get; set; }
		public bool AllowRename { get; set; }
		public bool MultiLine { get; set; }
		public bool DisableClose { get; set; }
		public bool DisableCustomization { get; set; }
		public bool UseWholeRow { get; set; }
	}

	public class Bar
	{
		public Bar()
		{
			ItemLinks = new BarItemLinkCollection();
			LinksPersistInfo = new LinksInfo(ItemLinks);
		}

		public BarItemLinkCollection ItemLinks { get; }
		public LinksInfo LinksPersistInfo { get; }
		public string BarName { get; set; }
		public string Text { get; set; }
		public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
		/// <summary>
		/// CanDockStyle, DockCol, FloatLocation and Offset are kept but never read; of the
		/// placement settings, only DockStyle and DockRow affect where the bar appears.
		/// </summary>
		public BarCanDockStyle CanDockStyle { get; set; }
		public int DockCol { get; set; }
		public int DockRow { get; set; }
		public Point FloatLocation { get; set; }
		public int Offset { get; set; }
		public OptionsBar OptionsBar { get; } = new OptionsBar();
	}

	/// <summary>
	/// A plain Panel in this stub: BarManager.EndInit shrinks every dock control to zero thickness,
	/// and only the top one is grown again to hold its strips.
	/// </summary>
	public class BarDockControl : Panel
	{
		public BarManager Manager { get; set; }
	}

	public class BarManagerOptionsLayout
	{
		public bool AllowAddNewItems { get; set; }
	}

	public class BarItems : List<BarItem>
	{
		readonly BarManager manager;
		internal BarItems(BarManager manager) { this.manager = manager; }
		public new void Add(BarItem item) { item.Manager = manager; base.Add(item); }
		public new void AddRange(IEnumerable<BarItem> items) { foreach (var i in items) Add(i); }
	}

	public class BarPropertiesBar
	{
		public bool AllowLinkLighting { get; set; }
	}

	/// <summary>
	/// PropertiesBar and the ISupportInitialize calls do nothing here, unlike DevExpress, whose
	/// controller applies shared appearance settings to the bars and dock panels that use it.
	/// </summary>
	public class BarAndDockingController : Component, ISupportInitialize
	{
		public BarAndDockingController(IContainer container) { container?.Add(this); }
		public BarPropertiesBar PropertiesBar { get; } = new BarPropertiesBar();
		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>Builds the main menu (MenuStrip) and toolbars (ToolStrips) into the top dock control at EndInit; runs an item on its ItemShortcut while its form has the keyboard.</summary>
	public class BarManager : Component, ISupportInitialize, IMessageFilter
	{
		Keys ranKey;

		public BarManager(IContainer container)
		{
			container?.Add(this);
			Items = new BarItems(this);
		}

		public Control Form { get; set; }
		public List<Bar> Bars { get; } = new List<Bar>();
		public BarItems Items { get; }
		public Bar MainMenu { get; set; }
		public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
		/// <summary>
		/// Set only while ItemClick handlers run and reset to null afterwards, unlike DevExpress,
		/// where it follows the link currently under the pointer or keyboard.
		/// </summary>
		public BarItemLink HighlightedLink { get; internal set; }
		/// <summary>
		/// AllowCustomization and the other Allow flags are only stored, since this stub offers no
		/// runtime customization of bars, which DevExpress lets the user open.
		/// </summary>
		public bool AllowCustomization { get; set; }
		public bool AllowQuickCustomization { get; set; }
		public bool AllowShowToolbarsPopup { get; set; }
		public bool AllowMoveBarOnToolbar { get; set; }
		public List<BarManagerCategory> Categories { get; } = new List<BarManagerCategory>();
		public BarAndDockingController Controller { get; set; }
		public Docking.DockManager DockManager { get; set; }
		/// <summary>
		/// Never read; items get their images only from ImageOptions and LargeGlyph, not from an
		/// image list here.
		/// </summary>
		public object Images { get; set; }
		public int MaxItemId { get; set; }
		public BarManagerOptionsLayout OptionsLayout { get; } = new BarManagerOptionsLayout();
		public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();

		public void BeginInit() { }

		public void EndInit()
		{
			if (Form != null) Application.AddMessageFilter(this);
			var top = DockControls.FirstOrDefault(d => d.Dock == DockStyle.Top);
			foreach (var d in DockControls) d.Size = d.Dock == DockStyle.Left || d.Dock == DockStyle.Right ? new Size(0, d.Height) : new Size(d.Width, 0);
			if (top == null) return;
			// Only bars docked at Top become strips; Left, Right, Bottom, Standalone and floating
			// bars are never shown, unlike DevExpress, which docks bars on any side or floats
			// them.
			foreach (var bar in Bars.Where(b => b.DockStyle == BarDockStyle.Top).OrderByDescending(b => b.DockRow))
			{
				ToolStrip strip = bar == MainMenu ? new MenuStrip() : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
				strip.Dock = DockStyle.Top;
				strip.Text = bar.Text;
				Fill(strip.Items, bar.ItemLinks, strip is MenuStrip ? Kind.Menu : Kind.Bar);
				strip.SizeChanged += (s, e) => Fit(top);
				top.Controls.Add(strip);
				if (strip is MenuStrip ms && Form is Form f) f.MainMenuStrip = ms;
			}
			Fit(top);
		}

		public bool PreFilterMessage(ref Message m)
		{
			const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;
			var code = (Keys)(int)m.WParam;
			// the key's release is not for the window the item opened (a Mono button clicks on a Space it never saw pressed)
			if ((m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP) && code == ranKey) { ranKey = Keys.None; return true; }
			if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN || Control.FromHandle(m.HWnd)?.FindForm() != Form.FindForm()) return false;
			var item = Items.FirstOrDefault(i => i.ItemShortcut?.Key == (code | Control.ModifierKeys) && i.Enabled && i.Visibility != BarItemVisibility.Never);
			if (item == null) return false;
			ranKey = code;
			item.Click(null);
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Application.RemoveMessageFilter(this);
			base.Dispose(disposing);
		}

		static void Fit(Control top) => top.Height = top.Controls.Cast<Control>().Sum(c => c.Height);

		internal enum Kind { Menu, Bar, DropDown }

		internal static void Fill(ToolStripItemCollection items, BarItemLinkCollection links, Kind kind)
		{
			foreach (var old in items.OfType<ToolStripItem>().ToList())
			{
				(old.Tag as BarItem)?.views.Remove(old);
				items.Remove(old);
			}
			foreach (var link in links)
			{
				if (!link.Visible) continue;
				if (link.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
				var t = Make(link, kind);
				t.Tag = link.Item;
				items.Add(t);
				link.view = t;
				link.Item.views.Add(t);
				link.Item.Apply(t);
			}
		}

		static ToolStripItem Make(BarItemLink link, Kind kind)
		{
			var item = link.Item;
			if (item is BarSubItem sub)
			{
				var dd = kind == Kind.Bar ? (ToolStripDropDownItem)new ToolStripDropDownButton() : new ToolStripMenuItem();
				Fill(dd.DropDownItems, sub.ItemLinks, Kind.DropDown);
				dd.DropDownOpening += (s, e) => sub.RaisePopup();
				return dd;
			}
			if (item is BarButtonItem bb && bb.DropDownControl != null && kind == Kind.Bar)
			{
				if (bb.ActAsDropDown)
					return new ToolStripDropDownButton { DropDown = bb.DropDownControl.Strip };
				var split = new ToolStripSplitButton { DropDown = bb.DropDownControl.Strip };
				split.ButtonClick += (s, e) => item.Click(link);
				return split;
			}
			ToolStripItem t = kind == Kind.Bar ? (ToolStripItem)new ToolStripButton() : new ToolStripMenuItem();
			t.Click += (s, e) => item.Click(link);
			return t;
		}
	}

	/// <summary>Context menu on a ContextMenuStrip, rebuilt from its links after BeforePopup.</summary>
	public class PopupMenu : Component, ISupportInitialize
	{
		internal readonly ContextMenuStrip Strip = new ContextMenuStrip();

		public PopupMenu(IContainer container)
		{
			container?.Add(this);
			ItemLinks = new BarItemLinkCollection();
			LinksPersistInfo = new LinksInfo(ItemLinks);
			ItemLinks.Changed += () => { if (!Strip.Visible) BarManager.Fill(Strip.Items, ItemLinks, BarManager.Kind.DropDown); };
			Strip.Opening += (s, e) =>
			{
				var a = new CancelEventArgs();
				BeforePopup?.Invoke(this, a);
				BarManager.Fill(Strip.Items, ItemLinks, BarManager.Kind.DropDown);
				e.Cancel = a.Cancel || Strip.Items.Count == 0;
			};
		}

		public BarItemLinkCollection ItemLinks { get; }
		public LinksInfo LinksPersistInfo { get; }
		public BarManager Manager { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Stored but ignored; the ContextMenuStrip always draws its items the same way.
		/// </summary>
		public MenuDrawMode MenuDrawMode { get; set; }
		public event CancelEventHandler BeforePopup;

		public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item.CreateLink());
		public void ShowPopup(Point screenPoint) => Strip.Show(screenPoint);

		public void BeginInit() { }
		public void EndInit() { }

		protected override void Dispose(bool disposing)
		{
			if (disposing) Strip.Dispose();
			base.Dispose(disposing);
		}
	}
}

namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// This DockManager only holds its settings: it creates no dock panels and its BeginInit and
	/// EndInit do nothing, unlike DevExpress, whose DockManager creates and arranges dock panels on
	/// the form.
	/// </summary>
	public class DockManager : Component, ISupportInitialize
	{
		public DockManager(IContainer container) { container?.Add(this); }
		public BarAndDockingController Controller { get; set; }
		public ContainerControl Form { get; set; }
		public object MenuManager { get; set; }
		public List<string> TopZIndexControls { get; } = new List<string>();
		public void BeginInit() { }
		public void EndInit() { }
	}
}
