using System;
using System.Drawing;
using System.Drawing.Imaging;
using MivaToNS;
using Xunit;

namespace Traversal.Tests
{
    public class EditorTests
    {
        [Fact]
        public void OpensOnTheImage()
        {
            using (var editor = new ImageEditor(new Bitmap(80, 40)))
            {
                Assert.Equal(new Size(80, 40), editor.GetPreviewImage().Size);
            }
        }
    }
}
