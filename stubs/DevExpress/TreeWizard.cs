// Stands in for DevExpress: DevExpress.XtraTreeList (on TreeView), DevExpress.XtraWizard (page flow with Back/Next/Finish) and DevExpress.XtraNavBar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Nodes
{
	public class TreeListNode
	{
		internal readonly TreeNode node;

		internal TreeListNode(TreeNode node, int id) { this.node = node; Id = id; node.Tag = this; }

		public int Id { get; }
		public object Tag { get; set; }
		public int Level => node.Level;
		public bool Focused => node.TreeView != null && node.TreeView.SelectedNode == node;
		public TreeListNodes Nodes => new TreeListNodes(node.Nodes);
	}

	public class TreeListNodes : IEnumerable<TreeListNode>
	{
		readonly TreeNodeCollection nodes;
		internal TreeListNodes(TreeNodeCollection nodes) { this.nodes = nodes; }

		public int Count => nodes.Count;
		public TreeListNode this[int index] => (TreeListNode)nodes[index].Tag;

		/// <summary>Removes the node from whichever parent holds it.</summary>
		public void Remove(TreeListNode node) => node?.node.Remove();

		public IEnumerator<TreeListNode> GetEnumerator() => nodes.Cast<TreeNode>().Select(n => (TreeListNode)n.Tag).GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

namespace DevExpress.XtraTreeList.Columns
{
	public class TreeListOptionsColumn
	{
		public bool AllowMoveToCustomizationForm { get; set; }
		public bool AllowSize { get; set; }
		public bool AllowSort { get; set; }
	}

	public class TreeListColumn
	{
		public string Caption { get; set; }
		public string FieldName { get; set; }
		public int MinWidth { get; set; }
		public string Name { get; set; }
		public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
		public ShowButtonModeEnum ShowButtonMode { get; set; }
		public Type UnboundDataType { get; set; }
		public bool Visible { get; set; }
		public int VisibleIndex { get; set; }
		public int Width { get; set; }
	}
}

namespace DevExpress.XtraTreeList
{
	public enum DrawFocusRectStyle { None, RowFocus, CellFocus, RowFullFocus }
	public enum NodeCheckBoxStyle { Default, None, Check, Radio }
	public enum ShowFilterPanelMode { Default, ShowAlways, Never }
	public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
	public enum TreeListViewStyle { Default, TreeList, TreeView }

	/// <summary>
	/// Holds only the CanCollapse flag in this stub, unlike DevExpress, where the arguments also
	/// name the node about to collapse.
	/// </summary>
	public class BeforeCollapseEventArgs : EventArgs
	{
		public bool CanCollapse { get; set; } = true;
	}
	public delegate void BeforeCollapseEventHandler(object sender, BeforeCollapseEventArgs e);

	/// <summary>
	/// Only the new node is passed in this stub, unlike DevExpress, whose arguments also carry the
	/// previously focused node as OldNode.
	/// </summary>
	public class FocusedNodeChangedEventArgs : EventArgs
	{
		internal FocusedNodeChangedEventArgs(TreeListNode node) { Node = node; }
		public TreeListNode Node { get; }
	}
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

	public class GetCustomNodeCellStyleEventArgs : EventArgs
	{
		public TreeListNode Node { get; set; }
		public TreeListColumn Column { get; set; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}
	public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

	public class TreeListAppearanceCollection
	{
		public AppearanceObject SelectedRow { get; } = new AppearanceObject();
	}

	public class TreeListOptionsBehavior
	{
		public bool Editable { get; set; }
		public bool ReadOnly { get; set; }
	}

	public class TreeListOptionsView
	{
		public bool AutoWidth { get; set; }
		public DrawFocusRectStyle FocusRectStyle { get; set; }
		public NodeCheckBoxStyle RootCheckBoxStyle { get; set; }
		public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
		public DefaultBoolean ShowTreeLines { get; set; }
	}

	public class TreeListColumnCollection : List<TreeListColumn> { }

	/// <summary>Navigation tree on a TreeView: nodes appended by parent id, focus and collapse events.</summary>
	public class TreeList : TreeView, ISupportInitialize
	{
		readonly List<TreeListNode> appended = new List<TreeListNode>();
		TreeListNode lastFocused;

		public TreeList()
		{
			HideSelection = false;
			Nodes = new TreeListNodes(base.Nodes);
		}

		public new TreeListNodes Nodes { get; }
		public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
		public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
		public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
		public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
		public TreeListColumn TreeViewColumn { get; set; }
		public TreeListColumn AutoFillColumn { get; set; }
		public int FixedLineWidth { get; set; }
		public int HorzScrollStep { get; set; }
		public int MinWidth { get; set; }
		public ShowButtonModeEnum ShowButtonMode { get; set; }
		public int TreeLevelWidth { get; set; }
		public TreeListViewStyle ViewStyle { get; set; }

		public new event BeforeCollapseEventHandler BeforeCollapse;
		public event FocusedNodeChangedEventHandler FocusedNodeChanged;
		/// <summary>
		/// Never raised in this stub, unlike DevExpress, which raises it for each cell it paints so
		/// that a handler can change that cell's appearance.
		/// </summary>
		public event GetCustomNodeCellStyleEventHandler NodeCellStyle;

		/// <summary>
		/// Unbound loading maps onto TreeView.BeginUpdate and EndUpdate here, so it only suspends
		/// redrawing while nodes are appended.
		/// </summary>
		public void BeginUnboundLoad() => BeginUpdate();
		public void EndUnboundLoad() => EndUpdate();

		public TreeListNode AppendNode(object nodeData, int parentNodeId) => AppendNode(nodeData, parentNodeId, null);

		/// <summary>parentNodeId is the append-order id of an earlier node, -1 for the root.</summary>
		public TreeListNode AppendNode(object nodeData, int parentNodeId, object tag)
		{
			var caption = nodeData is object[] a ? a.FirstOrDefault() : nodeData;
			var n = new TreeListNode(new TreeNode(Convert.ToString(caption)), appended.Count) { Tag = tag };
			var parent = appended.FirstOrDefault(x => x.Id == parentNodeId);
			(parent?.node.Nodes ?? base.Nodes).Add(n.node);
			appended.Add(n);
			return n;
		}

		public TreeListNode FindNode(Predicate<TreeListNode> match) => appended.FirstOrDefault(n => n.node.TreeView == this && match(n));

		public TreeListNode FocusedNode
		{
			get => SelectedNode?.Tag as TreeListNode;
			set => SelectedNode = value?.node;
		}

		public void SelectNode(TreeListNode node) => FocusedNode = node;

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			var old = lastFocused;
			lastFocused = FocusedNode;
			if (old != lastFocused) FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(lastFocused));
		}

		protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
		{
			base.OnBeforeCollapse(e);
			var a = new BeforeCollapseEventArgs();
			BeforeCollapse?.Invoke(this, a);
			e.Cancel = !a.CanCollapse;
		}

		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace DevExpress.XtraWizard
{
	public enum Direction { Forward, Backward }

	public class WizardPageValidatingEventArgs : EventArgs
	{
		internal WizardPageValidatingEventArgs(Direction direction) { Direction = direction; }
		public Direction Direction { get; }
		public bool Valid { get; set; } = true;
		public string ErrorText { get; set; }
	}
	public delegate void WizardPageValidatingEventHandler(object sender, WizardPageValidatingEventArgs e);

	/// <summary>
	/// Unlike DevExpress, the stub's Move raises SelectedPageChanging only after PageValidating on
	/// the current page has passed.
	/// </summary>
	public class WizardPageChangingEventArgs : CancelEventArgs
	{
		internal WizardPageChangingEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction) { PrevPage = prevPage; Page = page; Direction = direction; }
		public BaseWizardPage PrevPage { get; }
		public BaseWizardPage Page { get; set; }
		public Direction Direction { get; }
	}
	public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);

	public class WizardPageChangedEventArgs : EventArgs
	{
		internal WizardPageChangedEventArgs(BaseWizardPage page) { Page = page; }
		public BaseWizardPage Page { get; }
	}
	public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);

	public class BaseWizardPage : Panel
	{
		bool allowNext = true, allowBack = true;
		internal WizardControl wizard;

		public bool AllowNext { get => allowNext; set { allowNext = value; wizard?.UpdateButtons(); } }
		public bool AllowBack { get => allowBack; set { allowBack = value; wizard?.UpdateButtons(); } }
		public event EventHandler PageInit;
		public event WizardPageValidatingEventHandler PageValidating;
		internal virtual string Description => null;

		internal void RaiseInit() => PageInit?.Invoke(this, EventArgs.Empty);
		internal void RaiseValidating(WizardPageValidatingEventArgs e) => PageValidating?.Invoke(this, e);
	}

	public class WizardPage : BaseWizardPage
	{
		public string DescriptionText { get; set; }
		internal override string Description => DescriptionText;
	}

	public class WelcomeWizardPage : BaseWizardPage
	{
		public string IntroductionText { get; set; }
		public string ProceedText { get; set; }
		internal override string Description => IntroductionText + Environment.NewLine + ProceedText;
	}

	public class CompletionWizardPage : BaseWizardPage
	{
		public string FinishText { get; set; }
		internal override string Description => FinishText;
	}

	public class WizardPageCollection : List<BaseWizardPage>
	{
		readonly WizardControl wizard;
		internal WizardPageCollection(WizardControl wizard) { this.wizard = wizard; }

		public new void AddRange(IEnumerable<BaseWizardPage> pages)
		{
			foreach (var p in pages)
			{
				Add(p);
				wizard.Added(p);
			}
		}
	}

	/// <summary>One page at a time with Back / Next (Finish on the completion page) / Cancel; Finish and Cancel close the form with OK / Cancel.</summary>
	public class WizardControl : Control, ISupportInitialize
	{
		readonly Label header = new Label { Dock = DockStyle.Top, Height = 48, Padding = new System.Windows.Forms.Padding(8, 4, 8, 4) };
		readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
		readonly Button back = new Button { Text = "< Назад" }, next = new Button { Text = "Далее >" }, cancel = new Button { Text = "Отмена" };
		BaseWizardPage current;

		public WizardControl()
		{
			Pages = new WizardPageCollection(this);
			buttons.Controls.AddRange(new Control[] { cancel, next, back });
			Controls.Add(header);
			Controls.Add(buttons);
			// Finish and Cancel close the hosting form directly in this stub, unlike DevExpress,
			// which raises the wizard's FinishClick and CancelClick events for the form to handle.
			back.Click += (s, e) => Move(Direction.Backward);
			next.Click += (s, e) =>
			{
				if (current is CompletionWizardPage) Close(DialogResult.OK);
				else Move(Direction.Forward);
			};
			cancel.Click += (s, e) => Close(DialogResult.Cancel);
		}

		public WizardPageCollection Pages { get; }
		public System.Windows.Forms.ImageLayout ImageLayout { get; set; }
		public event WizardPageChangingEventHandler SelectedPageChanging;
		public event WizardPageChangedEventHandler SelectedPageChanged;

		internal void Added(BaseWizardPage p)
		{
			p.wizard = this;
			p.Dock = DockStyle.Fill;
			p.Visible = false;
			if (!Controls.Contains(p)) Controls.Add(p);
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (current == null && Pages.Count > 0) ShowPage(Pages[0]);
		}

		void Move(Direction dir)
		{
			var v = new WizardPageValidatingEventArgs(dir);
			current.RaiseValidating(v);
			if (!v.Valid)
			{
				if (!string.IsNullOrEmpty(v.ErrorText)) MessageBox.Show(this, v.ErrorText, FindForm()?.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			var i = Pages.IndexOf(current) + (dir == Direction.Forward ? 1 : -1);
			if (i < 0 || i >= Pages.Count) return;
			var c = new WizardPageChangingEventArgs(current, Pages[i], dir);
			SelectedPageChanging?.Invoke(this, c);
			if (!c.Cancel && c.Page != null) ShowPage(c.Page);
		}

		void ShowPage(BaseWizardPage page)
		{
			current = page;
			foreach (var p in Pages) p.Visible = p == page;
			page.BringToFront();
			header.Text = page.Text + (string.IsNullOrEmpty(page.Description) ? "" : Environment.NewLine + page.Description);
			page.RaiseInit();
			UpdateButtons();
			SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(page));
		}

		internal void UpdateButtons()
		{
			if (current == null) return;
			back.Enabled = current.AllowBack && Pages.IndexOf(current) > 0;
			next.Enabled = current.AllowNext;
			next.Text = current is CompletionWizardPage ? "Готово" : "Далее >";
		}

		void Close(DialogResult result)
		{
			var f = FindForm();
			if (f == null) return;
			f.DialogResult = result;
			if (!f.Modal) f.Close();
		}

		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace DevExpress.XtraNavBar
{
	/// <summary>
	/// Carries no link in this stub, unlike DevExpress, whose NavBarLinkEventArgs exposes the
	/// clicked link through its Link property.
	/// </summary>
	public class NavBarLinkEventArgs : EventArgs { }
}
