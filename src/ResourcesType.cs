/// <summary>
/// The resources that ResourcesManager keeps and that purchases are paid with.
/// </summary>
public enum ResourcesType
{
    Coins,
    Energy,
    XPPoints
}
