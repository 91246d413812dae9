using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace MivaTo
{
    public class CustomColorMatrix
    {
        private float [ ] [ ] matrix;
        
        public float [ ] [ ] Matrix
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            private get
            {
                return matrix;
            }
            [MethodImpl (MethodImplOptions.NoInlining)]
            set
            {
                matrix = value;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public Bitmap Apply ( Bitmap OriginalImage )
        {
            if ( OriginalImage == null )
            {
                return null;
            }
            Bitmap result = new Bitmap ( OriginalImage.Width , OriginalImage.Height );
            using ( Graphics graphics = Graphics.FromImage ( result ) )
            {
                ColorMatrix colorMatrix = new ColorMatrix ( Matrix );
                using ( ImageAttributes attributes = new ImageAttributes () )
                {
                    attributes.SetColorMatrix ( colorMatrix );
                    graphics.DrawImage ( OriginalImage
                    , new Rectangle ( 0 , 0 , OriginalImage.Width , OriginalImage.Height )
                    , 0 , 0 , OriginalImage.Width , OriginalImage.Height
                    , GraphicsUnit.Pixel , attributes );
                }
            }
            OriginalImage.Dispose ();
            return result;
        }
    }
}
