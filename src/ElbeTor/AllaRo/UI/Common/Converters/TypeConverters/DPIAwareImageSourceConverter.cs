/*
 * Converts a string or Uri to an image source, preferring a file whose name carries a dpi suffix
 * that matches the screen. The screen dpi is read on each call and rounded up to 96, 120, 144 or
 * 192. A relative value is resolved against the markup's base uri, and files named name.dpi.ext
 * are tried from that dpi upward. If no such file loads, or no absolute uri results, the base
 * ImageSourceConverter handles the original value.
 */
using System;
using System.ComponentModel;
using System.IO.Packaging;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Markup;

namespace ElbeTor.AllaRo.UI.Common.Converters.TypeConverters
{
    /// <summary>
    /// Converts Image Sources based on the current system dpi,
    /// supports older dpi based icons.
    /// if image sources does not support system DPI, next higher size
    /// will be selected.
    /// Converts Any Object to <see cref="ImageSource"/>.
    /// </summary>
    public class DPIAwareImageSourceConverter : ImageSourceConverter
    {
        /// <summary>
        /// Marks the end of the search loop once no higher supported dpi remains.
        /// </summary>
        private const int NoDpi = 0;
        private const string ApplicationPackageUri = "APPLICATION_PACKAGE_URI";

        #region Static Methods
        public DPIAwareImageSourceConverter()
        { }

        /// <summary>
        /// Created on the first read of Current and reused afterwards; the converter keeps no
        /// per-call state in fields.
        /// </summary>
        private static DPIAwareImageSourceConverter current;
        public static DPIAwareImageSourceConverter Current
        {
            get
            {
                if (current == null)
                {
                    current = new DPIAwareImageSourceConverter();
                }
                return current;
            }
        }
        #endregion

        #region Override Methods

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            int dpi;
            int nextDpi;
            ImageSource imageSource = null;
            Uri uri = null;
            string path;
            string directory;
            string fileName;
            string fileNameWithoutExt;
            string fileExtension;

            if (value == null)
            {
                // A null value raises the conversion exception instead of reaching
                // base.ConvertFrom.
                throw GetConvertFromException(value);
            }

            // Is value a string (most common for markup) or a Uri?
            if ((value as string != null && !String.IsNullOrEmpty((string)value)) || value as Uri != null)
            {
                // A Graphics for a zero window handle reports the desktop's horizontal dpi, for
                // example 120 at 125% scaling.
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    dpi = GetDPIFromDefault(graphics.DpiX);
                }
                if (dpi != NoDpi)
                {
                    ImageSourceLocation resolved = Resolve(context, value);
                    uri = resolved.BaseUri == null ? resolved.SourceUri :
                                             new Uri(resolved.BaseUri, resolved.SourceUri);
                }
                // A relative uri, left so without a context or IUriContext, has no path for
                // UriBuilder and goes to the base converter as it is.
                if (uri != null && uri.IsAbsoluteUri)
                {
                    UriBuilder builder = new UriBuilder(uri);
                    path = builder.Path;
                    fileName = System.IO.Path.GetFileName(path);
                    // The directory keeps its trailing slash: path /App/Icons/Save.png gives
                    // /App/Icons/, with Save and .png as the name parts.
                    directory = path.Substring(0, path.Length - fileName.Length);
                    fileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(fileName);
                    fileExtension = System.IO.Path.GetExtension(fileName);
                    do
                    {
                        // At 120 dpi the attempts are Save.120.png, then Save.144.png, then
                        // Save.192.png.
                        builder.Path = String.Concat(directory,
                                                    fileNameWithoutExt,
                                                    ".",
                                                    dpi.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                    fileExtension);

                        try
                        {
                            imageSource = BitmapFrame.Create(builder.Uri,
                                                            BitmapCreateOptions.None,
                                                            BitmapCacheOption.Default);
                            // The first file that loads ends the search, so files for a lower dpi
                            // than the screen's are never tried.
                            break;
                        }
                        catch
                        {
                            // Asking for dpi + 1 moves up one tier, so 121 gives 144; at 192, the
                            // value 193 still gives 192, which equals dpi and ends the loop. Any
                            // exception from the load is caught here.
                            nextDpi = GetDPIFromDefault(dpi + 1);
                            dpi = nextDpi == dpi ? NoDpi : nextDpi;
                        }

                    }
                    while (dpi != NoDpi);
                }
            }

            if (imageSource == null)
            {
                // Also reached for empty strings, other value types, relative uris without a base,
                // or when no density-specific file could be loaded. The original value is then
                // converted without any dpi suffix.
                return base.ConvertFrom(context, culture, value);
            }
            return imageSource;
        }

        #endregion

        /// <summary>
        /// A null BaseUri means SourceUri is used on its own.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct ImageSourceLocation
        {
            internal Uri BaseUri;
            internal Uri SourceUri;
        }

        private static ImageSourceLocation Resolve(ITypeDescriptorContext context, object value)
        {
            ImageSourceLocation info = new ImageSourceLocation();

            // ConvertFrom only calls this with a non-empty string or a Uri, so any other value is
            // cast to Uri.
            if (value as String != null)
            {
                info.SourceUri = new Uri((string)value, UriKind.RelativeOrAbsolute);
            }
            else
            {
                info.SourceUri = (Uri)value;
            }
            // Absolute uris keep BaseUri null, and relative ones without a context stay relative.
            if (!info.SourceUri.IsAbsoluteUri && context != null)
            {
                IUriContext baseUri = (IUriContext)context.GetService(typeof(IUriContext));
                if (baseUri != null)
                {
                    if (baseUri.BaseUri != null)
                    {
                        info.BaseUri = baseUri.BaseUri;
                        if (!info.BaseUri.IsAbsoluteUri)
                        {
                            // A relative base is made absolute against the package uri that
                            // PackUriHelper.Create builds from the ApplicationPackageUri constant.
                            info.BaseUri = new Uri(PackUriHelper.Create(new Uri(ApplicationPackageUri)), info.BaseUri);
                        }
                    }
                    else
                    {
                        // With an IUriContext but no base uri, the package root serves as the
                        // base.
                        info.BaseUri = PackUriHelper.Create(new Uri(ApplicationPackageUri));
                    }
                }
            }
            return info;
        }

        /// <remarks>
        /// Rounds up to the next supported dpi: 96, 120, 144 or 192.
        /// </remarks>
        private static int GetDPIFromDefault(double givenDPI)
        {
            const int DPI_Default = 96;
            const int DPI_120 = 120;
            const int DPI_144 = 144;
            const int DPI_192 = 192;

            // Values round up to a tier: 96 stays 96, 100 gives 120, and anything above 144 gives
            // 192.
            if (givenDPI <= DPI_Default)
                return DPI_Default;
            if (givenDPI <= DPI_120)
                return DPI_120;
            if (givenDPI <= DPI_144)
                return DPI_144; return DPI_192;
        }
    }
}
