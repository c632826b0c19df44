/// <summary>
/// A bool provider; machines read switches through containers holding one.
/// </summary>
public interface ITrigger : IProvide<bool>
{
}
