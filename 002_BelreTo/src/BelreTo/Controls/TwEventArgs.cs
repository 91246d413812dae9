using System;
using System.Collections.Generic;
using System.Drawing;
using BelreTo.Interface;

namespace BelreTo.Controls
{
    public enum TALBEVANOrientation
    {
        Horizontal,
        Vertical
    }

    public class TALBEVANCropEventArgs : EventArgs
    {
        public TALBEVANCropEventArgs(RectangleF data)
        {
            Data = data;
        }

        public RectangleF Data { get; private set; }
    }

    public class TALBEVANBrushEventArgs : EventArgs
    {
        public TALBEVANBrushEventArgs(KeyValuePair<Point, Point> path)
        {
            Path = path;
        }

        public KeyValuePair<Point, Point> Path { get; private set; }
    }

    public class ImagesEventArgs : EventArgs
    {
        public ImagesEventArgs(List<IImageInfo> images)
        {
            Images = images;
        }

        public List<IImageInfo> Images { get; private set; }
    }

    public class ImageCountEventArgs : EventArgs
    {
        public ImageCountEventArgs(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }
}
