/// <summary>
/// A float value provider under its own interface, apart from ICharge.
/// </summary>
public interface IMoody : IProvide<float>
{
}
