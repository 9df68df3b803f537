/// <summary>
/// Enumerates the selectable connection targets, numbered from zero in declaration order.
/// </summary>
public enum IPToConnections
{         
    game_server01_warbotsonline_com,
    dev_warbotsonline_com,
    alpha_warbotsonline_com,
    ip_192_168_10_150_Jack,
    ip_192_168_10_154,
    localhost
};
