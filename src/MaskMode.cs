/// <summary>
/// Two mask modes; INNER is zero, so it is what a default-initialized field holds.
/// </summary>
public enum MaskMode {
    INNER = 0, // Default
    FULL = 1
}
