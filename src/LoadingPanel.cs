/// <summary>
/// Shown while the game waits on a long operation, such as switching to an account.
/// </summary>
public class LoadingPanel : Panel
{
}
