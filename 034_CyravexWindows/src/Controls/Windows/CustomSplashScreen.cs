using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Cyravex.Windows.Controls.Windows
{
    /// <summary>
    /// The window shown while the program starts: the splash picture with the application name,
    /// version, copyright and the current start step written over it. An edition shows its name in
    /// a header of its own colour.
    /// </summary>
    public class CustomSplashScreen : Window
    {
        private readonly System.Windows.Controls.TextBlock _applicationNameText = new System.Windows.Controls.TextBlock { FontSize = 24, Margin = new Thickness(12, 8, 12, 8) };
        private readonly Border _header = new Border();
        private readonly System.Windows.Controls.TextBlock _startStepText = new System.Windows.Controls.TextBlock { Margin = new Thickness(12, 4, 12, 4) };
        private readonly System.Windows.Controls.TextBlock _versionText = new System.Windows.Controls.TextBlock { Margin = new Thickness(12, 4, 12, 0) };
        private readonly System.Windows.Controls.TextBlock _copyrightText = new System.Windows.Controls.TextBlock { Margin = new Thickness(12, 0, 12, 4) };

        /// <summary>
        /// The picture is a file when the path names one (an edition's splash picture), else a
        /// resource of the given assembly.
        /// </summary>
        public CustomSplashScreen(Assembly resourceAssembly, string splashScreenPath)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            _header.Child = _applicationNameText;

            var texts = new StackPanel();
            texts.Children.Add(_header);
            texts.Children.Add(_versionText);
            texts.Children.Add(_copyrightText);
            texts.Children.Add(_startStepText);

            var grid = new Grid();
            grid.Children.Add(new System.Windows.Controls.Image { Source = LoadPicture(resourceAssembly, splashScreenPath), Stretch = Stretch.None });
            grid.Children.Add(texts);
            Content = grid;
        }

        public string ApplicationName
        {
            get { return _applicationNameText.Text; }
            set { _applicationNameText.Text = value; }
        }

        public string Copyright
        {
            get { return _copyrightText.Text; }
            set { _copyrightText.Text = value; }
        }

        /// <summary>
        /// An edition's header takes <see cref="SplashScreenHeaderColor"/>.
        /// </summary>
        public bool IsEdition { get; set; }

        /// <summary>
        /// The header colour as hex text, e.g. "#FF009999"; empty keeps the header plain.
        /// </summary>
        public string SplashScreenHeaderColor { get; set; }

        public string StartStepText
        {
            get { return _startStepText.Text; }
            set { _startStepText.Text = value; }
        }

        public string VersionNumber
        {
            get { return _versionText.Text; }
            set { _versionText.Text = value; }
        }

        /// <summary>
        /// Shows the splash screen. With <paramref name="autoClose"/> it closes itself once the
        /// dispatcher has finished loading; without it the caller closes it.
        /// </summary>
        public void Show(bool autoClose)
        {
            if (IsEdition && !string.IsNullOrEmpty(SplashScreenHeaderColor))
            {
                _header.Background = (Brush)new BrushConverter().ConvertFromString(SplashScreenHeaderColor);
            }

            Show();

            if (autoClose)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(Close));
            }
        }

        private static ImageSource LoadPicture(Assembly resourceAssembly, string splashScreenPath)
        {
            if (File.Exists(splashScreenPath))
            {
                return new BitmapImage(new Uri(Path.GetFullPath(splashScreenPath)));
            }

            var stream = resourceAssembly.GetManifestResourceStream(resourceAssembly.GetName().Name + "." + splashScreenPath);
            if (null == stream)
            {
                return null;
            }

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = stream;
            bitmap.EndInit();
            return bitmap;
        }
    }
}
