/*
 * Picks a computer move by playing each legal move on a copied game and scoring it with a
 * depth-limited alpha-beta minimax, always from the view of the side that was to move. Evaluate
 * scores the leaves, Copy keeps the real game untouched, and tied moves are chosen at random.
 */
namespace MELDANIX.AwariMasters.Engine;

/// <summary>
/// Small rule-aware search for computer play.
/// </summary>
internal static class OwareComputerPlayer
{
    /// <summary>
    /// Chooses the current player's move.
    /// </summary>
    public static int ChooseMove(OwareGame game)
    {
        var legalMoves = game.LegalMoves();
        if (legalMoves.Count == 0) throw new InvalidOperationException("No legal computer move.");
        var owner = game.Turn;
        List<int> best = [];
        double bestScore = double.NegativeInfinity;
        foreach (int move in legalMoves)
        {
            var branch = Copy(game);
            branch.Play(move);
            // Depth 2 after the root move gives three plies in all; passing owner keeps every
            // score in the original mover's view.
            double score = Search(branch, 2, owner, double.NegativeInfinity, double.PositiveInfinity);
            // Scores within 0.0001 count as equal, so floating-point noise does not drop a tied
            // move.
            if (score > bestScore + 0.0001) { bestScore = score; best.Clear(); best.Add(move); }
            else if (Math.Abs(score - bestScore) <= 0.0001) best.Add(move);
        }
        return best[Random.Shared.Next(best.Count)];
    }

    private static double Search(OwareGame game, int depth, Side player, double alpha, double beta)
    {
        if (depth == 0 || game.IsOver) return Evaluate(game, player);
        var legalMoves = game.LegalMoves();
        if (legalMoves.Count == 0) return Evaluate(game, player);
        // Levels where the searched player moves take the maximum and the others the minimum; once
        // beta meets alpha, the remaining siblings cannot change the parent's choice.
        bool maximize = game.Turn == player;
        double value = maximize ? double.NegativeInfinity : double.PositiveInfinity;
        foreach (int move in legalMoves)
        {
            var branch = Copy(game);
            branch.Play(move);
            double child = Search(branch, depth - 1, player, alpha, beta);
            if (maximize) { value = Math.Max(value, child); alpha = Math.Max(alpha, value); }
            else { value = Math.Min(value, child); beta = Math.Min(beta, value); }
            if (beta <= alpha) break;
        }
        return value;
    }

    private static double Evaluate(OwareGame game, Side player)
    {
        int own = player == Side.South ? game.SouthScore : game.NorthScore;
        int opp = player == Side.South ? game.NorthScore : game.SouthScore;
        // A finished game outweighs any heuristic: a win scores 100000 plus the margin, a loss
        // -100000 plus the negative margin, and a tie 0.
        if (game.IsOver) return own > opp ? 100000 + own - opp : own < opp ? -100000 + own - opp : 0;
        int start = player == Side.South ? 0 : 6;
        int oppStart = player == Side.South ? 6 : 0;
        int ownSeeds = Enumerable.Range(start, 6).Sum(i => game.Pits[i]);
        int oppSeeds = Enumerable.Range(oppStart, 6).Sum(i => game.Pits[i]);
        int ownPits = Enumerable.Range(start, 6).Count(i => game.Pits[i] > 0);
        int oppPits = Enumerable.Range(oppStart, 6).Count(i => game.Pits[i] > 0);
        // Stored seeds weigh most: scores 10 to 8, row seeds 12 to 18 and filled pits 4 to 5 give
        // 60 - 1.8 - 0.6 = 57.6.
        return 30.0 * (own - opp) + 0.3 * (ownSeeds - oppSeeds) + 0.6 * (ownPits - oppPits);
    }

    /// <summary>
    /// The copy goes through the validating constructor, so it gets its own pit array and a fresh
    /// repetition record.
    /// </summary>
    private static OwareGame Copy(OwareGame source) => new(source.Pits.ToArray(), source.SouthScore, source.NorthScore, source.Turn);
}
