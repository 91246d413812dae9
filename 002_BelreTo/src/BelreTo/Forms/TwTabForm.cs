using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Controls;

namespace BelreTo.Forms
{
    /// <summary>
    /// A TwForm whose content is a side bar on the left (title, subtitle, one button per tab page,
    /// the bottom buttons and a collapse button) beside a flat tab control and an optional bottom
    /// panel. Every side button raises OnSideButtonClick with its key as the sender.
    /// </summary>
    public class TwTabForm : TwForm
    {
        private const int SideBarWidth = 240;
        private const int CollapsedSideBarWidth = 64;
        private const int SideButtonHeight = 64;
        private const int BottomButtonSize = 40;

        private readonly Panel sideBar;
        private readonly Label titleLabel;
        private readonly Label subTitleLabel;
        private readonly Panel sideButtonPanel;
        private readonly FlowLayoutPanel sideBottomPanel;
        private readonly Button collapseButton;
        private readonly Panel contentPanel;
        private readonly TwFlatTabControl flatTabControl;
        private readonly Panel bottomPanel;
        private readonly ToolTip toolTip = new ToolTip();

        private ImageList sideButtonImageList;
        private ImageList sideBottomButtons;
        private bool useBottomBar;
        private int bottomPanelHeight = 100;
        private bool sideBarCollapsed;

        public event EventHandler OnSideButtonClick;
        public event EventHandler OnCollapsed;

        public TwTabForm()
        {
            ContainterForm.SuspendLayout();

            contentPanel = new Panel { Dock = DockStyle.Fill };
            flatTabControl = new TwFlatTabControl { Dock = DockStyle.Fill, Name = "FlatTabControl" };
            bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = bottomPanelHeight, Visible = false, Name = "BottomPanel" };
            contentPanel.Controls.Add(flatTabControl);
            contentPanel.Controls.Add(bottomPanel);
            flatTabControl.ControlAdded += (sender, e) => BuildSideButtons();
            flatTabControl.ControlRemoved += (sender, e) => BuildSideButtons();
            flatTabControl.SelectedIndexChanged += (sender, e) => UpdateSideButtonColors();

            sideBar = new Panel { Dock = DockStyle.Left, Width = SideBarWidth, BackColor = styleHelper.GetFlatTabPageColor(), Name = "SideBar" };
            titleLabel = new Label { Dock = DockStyle.Top, Height = 36, Font = new Font(FontFamily.GenericSansSerif, 14F), Padding = new Padding(8, 6, 0, 0) };
            subTitleLabel = new Label { Dock = DockStyle.Top, Height = 28, ForeColor = Color.DimGray, Padding = new Padding(10, 0, 0, 0) };
            sideButtonPanel = new Panel { Dock = DockStyle.Fill };
            sideBottomPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = BottomButtonSize + 8, Padding = new Padding(4) };
            collapseButton = new Button { Dock = DockStyle.Bottom, Height = 28, FlatStyle = FlatStyle.Flat, Text = "<<", Name = "CollapseButton" };
            collapseButton.FlatAppearance.BorderSize = 0;
            collapseButton.Click += (sender, e) => CollapseSideBar(!sideBarCollapsed);
            sideBar.Controls.Add(sideButtonPanel);
            sideBar.Controls.Add(subTitleLabel);
            sideBar.Controls.Add(titleLabel);
            sideBar.Controls.Add(sideBottomPanel);
            sideBar.Controls.Add(collapseButton);

            ContainterForm.Controls.Add(contentPanel);
            ContainterForm.Controls.Add(sideBar);
            ContainterForm.ResumeLayout(false);
        }

        public TwFlatTabControl FlatTabControl
        {
            get { return flatTabControl; }
        }

        public Panel BottomPanel
        {
            get { return bottomPanel; }
        }

        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        public string SubTitle
        {
            get { return subTitleLabel.Text; }
            set { subTitleLabel.Text = value; }
        }

        /// <summary>
        /// Images of the tab buttons, keyed by the tab page's name.
        /// </summary>
        public ImageList SideButtonImageList
        {
            get { return sideButtonImageList; }
            set { sideButtonImageList = value; BuildSideButtons(); }
        }

        /// <summary>
        /// One button at the bottom of the side bar per image, raised with the image's key.
        /// </summary>
        public ImageList SideBottomButtons
        {
            get { return sideBottomButtons; }
            set { sideBottomButtons = value; BuildBottomButtons(); }
        }

        public bool UseBottomBar
        {
            get { return useBottomBar; }
            set { useBottomBar = value; bottomPanel.Visible = value; }
        }

        public int BottomPanelHeight
        {
            get { return bottomPanelHeight; }
            set { bottomPanelHeight = value; bottomPanel.Height = value; }
        }

        [Browsable(false)]
        public bool IsSideBarCollapsed
        {
            get { return sideBarCollapsed; }
        }

        /// <summary>
        /// Shows the side bar with its texts, or collapsed to its icons, and raises OnCollapsed
        /// when the state changes.
        /// </summary>
        public void CollapseSideBar(bool collapse)
        {
            bool changed = collapse != sideBarCollapsed;
            sideBarCollapsed = collapse;
            sideBar.Width = collapse ? CollapsedSideBarWidth : SideBarWidth;
            titleLabel.Visible = !collapse;
            subTitleLabel.Visible = !collapse;
            collapseButton.Text = collapse ? ">>" : "<<";
            BuildSideButtons();
            if (changed && OnCollapsed != null)
                OnCollapsed(this, EventArgs.Empty);
        }

        private void BuildSideButtons()
        {
            sideButtonPanel.Controls.Clear();
            int top = 0;
            foreach (TabPage page in flatTabControl.TabPages)
            {
                TwFlatButton button = new TwFlatButton();
                button.Name = page.Name;
                button.Tag = page.Name;
                button.Text = sideBarCollapsed ? "" : page.Text;
                if (sideButtonImageList != null && sideButtonImageList.Images.ContainsKey(page.Name))
                    button.ButtonImage = sideButtonImageList.Images[page.Name];
                button.Bounds = new Rectangle(0, top, sideBar.Width, SideButtonHeight);
                button.Click += SideButton_Click;
                toolTip.SetToolTip(button, page.Text);
                sideButtonPanel.Controls.Add(button);
                top += SideButtonHeight;
            }
            UpdateSideButtonColors();
        }

        private void BuildBottomButtons()
        {
            sideBottomPanel.Controls.Clear();
            if (sideBottomButtons == null)
                return;
            foreach (string key in sideBottomButtons.Images.Keys)
            {
                TwFlatButton button = new TwFlatButton();
                button.Name = key;
                button.Tag = key;
                button.Text = "";
                button.ButtonImage = sideBottomButtons.Images[key];
                button.Size = new Size(BottomButtonSize, BottomButtonSize);
                button.Click += SideButton_Click;
                toolTip.SetToolTip(button, key);
                sideBottomPanel.Controls.Add(button);
            }
        }

        private void UpdateSideButtonColors()
        {
            foreach (Control button in sideButtonPanel.Controls)
            {
                bool selected = flatTabControl.SelectedTab != null && flatTabControl.SelectedTab.Name == button.Name;
                button.BackColor = selected ? styleHelper.GetSideBarMouseOver() : sideBar.BackColor;
            }
        }

        private void SideButton_Click(object sender, EventArgs e)
        {
            string key = (string)((Control)sender).Tag;
            if (flatTabControl.TabPages.ContainsKey(key))
                flatTabControl.SelectTab(key);
            if (OnSideButtonClick != null)
                OnSideButtonClick(key, EventArgs.Empty);
        }
    }
}
