/*
 * Holds an Awari position and enforces its rules. The constructor validates and clones a board,
 * LegalMoves applies the feeding rule, and Play sows, captures, switches the turn and then checks
 * for the end. Each position reached while play goes on is counted under a text key, and a third
 * occurrence ends the game with a sweep. End checks also run at construction, so a decided
 * position that is passed in finishes at once.
 */
namespace MELDANIX.AwariMasters.Engine;

/// <summary>
/// Pits are ordered West-to-East: South uses 0..5, North 6..11.
/// Scoring seeds are kept outside pits but are otherwise conserved and displayed.
/// </summary>
public sealed class OwareGame
{
    private readonly int[] pits;
    /// <summary>
    /// Counts how often each position key has occurred, with the turn and both scores included.
    /// </summary>
    private readonly Dictionary<string, int> seen = [];

    /// <summary>Gets a read-only snapshot of the 12 pits.</summary>
    public IReadOnlyList<int> Pits => Array.AsReadOnly(pits);
    /// <summary>Gets South's scored seed total.</summary>
    public int SouthScore { get; private set; }
    /// <summary>Gets North's scored seed total.</summary>
    public int NorthScore { get; private set; }
    /// <summary>Gets the side to move.</summary>
    public Side Turn { get; private set; }
    /// <summary>Gets the current result, including ongoing play.</summary>
    public Outcome Result { get; private set; }
    /// <summary>Gets whether the game has ended.</summary>
    public bool IsOver => Result != Outcome.Ongoing;
    /// <summary>Gets the number of accepted sowings.</summary>
    public int MoveCount { get; private set; }

    /// <summary>Creates the standard 48-seed opening position.</summary>
    public OwareGame() : this(Enumerable.Repeat(4, 12).ToArray(), 0, 0, Side.South) { }

    /// <summary>Creates a validated saved or test position.</summary>
    public OwareGame(int[] board, int southScore, int northScore, Side turn)
    {
        if (board is null || board.Length != 12 || board.Any(x => x < 0))
            throw new ArgumentException("Board must contain 12 nonnegative pits.", nameof(board));
        // Seeds are conserved, so the pits plus both stores must total exactly 48.
        if (southScore < 0 || northScore < 0 || board.Sum() + southScore + northScore != 48)
            throw new ArgumentException("All 48 seeds must be accounted for.");
        if (!Enum.IsDefined(turn)) throw new ArgumentOutOfRangeException(nameof(turn));
        pits = (int[])board.Clone();
        SouthScore = southScore;
        NorthScore = northScore;
        Turn = turn;
        // A position that is already decided ends here and is not recorded.
        FinishIfNecessary();
        if (!IsOver) RecordPosition();
    }

    /// <summary>Returns non-empty active pits, applying Awari feeding obligations.</summary>
    public IReadOnlyList<int> LegalMoves()
    {
        if (IsOver) return [];
        int start = Turn == Side.South ? 0 : 6;
        bool oppositeEmpty = CountSide(Opponent(Turn)) == 0;
        List<int> moves = [];
        for (int pit = start; pit < start + 6; pit++)
            if (pits[pit] != 0 && (!oppositeEmpty || WouldFeed(pit))) moves.Add(pit);
        return moves;
    }

    /// <summary>Plays a legal sowing, applies capture/sweep/game-end rules, and advances the turn.</summary>
    public MoveResult Play(int pit)
    {
        if (!LegalMoves().Contains(pit)) throw new InvalidOperationException($"Illegal move: {pit}.");
        var owner = Turn;
        int seeds = pits[pit];
        pits[pit] = 0;
        int last = pit;
        for (int sown = 0; sown < seeds; sown++)
        {
            // The origin pit is skipped, which matters from 12 seeds on: 12 seeds from pit 0 fill
            // pits 1 to 11 once and drop the twelfth in pit 1, so last is 1.
            do { last = (last + 1) % 12; } while (last == pit);
            pits[last]++;
        }

        int captured = 0;
        var capturedPits = new List<int>();
        int cursor = last;
        // Capture walks back from the last pit while it stays on the opponent's row and holds 2 or
        // 3; adding 11 mod 12 steps one pit back.
        while (IsOwnedBy(cursor, Opponent(owner)) && pits[cursor] is 2 or 3)
        {
            capturedPits.Add(cursor);
            cursor = (cursor + 11) % 12;
        }
        // A capture that would take every seed on the opponent's row is not made: if that row
        // holds only a 2 and a 3 and both qualify, nothing is captured.
        if (capturedPits.Sum(x => pits[x]) < CountSide(Opponent(owner)))
            foreach (int capturedPit in capturedPits) { captured += pits[capturedPit]; pits[capturedPit] = 0; }

        if (owner == Side.South) SouthScore += captured; else NorthScore += captured;
        Turn = Opponent(owner);
        MoveCount++;
        FinishIfNecessary();
        // The position is recorded after the turn switch; its third occurrence sweeps each row to
        // its owner and ends the game.
        if (!IsOver && RecordPosition() >= 3) { SweepRemaining(); DetermineOutcome(); }
        return new(pit, last, captured, owner, Result);
    }

    private bool WouldFeed(int origin)
    {
        int cursor = origin;
        for (int sown = 0; sown < pits[origin]; sown++)
        {
            do { cursor = (cursor + 1) % 12; } while (cursor == origin);
            // Only the opponent of Turn is tested, so this is meaningful only for pits of the side
            // to move.
            if (IsOwnedBy(cursor, Opponent(Turn))) return true;
        }
        return false;
    }

    private void FinishIfNecessary()
    {
        // A score of 25 or more, or a 24-24 split, decides the game with no sweep.
        if (SouthScore >= 25 || NorthScore >= 25 || (SouthScore == 24 && NorthScore == 24))
        {
            DetermineOutcome(); return;
        }
        // Play ends if the mover's row is empty or it cannot feed an empty opponent; leftover
        // seeds go to each row's owner.
        if (CountSide(Turn) == 0 || LegalFeedingMovesAbsent())
        {
            SweepRemaining(); DetermineOutcome();
        }
    }

    private bool LegalFeedingMovesAbsent()
    {
        // An opponent that still has seeds never needs feeding.
        if (CountSide(Opponent(Turn)) > 0) return false;
        int start = Turn == Side.South ? 0 : 6;
        for (int pit = start; pit < start + 6; pit++) if (pits[pit] > 0 && WouldFeed(pit)) return false;
        return true;
    }

    private void SweepRemaining()
    {
        SouthScore += CountSide(Side.South);
        NorthScore += CountSide(Side.North);
        Array.Clear(pits);
    }

    private void DetermineOutcome() => Result = SouthScore > NorthScore ? Outcome.SouthWins : NorthScore > SouthScore ? Outcome.NorthWins : Outcome.Draw;

    private int RecordPosition()
    {
        string key = $"{Turn}:{SouthScore}:{NorthScore}:{string.Join(",", pits)}";
        seen.TryGetValue(key, out int count);
        // Returns the count including this occurrence, so 1 on first sight.
        return seen[key] = count + 1;
    }

    /// <summary>
    /// South owns pits 0 to 5 and North owns 6 to 11.
    /// </summary>
    private int CountSide(Side side) => pits.Skip(side == Side.South ? 0 : 6).Take(6).Sum();
    private static Side Opponent(Side side) => side == Side.South ? Side.North : Side.South;
    private static bool IsOwnedBy(int pit, Side side) => side == Side.South ? pit < 6 : pit >= 6;
}

/// <summary>Immutable description of a completed sowing.</summary>
public sealed record MoveResult(int Origin, int LastPit, int Captured, Side Player, Outcome Outcome);
