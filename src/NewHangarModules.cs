/// <summary>
/// The module list of the hangar's warehouse panels: the list of Modules, which it extends with
/// Hide(bool).
/// </summary>
public class NewHangarModules : Modules
{
    public void Hide(bool hide)
    {
        NGUITools.SetActiveSelf(gameObject, !hide);
    }
}
