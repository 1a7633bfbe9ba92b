using System.Windows.Forms;

/// <summary>
/// Initializes application-wide Windows Forms settings.
/// </summary>
internal static class ApplicationConfiguration
{
    /// <summary>
    /// Configures visual styles and DPI behavior before the main form is displayed.
    /// </summary>
    public static void Initialize()
    {
        // These calls must run before any form or window is created, or they do not take effect.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.SetHighDpiMode(HighDpiMode.SystemAware);
    }
}
