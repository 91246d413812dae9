/*
 * Holds camera resolution name lists and defines two event argument types, one carrying an image
 * and one a collapsed flag, each set only by its constructor.
 */
using System;

namespace MivaToNS
{
  public class CameraResolution
  {
    public string[] Resolutions;
    public string[] StillResolutions;
  }

  public class ImageEventArgs : EventArgs
  {
    private System.Drawing.Image image = null;

    public ImageEventArgs(System.Drawing.Image image)
    {
      this.image = image;
    }

    /// <summary>
    /// Returns the image given to the constructor, which is null if null was passed.
    /// </summary>
    public System.Drawing.Image Data
    {
      get { return this.image; }
    }

  }  
  //end class

  public class CollapsedEventArgs : EventArgs
  {
    private bool collapsed;

    public CollapsedEventArgs(bool collapsed)
    {
      this.collapsed = collapsed;
    }

    public bool Data
    {
      get { return this.collapsed; }
    }
  }
}
