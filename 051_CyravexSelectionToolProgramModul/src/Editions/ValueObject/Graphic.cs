/*
 * Tracks one graphic by its id, the path of its original image and an optional path of a
 * replacement image. Assigning the replacement path loads that file into ImageSource, or sets
 * ImageSource to null for a null or empty path. It then notifies that IsChanged may differ. The
 * original path is never loaded here.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cyravex.ComponentModel;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ValueObject
{
  public class Graphic : NotificationObject
  {
    #region Constructors

    public Graphic(string nameId, string originalGraphicFullPath, string changedGraphicFullPath)
    {
      NameId = nameId;
      OriginalGraphicFullPath = originalGraphicFullPath;
      ChangedGraphicFullPath = changedGraphicFullPath;
    }

    #endregion

    #region Properties

    public string ChangedGraphicFullPath
    {
      get { return _changedGraphicFullPath; }
      set
      {
        _changedGraphicFullPath = value;
        // The image is read inside this setter, so this also runs in the constructor. A path that
        // is not a valid absolute URI, or not a readable image, makes the assignment throw.
        ImageSource = LoadImage(value);
        OnPropertyChanged(() => IsChanged);
      }
    }

    public ImageSource ImageSource
    {
      get { return _imageSource; }
      set
      {
        if (Equals(value, _imageSource)) return;
        _imageSource = value;
        OnPropertyChanged(() => ImageSource);
      }
    }

    public bool IsChanged
    {
      // This is derived from the path string, not from the loaded image, so it is true whenever a
      // non-empty replacement path is set.
      get { return !string.IsNullOrEmpty(ChangedGraphicFullPath); }
    }

    public string NameId
    {
      get;
    }

    public string OriginalGraphicFullPath
    {
      get;
    }

    #endregion

    #region Functions

    private static ImageSource LoadImage(string filePath)
    {
      if (string.IsNullOrEmpty(filePath))
        return null;

      BitmapImage image = new BitmapImage();
      image.BeginInit();
      image.CacheOption = BitmapCacheOption.OnLoad; // workaround for 'cannot delete file'
      // IgnoreImageCache makes WPF read the file again even if the same URI was loaded before, so
      // new content at an unchanged path is picked up.
      image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
      // The Uri constructor needs an absolute path. A relative path throws UriFormatException.
      image.UriSource = new Uri(filePath);
      image.EndInit();
      return image;
    }

    #endregion

    #region Preallocations

    private string _changedGraphicFullPath;
    private ImageSource _imageSource;

    #endregion
  }
}
