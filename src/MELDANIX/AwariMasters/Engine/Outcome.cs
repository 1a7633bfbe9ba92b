namespace MELDANIX.AwariMasters.Engine;

/// <summary>The state of a game; Ongoing comes first, as the default, until the game ends.</summary>
public enum Outcome { Ongoing, SouthWins, NorthWins, Draw }
