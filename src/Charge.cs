/// <summary>
/// Base for float charge providers whose value is clamped between 0 and 1.
/// </summary>
public abstract class Charge : Provider<float>, ICharge
{
    protected override ObservableProperty<float> createProperty()
    {
        return new ChargeProperty();
    }  
}
