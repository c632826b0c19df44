/// <summary>
/// A float value provider under its own interface, apart from IMoody.
/// </summary>
public interface ICharge : IProvide<float>
{
}
