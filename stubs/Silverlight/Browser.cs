// Stand-in of Silverlight's browser bridge: the browser is not rebuilt, so the window only keeps
// the address it is sent to.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public sealed class HtmlWindow
    {
        /// <summary>Plug-in side: the address last navigated to.</summary>
        public Uri Address { get; private set; }

        public void Navigate(Uri navigateToUri) => Address = navigateToUri;
    }
}
