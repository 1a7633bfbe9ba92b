using System.Windows.Forms;
using TorvaLin;

/// <summary>
/// The program's entry point.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Opens the board window and runs until it closes.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        Application.Run(new MainForm());
    }
}
