/// <summary>
/// Base for boolean trigger providers, which start out false.
/// </summary>
public abstract class Trigger : Provider<bool>, ITrigger
{
    protected sealed override ObservableProperty<bool> createProperty()
    {
        return new ObservableProperty<bool>(false);
    }
}
