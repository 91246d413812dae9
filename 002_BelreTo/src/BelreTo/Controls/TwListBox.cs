/*
 * Draws a scrollable list of text rows with an optional bold header, a per-row checkbox or shared
 * icon, and a strip of clickable picture-box menu buttons along the bottom. Items live in a string
 * list, and checked states live in a dictionary keyed by row index, so removing a row must shift
 * the later keys down. Each invalidation re-lays out both scroll bars before the paint. The paint
 * records the rectangle of every drawn row, and mouse clicks hit-test those rectangles to select
 * and toggle a row. The vertical scroll value is the index of the first drawn row, and each
 * horizontal step shifts row content 20 pixels left.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Properties;
using BelreTo.Styles;
using BelreTo.Utils;
using System.Drawing.Drawing2D;

namespace BelreTo.Controls {

    public class TwListBox : UserControl {

        /// <summary>
        /// Height of the bottom menu-button strip, DPI-scaled from 22. It is subtracted from the
        /// row area and from the scroll bar sizes and positions as soon as at least one menu button
        /// exists.
        /// </summary>
        readonly int buttonHeight;
        const int itemIconSize = 20;
        /// <summary>
        /// Each row is 28 pixels tall: the 20-pixel icon plus 8. The visible-row count divides the
        /// free height by this, so 200 free pixels give 7 rows.
        /// </summary>
        const int itemElevationFromTop = itemIconSize + 8;
        /// <summary>
        /// Joined with a button's key to form its PictureBox name; the click handler strips it off
        /// again to report the key.
        /// </summary>
        private const String menuButtonNamePrefix = "TwListBoxMenuButton_";

        /// <summary>
        /// Maps a menu button key to its icon; the dictionary's enumeration order decides each
        /// button's slot along the strip.
        /// </summary>
        private Dictionary<String, Bitmap> keyNameButtons;
        /// <summary>
        /// Rebuilt on every paint with only the rows drawn that time, so clicks can hit only rows
        /// that were on screen at the last paint.
        /// </summary>
        private Dictionary<int, Rectangle> itemRectangles;
        private VScrollBar verticalScroll;
        private HScrollBar horizontalScroll;
        private List<String> items;
        /// <summary>
        /// An index with no entry counts as unchecked. Keys are row positions, not item texts, so
        /// they have to move whenever rows are removed.
        /// </summary>
        private Dictionary<int, bool> itemsChecked; //index and checked?
        private ITwStyle twStyle;
        private Pen lineBorderPen;
        private Font headerFont, itemFont;
        private SolidBrush selectionBrush;
        private Brush menuButtonBackColorBrush;
        private bool checkboxEnabled;
        private bool headerVisible;
        private String headerName;
        private Bitmap defaultItemIcon;
        /// <summary>
        /// -1 means no row is selected.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// Starts at x 30, and its height (35 or 0) is where item rows begin. It is also subtracted
        /// from the free height when the header shows.
        /// </summary>
        private Rectangle headerRectangle;

        public TwListBox() {
            // The scroll bars are added as child controls here but are sized and positioned only
            // by LayoutScrollBars, which runs once the handle exists and on every invalidation.
            buttonHeight = TwUtil.GetDPIScaledValue(itemIconSize + 2);
            keyNameButtons = new Dictionary<String, Bitmap>();
            itemRectangles = new Dictionary<int, Rectangle>();
            items = new List<String>();
            itemsChecked = new Dictionary<int, bool>();
            twStyle = new TwDefaultStyle();
            lineBorderPen = new Pen(twStyle.GetControlBorderColor());
            headerFont = new Font(twStyle.GetFontFamily(), 10F, FontStyle.Bold);
            itemFont = new Font(twStyle.GetFontFamily(), 9F);
            selectionBrush = new SolidBrush(twStyle.GetListItemSelectionColor());
            menuButtonBackColorBrush = new SolidBrush(twStyle.GetControlForeColor());
            selectedIndex = -1;
            selectedIndexChangedEventDelegates = new EventHandlerList();
            buttonClickEventDelegates = new EventHandlerList();
            verticalScroll = new VScrollBar();
            verticalScroll.Scroll += VerticalScroll_Scroll;
            horizontalScroll = new HScrollBar();
            horizontalScroll.Scroll += HorizontalScroll_Scroll;
            Controls.Add(verticalScroll);
            Controls.Add(horizontalScroll);
        }

        public int SelectedIndex {
            get {
                return selectedIndex;
            }
            // Sets the index without raising SelectedIndexChanged. When the last item is out of
            // view, the list scrolls so the selected row comes first, clamped to the maximum: with
            // 30 items and 10 visible the maximum is 20, so selecting 25 scrolls to 20.
            set {
                selectedIndex = value;
                if (!IsItemVisible(items.Count - 1) && selectedIndex > -1) {
                    verticalScroll.Value = Math.Min(selectedIndex, verticalScroll.Maximum);
                }
                Invalidate();
            }
        }

        public bool HeaderVisible {
            get {
                return headerVisible;
            }
            // Rebuilds the header rectangle from the current width; OnResize keeps it in step
            // later.
            set {
                headerVisible = value;
                if (headerVisible) {
                    headerRectangle = new Rectangle(30, 0, Width, 35);
                } else {
                    headerRectangle = new Rectangle(30, 0, Width, 0);
                }
            }
        }

        public bool CheckboxEnabled {
            get {
                return checkboxEnabled;
            }
            set {
                checkboxEnabled = value;
            }
        }

        public String HeaderName {
            get {
                return headerName;
            }

            set {
                headerName = value;
            }
        }

        public Bitmap DefaultItemIcon {
            get {
                return defaultItemIcon;
            }
            set {
                defaultItemIcon = value;
            }
        }

        /// <summary>
        /// The getter builds a new array on each read. The setter replaces the list and drops every
        /// checked state, but it leaves selectedIndex unchanged.
        /// </summary>
        public String[] Items {
            get {
                return items.ToArray();
            }
            set {
                itemsChecked.Clear();
                items = new List<String>(value);
                LayoutScrollBars();
            }
        }

        /// <summary>
        /// Handlers are stored in an EventHandlerList under a private static key; raising the event
        /// reads the combined delegate back by that key and casts it.
        /// </summary>
        protected EventHandlerList selectedIndexChangedEventDelegates = null;

        private static readonly Object selectedIndexChangedEventKey = new Object();

        public event EventHandler<TwListEventArgs> SelectedIndexChanged {
            add {
                this.selectedIndexChangedEventDelegates.AddHandler(selectedIndexChangedEventKey, value);
            }
            remove {
                this.selectedIndexChangedEventDelegates.RemoveHandler(selectedIndexChangedEventKey, value);
            }
        }

        protected EventHandlerList buttonClickEventDelegates = null;

        private static readonly Object buttonClickEventKey = new Object();

        /// <summary>
        /// Raised with the key that was given to AddMenuButton for the clicked button.
        /// </summary>
        public event EventHandler<TwListEventArgs> OnMenuButtonClick {
            add {
                this.buttonClickEventDelegates.AddHandler(buttonClickEventKey, value);
            }
            remove {
                this.buttonClickEventDelegates.RemoveHandler(buttonClickEventKey, value);
            }
        }

        /// <summary>
        /// Stores the same state under every listed index, adding entries that were absent; a
        /// repeated index is simply set again. The indexes are not compared with the item count.
        /// </summary>
        public void SetItemsChecked(int[] indexes, bool itemChecked) {
            foreach (int index in indexes) {
                if (itemsChecked.ContainsKey(index)) {
                    itemsChecked[index] = itemChecked;
                } else {
                    itemsChecked.Add(index, itemChecked);
                }
            }
            Invalidate();
        }

        /// <summary>
        /// An index is visible when it lies from the scroll value up to, but not including, the
        /// scroll value plus the visible count. With a value of 5 and 7 rows visible, that covers
        /// indexes 5 through 11.
        /// </summary>
        private bool IsItemVisible(int index) {
            if (index < verticalScroll.Value) {
                return false;
            }
            int numberOfVisibleItems = GetMaximumNumberOfItemsVisible();
            if (index >= verticalScroll.Value + numberOfVisibleItems) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike assigning Items, this also resets both scroll positions. Menu buttons are kept.
        /// </summary>
        public void ClearAll() {
            items.Clear();
            itemsChecked.Clear();
            selectedIndex = -1;
            verticalScroll.Value = 0;
            horizontalScroll.Value = 0;
            Invalidate();
        }

        /// <summary>
        /// Collects the texts of checked rows in index order. Checked entries stored at indexes
        /// past the last item are not reached by the loop.
        /// </summary>
        public IEnumerable<string> CheckedItems() {
            List<string> checkedItems = new List<string>();
            for (int i = 0; i < Items.Length; i++) {
                if (itemsChecked.ContainsKey(i) && itemsChecked[i]) {
                    checkedItems.Add(Items[i]);
                }
            }
            return checkedItems.ToArray();
        }

        /// <summary>
        /// Uses string.Equals, so the match is exact and case-sensitive.
        /// </summary>
        public bool ContainsItem(String findString) {
            foreach (String item in Items) {
                if (item.Equals(findString))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Any state other than Checked, Indeterminate included, stores false. It does not repaint,
        /// so the change appears at the next invalidation.
        /// </summary>
        public void SetItemCheckState(int itemIndex, CheckState checkedValue) {
            if (checkedValue == CheckState.Checked) {
                itemsChecked[itemIndex] = true;
                return;
            }
            itemsChecked[itemIndex] = false;

        }

        /// <summary>
        /// Returns the index of the first exact, case-sensitive match, or -1.
        /// </summary>
        public int ItemIndexOf(String findString) {
            for (int i = 0; i < Items.Length; i++) {
                if (Items[i].Equals(findString)) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Scrolling only needs a repaint, because DrawItems reads both scroll values directly.
        /// </summary>
        private void VerticalScroll_Scroll(object sender, ScrollEventArgs e) {
            Invalidate();
        }

        private void HorizontalScroll_Scroll(object sender, ScrollEventArgs e) {
            Invalidate();
        }

        /// <summary>
        /// Scroll bars are laid out here because their sizes depend on the control's width and
        /// height.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            LayoutScrollBars();
        }

        /// <summary>
        /// Single-line, untrimmed text, left-aligned and vertically centred; each call creates a
        /// new StringFormat.
        /// </summary>
        private StringFormat SimpleStringFormat() {
            return new StringFormat {
                FormatFlags = StringFormatFlags.NoWrap,
                Trimming = StringTrimming.None,
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center
            };
        }

        /// <summary>
        /// A repeated name makes Dictionary.Add throw. Otherwise every button is laid out again, so
        /// earlier ones are re-placed in their slots using the current Height.
        /// </summary>
        public void AddMenuButton(String name, Bitmap icon) {
            keyNameButtons.Add(name, icon);
            SetMenuButtons();
        }

        private void SetMenuButtons() {
            int slot = 0;
            using (Dictionary<String, Bitmap>.KeyCollection.Enumerator enumerator = keyNameButtons.Keys.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    String name = enumerator.Current;
                    SetupMenuButton(name, keyNameButtons[name], slot);
                    slot++;
                }
            }
        }

        /// <summary>
        /// A child control that already has this name is reused, so laying out again only moves and
        /// restyles it. A new PictureBox gets its hover and click handlers here, once.
        /// </summary>
        private PictureBox GetMenuButton(String key) {
            if (Controls.ContainsKey(key)) {
                return (PictureBox)Controls[key];
            }
            PictureBox pictureBox = new PictureBox();
            pictureBox.MouseEnter += OnMenuButtonMouseEnter;
            pictureBox.MouseLeave += OnMenuButtonMouseLeave;
            pictureBox.MouseClick += MenuButtonClickEventHandler;
            return pictureBox;
        }

        /// <summary>
        /// The slot sets x to the scaled 15 plus 35 per slot, so if scaling leaves 15 unchanged,
        /// slot 0 sits at 15 and slot 2 at 85. y places the button a scaled 21 pixels above the
        /// bottom edge.
        /// </summary>
        private void SetupMenuButton(String icontext, Image icon, int index) {
            String buttonName = menuButtonNamePrefix + icontext;
            PictureBox pictureBox = GetMenuButton(buttonName);
            int x = TwUtil.GetDPIScaledValue(15) + (itemIconSize + 15) * index;
            int y = Height - TwUtil.GetDPIScaledValue(itemIconSize + 1);
            pictureBox.Name = buttonName;
            pictureBox.Size = new Size(TwUtil.GetDPIScaledValue(16), 16);
            pictureBox.Location = new Point(x, y);
            pictureBox.BackgroundImage = icon;
            pictureBox.BackgroundImageLayout = ImageLayout.Center;
            pictureBox.BackColor = Color.Transparent;
            pictureBox.Text = icontext;
            if (!Controls.Contains(pictureBox)) {
                Controls.Add(pictureBox);
            }
        }

        /// <summary>
        /// Adding an item always clears the selection. Update flushes any pending paint before the
        /// invalidate, which also re-ranges the scroll bars for the new item.
        /// </summary>
        public void AddItem(String itemText) {
            items.Add(itemText);
            selectedIndex = -1;
            Update();
            this.Invalidate();
        }

        /// <summary>
        /// Negative indexes are ignored. The loop acts only where i equals index, so an index above
        /// the item count matches no step and leaves everything unchanged.
        /// </summary>
        public void RemoveItem(int index) {
            if (index < 0) {
                return;
            }
            for (int i = items.Count; i >= 0; i--) {
                if (i == index) {
                    items.RemoveAt(i);
                    // Drops the checked entry stored under the removed index and moves the later ones down.
                    RemoveCheckedState(i);
                    // The selection is cleared because the rows after the removed one now have new
                    // indexes.
                    this.selectedIndex = -1;
                    LayoutScrollBars();
                    Invalidate();
                    return;
                }
            }
        }

        /// <summary>
        /// The sender's name minus the prefix is the key passed to AddMenuButton; for example,
        /// "TwListBoxMenuButton_Save" is reported as "Save".
        /// </summary>
        private void MenuButtonClickEventHandler(object sender, MouseEventArgs e) {
            EventHandler<TwListEventArgs> eventHandler = (EventHandler<TwListEventArgs>)buttonClickEventDelegates[buttonClickEventKey];
            if (eventHandler != null) {
                eventHandler.Invoke(this, new TwListEventArgs(((Control)sender).Name.Replace(menuButtonNamePrefix, "")));
            }
        }

        /// <summary>
        /// The hover highlight uses the border colour. Leaving sets the fore colour, which is also
        /// the colour of the strip painted behind the buttons.
        /// </summary>
        private void OnMenuButtonMouseEnter(object sender, EventArgs e) {
            ((PictureBox)sender).BackColor = twStyle.GetControlBorderColor();
        }

        private void OnMenuButtonMouseLeave(object sender, EventArgs e) {
            ((PictureBox)sender).BackColor = twStyle.GetControlForeColor();
        }

        /// <summary>
        /// Only a left click counts. It is hit-tested against the rectangles recorded by the last
        /// paint. A hit selects the row and toggles its checked state even when checkboxes are off,
        /// then raises SelectedIndexChanged, even when the row was already selected. A click
        /// outside all rows clears the selection without raising the event.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left) {
                return;
            }
            foreach (int index in itemRectangles.Keys) {
                if (itemRectangles[index].Contains(e.Location)) {
                    selectedIndex = index;
                    ToggleItemChecked(selectedIndex);
                    RaiseSelectedIndexChanged();
                    Invalidate();
                    return;
                }
            }
            selectedIndex = -1;
            Invalidate();
        }

        /// <summary>
        /// The event argument carries an empty string, so handlers read SelectedIndex to learn the
        /// row.
        /// </summary>
        private void RaiseSelectedIndexChanged() {
            EventHandler<TwListEventArgs> eventHandler = (EventHandler<TwListEventArgs>)selectedIndexChangedEventDelegates[selectedIndexChangedEventKey];
            if (eventHandler != null) {
                eventHandler.Invoke(this, new TwListEventArgs(""));
            }
        }

        /// <summary>
        /// A missing entry counts as unchecked, so the first toggle stores true.
        /// </summary>
        private void ToggleItemChecked(int index) {
            if (!itemsChecked.ContainsKey(index)) {
                itemsChecked.Add(index, true);
                return;
            }
            itemsChecked[index] = !itemsChecked[index];
        }

        /// <summary>
        /// Example: removing index 1 from four rows with {1: true, 3: true} leaves three items.
        /// Entry 1 is dropped, the loop then runs i from 2 to 3, and entry 3 moves to 2, giving {2:
        /// true}.
        /// </summary>
        private void RemoveCheckedState(int index) {
            if (itemsChecked.ContainsKey(index))
                itemsChecked.Remove(index);
            // The checked states of the later items move down one index with their items.
            for (int i = index + 1; i <= items.Count; i++) {
                if (itemsChecked.ContainsKey(i)) {
                    itemsChecked[i - 1] = itemsChecked[i];
                    itemsChecked.Remove(i);
                }
            }
        }

        /// <summary>
        /// Each full wheel notch (a delta of 120) moves one row and stays within the scroll range;
        /// a smaller delta moves nothing. Nothing happens while the vertical bar is disabled.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            if (!verticalScroll.Enabled) {
                return;
            }
            if (e.Delta <= -120 && verticalScroll.Value + 1 <= verticalScroll.Maximum) {
                verticalScroll.Value += 1;
            } else if (e.Delta >= 120 && verticalScroll.Value - 1 >= verticalScroll.Minimum) {
                verticalScroll.Value -= 1;
            }
            Invalidate();
        }

        /// <summary>
        /// Each setup asks whether the other bar is needed, so the space of both bars is taken into
        /// account in either order.
        /// </summary>
        private void LayoutScrollBars() {
            SetupScrollBars();
            SetupHorizontalScrollBars();
        }

        /// <summary>
        /// Finds the widest overflow past the text area and divides it by 10 to get the horizontal
        /// maximum; a widest overflow of 240 pixels gives 24 steps.
        /// </summary>
        private int GetMaxHorzItemWidth() {
            int widestOverflow = 0;
            String[] allItems = Items;
            for (int i = 0; i < allItems.Length; i++) {
                int width = CalculateStringWidthUsingFont(allItems[i], Width - GetDefaultItemIconWidth());
                if (width > widestOverflow) {
                    widestOverflow = width;
                }
            }
            return widestOverflow / 10;
        }

        /// <summary>
        /// True when any item is at least as wide as the width left beside the icon or checkbox
        /// column.
        /// </summary>
        private bool NeedsHorzScrollBar() {
            foreach (String item in Items) {
                if (CalculateStringWidthUsingFont(item, Width - GetDefaultItemIconWidth()) > 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The visible count already subtracts the horizontal bar when one is needed.
        /// </summary>
        private bool NeedsVertScrollBar() {
            return items.Count > GetMaximumNumberOfItemsVisible();
        }

        /// <summary>
        /// The bar runs along the bottom, above the button strip when buttons exist, and is
        /// narrowed by the vertical bar's width when that bar is also shown. With LargeChange set
        /// to 1, the scroll value can reach Maximum itself.
        /// </summary>
        private void SetupHorizontalScrollBars() {
            horizontalScroll.Height = 17;
            horizontalScroll.Width = Width;
            if (NeedsHorzScrollBar()) {
                horizontalScroll.Width = Width;
                if (NeedsVertScrollBar()) {
                    horizontalScroll.Width -= verticalScroll.Width;
                }
                horizontalScroll.Location = new Point(0, Height - horizontalScroll.Height);
                if (keyNameButtons.Count > 0) {
                    horizontalScroll.Location = new Point(0, Height - horizontalScroll.Height - buttonHeight);
                }
                horizontalScroll.Maximum = GetMaxHorzItemWidth();
                horizontalScroll.Minimum = 0;
                horizontalScroll.LargeChange = 1;
                horizontalScroll.Visible = true;
                horizontalScroll.Enabled = true;
            } else {
                // Hiding the bar resets it to 0, so rows are not left shifted.
                horizontalScroll.Value = 0;
                horizontalScroll.Visible = false;
                horizontalScroll.Enabled = false;
            }
        }

        /// <summary>
        /// The bar starts 25 pixels down when the header is shown. Its maximum is the item count
        /// minus the visible count: with 30 items and 10 visible, the maximum is 20, and that
        /// position shows rows 20 to 29.
        /// </summary>
        private void SetupScrollBars() {
            int top = 0;
            if (headerVisible) {
                top += 25;
            }
            if (NeedsVertScrollBar()) {
                verticalScroll.Width = 17;
                verticalScroll.Height = Height - top;
                if (keyNameButtons.Count > 0) {
                    verticalScroll.Height = Height - top - buttonHeight;
                }
                if (NeedsHorzScrollBar()) {
                    verticalScroll.Height -= horizontalScroll.Height;
                }
                verticalScroll.Location = new Point(Width - verticalScroll.Width, top);
                verticalScroll.Maximum = items.Count - GetMaximumNumberOfItemsVisible();
                verticalScroll.Minimum = 0;
                verticalScroll.LargeChange = 1;
                verticalScroll.Visible = true;
                verticalScroll.Enabled = true;
            } else {
                // Once every item fits, the list shows again from its first item.
                verticalScroll.Value = 0;
                verticalScroll.Visible = false;
                verticalScroll.Enabled = false;
            }
        }

        /// <summary>
        /// One pixel is reserved for the border. Example: a height of 300 with the header (35) and
        /// a 22-pixel button strip leaves 299 - 35 - 22 = 242, and 242 / 28 gives 8 rows.
        /// </summary>
        private int GetMaximumNumberOfItemsVisible() {
            int availableHeight = Height;
            availableHeight--;
            if (headerVisible) {
                availableHeight -= headerRectangle.Height;
            }
            if (keyNameButtons.Count > 0) {
                availableHeight -= buttonHeight;
            }
            if (NeedsHorzScrollBar()) {
                availableHeight -= horizontalScroll.Height;
            }
            return availableHeight / itemElevationFromTop;
        }

        /// <summary>
        /// Keeps the header rectangle as wide as the control.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            if (headerVisible) {
                headerRectangle = new Rectangle(30, 0, Width, 35);
            } else {
                headerRectangle = new Rectangle(30, 0, Width, 0);
            }
        }

        /// <summary>
        /// Every invalidation re-lays out both scroll bars, so any change that repaints also
        /// recomputes their ranges and visibility.
        /// </summary>
        protected override void NotifyInvalidate(Rectangle invalidatedArea) {
            base.NotifyInvalidate(invalidatedArea);
            LayoutScrollBars();
        }

        /// <summary>
        /// Rows are painted after the border, header and button strip, so a row's selection fill
        /// covers whatever lies under it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            DrawBorder(e.Graphics);
            DrawHeaderName(e.Graphics);
            DrawButtonBackColor(e.Graphics);
            DrawItems(e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>
        /// The left column before the text is 18 pixels, or 38 pixels when checkboxes or a default
        /// icon are shown (15 or 35, plus a 3-pixel gap).
        /// </summary>
        private int GetDefaultItemIconWidth() {
            int width = 15;
            if (CheckboxEnabled || DefaultItemIcon != null) {
                width = 35;
            }
            return width + 3;
        }

        /// <summary>
        /// Rows start just below the header rectangle, begin at the vertical scroll value and stop
        /// after the visible count. Text and icons shift 20 pixels left per horizontal step, while
        /// the selection and hit rectangle stays full-width at x 0.
        /// </summary>
        private void DrawItems(Graphics g) {
            Rectangle rowBounds = headerRectangle;
            rowBounds.Y += rowBounds.Height;
            int maxVisible = GetMaximumNumberOfItemsVisible();
            int drawn = 0;
            itemRectangles.Clear();
            for (int i = verticalScroll.Value; i < items.Count; i++) {
                if (drawn >= maxVisible) {
                    break;
                }
                rowBounds.Height = itemElevationFromTop;
                rowBounds.X = -(horizontalScroll.Value * 20);
                Rectangle itemRectangle = new Rectangle(0, rowBounds.Y, Width, itemElevationFromTop);
                itemRectangles.Add(i, itemRectangle);
                if (i == selectedIndex) {
                    g.FillRectangle(selectionBrush, itemRectangle);
                }
                Rectangle textRectangle = rowBounds;
                textRectangle.X += GetDefaultItemIconWidth();
                textRectangle.Width -= GetDefaultItemIconWidth();
                // The text rectangle is widened by 1024 pixels so long text is not cut off at the
                // control's edge and can be scrolled into view.
                textRectangle.Width += 1024;
                textRectangle.Y += 1;
                g.DrawString(items[i], itemFont, new SolidBrush(Color.Black), textRectangle, SimpleStringFormat());
                // A default icon takes precedence: while one is set, no checkbox is drawn.
                if (DefaultItemIcon != null) {
                    DrawDefaultItemIcon(g, rowBounds);
                } else {
                    DrawItemCheckbox(g, i, rowBounds);
                }
                rowBounds.Y += itemElevationFromTop;
                drawn++;
            }
        }

        /// <summary>
        /// Measures prefixes of the text from full length downward and returns how far the first
        /// one reaching the given width goes past it. Because the whole text is measured first, the
        /// result is the whole text's overflow, or 0 if it fits; text 260 pixels wide against a
        /// width of 200 gives 60. A temporary bitmap of the control's size supplies the Graphics.
        /// </summary>
        private int CalculateStringWidthUsingFont(string text, int width) {
            int result = 0;
            if (text == null || text.Length <= 0 || Width <= 0 || Height <= 0) {
                return result;
            }
            Image image = new Bitmap(Width, Height);
            Graphics graphics = Graphics.FromImage(image);
            for (int length = text.Length; length > 0; length--) {
                SizeF textSize = graphics.MeasureString(text.Substring(0, length), itemFont);
                if (textSize.Width >= width) {
                    result = (int)(textSize.Width - width);
                    break;
                }
            }
            graphics.Dispose();
            image.Dispose();
            return result;
        }

        private string TryCutOffString(Graphics g, string text, Rectangle rect) {
            if (text == null || text.Length <= 0) {
                return text;
            }
            for (int length = 0; length < text.Length; length++) {
                string result = text.Substring(0, length) + "...";
                SizeF textSize = g.MeasureString(result, itemFont);
                if (textSize.Width >= rect.Width - rect.X) {
                    return result;
                }
            }
            return text;
        }

        /// <summary>
        /// The icon is drawn at its own size, 10 pixels in from the row start and 3 pixels down.
        /// </summary>
        private void DrawDefaultItemIcon(Graphics g, Rectangle rowBounds) {
            g.DrawImage(DefaultItemIcon, rowBounds.X + 10, rowBounds.Y + 3);
        }

        private void DrawBorder(Graphics g) {
            g.DrawRectangle(lineBorderPen, 0, 0, Width - 1, Height - 1);
        }

        private void DrawButtonBackColor(Graphics g) {
            if (keyNameButtons.Count <= 0) {
                return;
            }
            // The strip fills the bottom of the control inside the 1-pixel border.
            g.FillRectangle(menuButtonBackColorBrush, 1, Height - buttonHeight - 1, Width - 2, buttonHeight);
        }

        /// <summary>
        /// The header text starts at x 30 and is centred vertically in the header rectangle.
        /// </summary>
        private void DrawHeaderName(Graphics g) {
            if (headerVisible) {
                g.DrawString(headerName, headerFont, new SolidBrush(Color.Black), headerRectangle, SimpleStringFormat());
            }
        }

        private void DrawItemCheckbox(Graphics g, int index, Rectangle rowBounds) {
            if (!CheckboxEnabled) {
                return;
            }
            if (IsCheckedAt(index)) {
                DrawCheckIcon(g, rowBounds);
            } else {
                DrawNotCheckedIcon(g, rowBounds);
            }
        }

        private bool IsCheckedAt(int index) {
            return itemsChecked.ContainsKey(index) && itemsChecked[index];
        }

        /// <summary>
        /// The checkbox square is the row height minus 10 (18 pixels for 28-pixel rows), 8 pixels
        /// in and 5 pixels down. The unchecked outline uses the same geometry, so both states line
        /// up.
        /// </summary>
        private void DrawCheckIcon(Graphics g, Rectangle rowBounds) {
            g.DrawImage(GetChecked(), rowBounds.X + 8, 5 + rowBounds.Y, rowBounds.Height - 10, rowBounds.Height - 10);
        }

        private void DrawNotCheckedIcon(Graphics g, Rectangle rowBounds) {
            Brush brush = new SolidBrush(GetNotCheckedColor());
            Pen pen = new Pen(brush, 2f);
            try {
                g.DrawRectangle(pen, rowBounds.X + 8, 5 + rowBounds.Y, rowBounds.Height - 10, rowBounds.Height - 10);
            } finally {
                if (pen != null) {
                    pen.Dispose();
                }
            }
            brush.Dispose();
        }

        private Color GetNotCheckedColor() {
            // Black at alpha 204 of 255, about 80 percent opaque.
            return Color.FromArgb(204, 0, 0, 0);
        }

        /// <summary>
        /// The checked image comes from the application's resources.
        /// </summary>
        private Image GetChecked() {
            return TALBEVANResources.CheckBoxChecked;
        }
    }
}
