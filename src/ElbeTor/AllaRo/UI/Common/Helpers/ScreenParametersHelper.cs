using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ElbeTor.AllaRo.UI.Common.Helpers
{
    /// <summary>
    /// Reads the desktop's logical DPI through GDI.
    /// </summary>
    public class ScreenParametersHelper
    {
        /// <summary>
        /// Index codes passed unchanged to GetDeviceCaps, so members must not be renumbered.
        /// </summary>
        public enum DeviceCap
        {
            /// <summary>
            /// Device driver version
            /// </summary>
            DriverVersion = 0,
            /// <summary>
            /// Device classification
            /// </summary>
            Technology = 2,
            /// <summary>
            /// Horizontal size in millimeters
            /// </summary>
            HorizontalSize = 4,
            /// <summary>
            /// Vertical size in millimeters
            /// </summary>
            VerticalSize = 6,
            /// <summary>
            /// Horizontal width in pixels
            /// </summary>
            HorizontalResolution = 8,
            /// <summary>
            /// Vertical height in pixels
            /// </summary>
            VerticalResolution = 10,
            /// <summary>
            /// Number of bits per pixel
            /// </summary>
            BitsPerPixel = 12,
            /// <summary>
            /// Number of planes
            /// </summary>
            PlanesNumber = 14,
            /// <summary>
            /// Number of brushes the device has
            /// </summary>
            BrushesNumber = 16,
            /// <summary>
            /// Number of pens the device has
            /// </summary>
            PensNumber = 18,
            /// <summary>
            /// Number of markers the device has
            /// </summary>
            MarkersNumber = 20,
            /// <summary>
            /// Number of fonts the device has
            /// </summary>
            FontsNumber = 22,
            /// <summary>
            /// Number of colors the device supports
            /// </summary>
            ColorsNumber = 24,
            /// <summary>
            /// Size required for device descriptor
            /// </summary>
            PDeviceSize = 26,
            /// <summary>
            /// Curve capabilities
            /// </summary>
            CurveCaps = 28,
            /// <summary>
            /// Line capabilities
            /// </summary>
            LineCaps = 30,
            /// <summary>
            /// Polygonal capabilities
            /// </summary>
            PolygonalCaps = 32,
            /// <summary>
            /// Text capabilities
            /// </summary>
            TextCaps = 34,
            /// <summary>
            /// Clipping capabilities
            /// </summary>
            ClipCaps = 36,
            /// <summary>
            /// Bitblt capabilities
            /// </summary>
            RasterCaps = 38,
            /// <summary>
            /// Length of the X leg
            /// </summary>
            AspectX = 40,
            /// <summary>
            /// Length of the Y leg
            /// </summary>
            AspectY = 42,
            /// <summary>
            /// Length of the hypotenuse
            /// </summary>
            AspectXY = 44,
            /// <summary>
            /// Shading and Blending caps
            /// </summary>
            ShadeAndBlendCaps = 45,
            /// <summary>
            /// Logical pixels per inch in X
            /// </summary>
            HorizontalPPI = 88,
            /// <summary>
            /// Logical pixels per inch in Y
            /// </summary>
            VerticalPPI = 90,
            /// <summary>
            /// Number of entries in physical palette
            /// </summary>
            PaletteSize = 104,
            /// <summary>
            /// Number of reserved entries in palette
            /// </summary>
            PaletteReservedSize = 106,
            /// <summary>
            /// Actual color resolution
            /// </summary>
            ColorResolution = 108,
            /// <summary>
            /// Physical Width in device units
            /// </summary>
            PhysicalWidth = 110,
            /// <summary>
            /// Physical Height in device units
            /// </summary>
            PhysicalHeight = 111,
            /// <summary>
            /// Physical Printable Area x margin
            /// </summary>
            PhysicalOffsetX = 112,
            /// <summary>
            /// Physical Printable Area y margin
            /// </summary>
            PhysicalOffsetY = 113,
            /// <summary>
            /// Scaling factor x
            /// </summary>
            ScalingFactorX = 114,
            /// <summary>
            /// Scaling factor y
            /// </summary>
            ScalingFactorY = 115,
            /// <summary>
            /// Current vertical refresh rate of the display device (for displays only) in Hz
            /// </summary>
            VerticalRefreshRate = 116,
            /// <summary>
            /// Vertical height of entire desktop in pixels
            /// </summary>
            DesktopVerticalResolution = 117,
            /// <summary>
            /// Horizontal width of entire desktop in pixels
            /// </summary>
            DesktopHorizontalResolution = 118,
            /// <summary>
            /// Preferred blt alignment
            /// </summary>
            BltAlignment = 119
        }

        /// <summary>
        /// GetDeviceCaps has no ANSI or Unicode variants, hence ExactSpelling. The DeviceCap
        /// argument is marshalled as its int value.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetDeviceCaps([In] IntPtr hDC, [In] DeviceCap parameter);

        /// <summary>
        /// Returns logical pixels per inch of the desktop device context, one value per axis, read
        /// from the desktop rather than any particular window. 96 is the 100% baseline, so 144
        /// means 150% scaling. Any exception yields 96 by 96.
        /// </summary>
        public static DPI GetCurrentDpi()
        {
            DPI dpi;
            try
            {
                // IntPtr.Zero gives a Graphics for the whole screen.
                using (var g = Graphics.FromHwnd(IntPtr.Zero))
                {
                    // While the HDC is held, g may not be drawn on. It must be released before the
                    // using block disposes g, hence the inner finally.
                    var desktop = g.GetHdc();
                    try
                    {
                        int horizontal = GetDeviceCaps(desktop, DeviceCap.HorizontalPPI);
                        int vertical = GetDeviceCaps(desktop, DeviceCap.VerticalPPI);
                        dpi = new DPI(horizontal, vertical);
                    }
                    finally
                    {
                        g.ReleaseHdc(desktop);
                    }
                }
            }
            catch
            {
                dpi = new DPI();
            }

            return dpi;
        }

        /// <summary>
        /// Immutable pair of DPI values; the parameterless constructor keeps the 96 default on both
        /// axes.
        /// </summary>
        public class DPI
        {

            private int m_Horizontal = 96;

            private int m_Vertical = 96;

            public DPI() { }

            /// <summary>
            /// Values are stored as given, with no range check.
            /// </summary>
            public DPI(int horizontal, int vertical) : this()
            {
                m_Horizontal = horizontal;
                m_Vertical = vertical;
            }

            public int Horizontal
            {
                get
                {
                    return m_Horizontal;
                }
            }

            public int Vertical
            {
                get
                {
                    return m_Vertical;
                }
            }
        }
    }
}
