/// <summary>
/// Builds the normal, pressed and disabled sprite names by adding "_00", "_01" and "_02" to one
/// base name.
/// </summary>
public class ImpactIcon
{
    public string Normal;
    public string Pressed;
    public string Disabled;

    public ImpactIcon(string basename)
    {
        Normal = basename + "_00";
        Pressed = basename + "_01";
        Disabled = basename + "_02";
    }
}
