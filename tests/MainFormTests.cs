using System.Windows.Forms;
using TorvaLin;
using Xunit;

// The window and the sound device are shared by the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Oware.Tests;

/// <summary>
/// The main window, played through its buttons as a user clicks them.
/// </summary>
public class MainFormTests
{
    [Fact]
    public void SouthSowsNorthAnswersAndNewGameStartsAgain()
    {
        using var form = new MainForm();
        form.Show();
        var buttons = form.Controls.OfType<Button>().ToList();
        var pits = buttons.Take(12).ToList();
        Assert.Equal([.. Enumerable.Repeat(true, 6), .. Enumerable.Repeat(false, 6)], pits.Select(pit => pit.Enabled));

        pits[2].PerformClick();
        Assert.Equal("0", pits[2].Text);
        Assert.DoesNotContain(pits, pit => pit.Enabled);

        // North answers once its timer has fired, and then South's pits are open again.
        var deadline = DateTime.Now.AddSeconds(10);
        while (!pits.Any(pit => pit.Enabled) && DateTime.Now < deadline)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.Contains(form.Controls.OfType<Label>(), label => label.Text.StartsWith("North sowed pit "));
        Assert.Equal(48, pits.Sum(pit => int.Parse(pit.Text)));

        buttons[12].PerformClick();
        Assert.All(pits, pit => Assert.Equal("4", pit.Text));
    }
}
