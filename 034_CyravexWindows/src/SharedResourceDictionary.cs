namespace Cyravex.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// A resource dictionary implementation that allows sharing of resources across the entire application.
    /// </summary>
    /// <seealso cref="ResourceDictionary" />
    /// <remarks>
    /// xmlns:windows="clr-namespace:Cyravex.Windows;assembly=Cyravex.Windows.Application"
    /// 
    /// <SolidColorBrush x:Key="MergedSolidColourBrush" Color="{DynamicResource AdminRibbonWindow}"/>
    /// <windows:SharedResourceDictionary Source="../CustomWindows.xaml"/>
    /// </remarks>
    public class SharedResourceDictionary : ResourceDictionary
    {
        // the cache is kept per thread, as resource dictionaries are bound to the thread that created them
        [ThreadStatic]
        private static Dictionary<Uri, ResourceDictionary> _sharedDictionaries;

        private Uri _source;

        // the nested source
        public Uri OriginalSource { get; set; }

        public Uri RedirectSource { get; set; }

        // maintain a singular list of mappings
        private static readonly Dictionary<Uri, Uri> RedirectionMappings = new Dictionary<Uri, Uri>();

        // this is the key property, if changed, point the source to the new place
        public new Uri Source
        {
            get
            {
                return this._source;
            }
            set
            {
                // base uri to fix absolute/relative URI references
                Uri baseUri = ((System.Windows.Markup.IUriContext)this).BaseUri;

                // determine the resolved value for later use, both for cache hits and misses
                Uri resolvedAddress = GetResolvedUri(baseUri, value);

                // do we apply the redirection?
                if (RedirectSource != null && OriginalSource != null)
                {
                    ManageRedirectionMappings(baseUri, OriginalSource, RedirectSource);
                }

                // do we have a cache hit? use this first
                Uri replacement;
                // A redirected source loads the target directly and skips both the cache and
                // _source, so the Source getter still returns null.
                if (RedirectionMappings.TryGetValue(resolvedAddress, out replacement))
                {
                    base.Source = replacement;
                    return;
                }

                // maintain a singular cache per thread
                if (_sharedDictionaries == null)
                {
                    _sharedDictionaries = new Dictionary<Uri, ResourceDictionary>();
                }

                // we are not in the redirect mappings, continue to proceed as normal

                // store the original source for serialisation purposes
                // this will smother the base uri
                this._source = value;

                // is the source in the cache?
                if (_sharedDictionaries.ContainsKey(resolvedAddress))
                {
                    // re-use the existing, cached one by adding it to our current dictionary
                    MergedDictionaries.Add(_sharedDictionaries[resolvedAddress]);
                }
                else
                {
                    // this load the resource dictionary as merged dictionary
                    base.Source = value;

                    // store the newly loaded resource dictionary in the cache under the resolved URI
                    _sharedDictionaries[resolvedAddress] = this;
                }
            }
        }

        /// <summary>
        /// Fixes the file URI by converting 'file://' to 'file:///'.
        /// </summary>
        /// <param name="uri">A file Uri that is malformed with two slashes instead of three.</param>
        /// <returns>
        /// A uri with three slashes instead of two.
        /// </returns>
        /// <example>
        /// converts file://blah/wah => file:///blah/wah
        /// </example>
        private static Uri FixFileUri(Uri uri)
        {
            // if we are a file scheme and we have a host...
            if (uri.IsAbsoluteUri
               && string.Compare(uri.Scheme, Uri.UriSchemeFile, StringComparison.OrdinalIgnoreCase) == 0
               && string.Compare(uri.OriginalString, 0, Uri.UriSchemeFile, 0, Uri.UriSchemeFile.Length, StringComparison.OrdinalIgnoreCase) != 0)
            {
                // reformat file:// as file:/// - otherwise it the host part is quite rightly assumed to bet a UNC address
                return new Uri(uri.AbsoluteUri);
            }
            else
            {
                return uri;
            }
        }

        private static Uri GetResolvedUri(Uri baseUri, Uri orgUri)
        {
            Uri resolvedAddress;
            // A relative orgUri with a null baseUri makes the Uri constructor throw.
            if (!orgUri.IsAbsoluteUri)
            {
                resolvedAddress = new Uri(baseUri, orgUri);
            }
            else
            {
                resolvedAddress = FixFileUri(orgUri);
            }
            return resolvedAddress;
        }

        /// <summary>
        /// Registers a URI to be renamed to point to a new location.
        /// </summary>
        /// <param name="baseUri">The base Uri to fix relative Uris.</param>
        /// <param name="originalSource">The original source, this can be relative.</param>
        /// <param name="redirectSource">The redirect to absolute Uris.</param>
        /// <example>
        /// ManageRedirectionMappings("pack://application:,,,/", "Dictionaries/Brushes.xaml", "Dictionaries/CustomBrushes.xaml");
        /// This method declare that any uses of "pack://application:,,,/Dictionaries/Brushes.xaml" will be
        /// redirects to "pack://application:,,,/Dictionaries/CustomBrushes.xaml".
        /// </example>
        private void ManageRedirectionMappings(Uri baseUri, Uri originalSource, Uri redirectSource)
        {
            Uri resolvedOriginalAddress = GetResolvedUri(baseUri, originalSource);

            // a mapping already exists, don't set it again, it leaks
            if (RedirectionMappings.TryGetValue(resolvedOriginalAddress, out var redirectResolve))
            {
                return;
            }

            Uri resolvedRedirectAddress = GetResolvedUri(baseUri, redirectSource);

            // no mapping exists, do change
            RedirectionMappings.Add(resolvedOriginalAddress, resolvedRedirectAddress);
        }
    }
}
