using System.Drawing;
using System.Windows.Forms;
using MELDANIX.AwariMasters.Engine;

namespace TorvaLin;

/// <summary>
/// The board window: the player sows South's pits and the computer answers for North.
/// </summary>
internal sealed class MainForm : Form
{
    private readonly Button[] pitButtons = new Button[12];
    private readonly Label northScore = new() { Bounds = new Rectangle(10, 10, 420, 20) };
    private readonly Label southScore = new() { Bounds = new Rectangle(10, 175, 420, 20) };
    private readonly Label status = new() { Bounds = new Rectangle(10, 200, 420, 40) };
    private readonly Button newGame = new() { Bounds = new Rectangle(10, 245, 100, 28), Text = "New game" };
    // The pause lets the player see and hear their sowing before North answers.
    private readonly System.Windows.Forms.Timer northTimer = new() { Interval = 700 };
    private readonly BeanDropAudio audio = new();
    private OwareGame game = new();
    private string lastMove = "";

    public MainForm()
    {
        Text = "Oware";
        ClientSize = new Size(440, 283);
        for (int pit = 0; pit < 12; pit++)
        {
            // South's row runs left to right below and North's right to left above, so sowing goes
            // counter-clockwise.
            int column = pit < 6 ? pit : 11 - pit;
            int top = pit < 6 ? 105 : 35;
            int origin = pit;
            pitButtons[pit] = new Button { Bounds = new Rectangle(10 + column * 70, top, 64, 64), Font = new Font(Font.FontFamily, 16) };
            pitButtons[pit].Click += (_, _) => Sow(origin);
        }
        northTimer.Tick += (_, _) =>
        {
            northTimer.Stop();
            Sow(OwareComputerPlayer.ChooseMove(game));
        };
        newGame.Click += (_, _) =>
        {
            northTimer.Stop();
            audio.Stop();
            game = new();
            lastMove = "";
            Redraw();
        };
        FormClosed += (_, _) =>
        {
            northTimer.Dispose();
            audio.Dispose();
        };
        Controls.AddRange([.. pitButtons, northScore, southScore, status, newGame]);
        Redraw();
    }

    private void Sow(int pit)
    {
        var move = game.Play(pit);
        audio.Play();
        lastMove = $"{move.Player} sowed pit {move.Origin} and captured {move.Captured}. ";
        Redraw();
        if (game.Turn == Side.North && !game.IsOver) northTimer.Start();
    }

    private void Redraw()
    {
        var legalMoves = game.LegalMoves();
        for (int pit = 0; pit < 12; pit++)
        {
            pitButtons[pit].Text = game.Pits[pit].ToString();
            // Only the player's legal pits can be clicked, never while North is to move.
            pitButtons[pit].Enabled = game.Turn == Side.South && legalMoves.Contains(pit);
        }
        northScore.Text = $"North: {game.NorthScore}";
        southScore.Text = $"South: {game.SouthScore}";
        status.Text = lastMove + game.Result switch
        {
            Outcome.SouthWins => $"South wins {game.SouthScore}–{game.NorthScore}.",
            Outcome.NorthWins => $"North wins {game.NorthScore}–{game.SouthScore}.",
            Outcome.Draw => $"Draw {game.SouthScore}–{game.NorthScore}.",
            _ => $"{game.Turn} to move.",
        };
    }
}
