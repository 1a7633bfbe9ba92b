namespace MELDANIX.AwariMasters.Engine;

/// <summary>A player: South owns pits 0..5 and moves first, North owns pits 6..11.</summary>
public enum Side { South, North }
