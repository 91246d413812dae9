/*
 * Adds a way to open any picture on an image page in a ruler dialog, either from a new first entry
 * in the transform context menu or by double-clicking the picture. Both paths go through
 * ShowRulerView. It looks up the picture box's name in itemImage to get a document key, loads that
 * document's bytes as an image and shows the dialog modally. Any failure is logged to the session
 * store instead of being thrown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Storage;
using BelreTo.Controls;
using MivaToNS;

namespace ImageTransformViews
{
    class ImageTransformPageView : TwImagePageView
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void InitializeImageTransformMenu()
        {
            MenuItem menuItem = null;
            base.InitializeImageTransformMenu();
            // The base method may leave the menu null, so the entry is only added when it exists;
            // inserting at index 0 puts it above the inherited items.
            if (TransformImageContextMenu != null)
            {
                menuItem = new MenuItem("数据管理器");
                TransformImageContextMenu.MenuItems.Add(0, menuItem);
                menuItem.Click += new System.EventHandler(this.DataManagerMenuItem_Click);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DataManagerMenuItem_Click(object sender, EventArgs e)
        {
            // The sender is the menu item, and its context menu's SourceControl is the picture box
            // that the menu was opened on.
            PictureBox pictureBox = (PictureBox)(sender as MenuItem).GetContextMenu().SourceControl;
            ShowRulerView(pictureBox);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void ImageBox_DoubleClick(object sender, EventArgs e)
        {
            base.ImageBox_DoubleClick(sender, e);
            // The base double-click handling finishes before the modal dialog opens.
            ShowRulerView(sender);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowRulerView(object imageBox)
        {
            string imageKey = null;
            try
            {
                PictureBox pictureBox = (PictureBox)imageBox;
                imageKey = itemImage[pictureBox.Name];
                // The stream must stay open while an image loaded from it is in use, so all three
                // objects are disposed together after the dialog closes.
                using (MemoryStream stream = new MemoryStream(DocumentManager.GetObject(imageKey)))
                using (Image image = Bitmap.FromStream(stream))
                using (RulerView view = new RulerView(image))
                    view.ShowDialog();
            }
            catch (Exception ex)
            {
                // The message and the stack trace go in as two separate log entries, and the
                // exception is swallowed so the page stays usable.
                SessionStore.GetInstance().LogMessage("图像管理器出现异常：" + ex.Message);
                SessionStore.GetInstance().LogMessage("图像管理器出现异常：" + ex.StackTrace);
            }
        }
    }
}
