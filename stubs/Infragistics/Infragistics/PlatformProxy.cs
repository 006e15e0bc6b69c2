// Stands in for Infragistics' PlatformProxy: facts about the host the controls run in.
namespace Infragistics
{
    public static class PlatformProxy
    {
        /// <summary>
        /// The host's zoom, by which screen positions are divided. A WPF window has no browser zoom
        /// and its positions are already device-independent, so it is 1.
        /// </summary>
        public static double GetZoomFactor()
        {
            return 1.0;
        }
    }
}
