/// <summary>
/// Base for components driven by the trigger in their Trigger container, mirroring its on or off
/// state, which starts false.
/// </summary>
public abstract class Triggerable : Reactor<bool, ITrigger>, ITrigger
{
    public ITriggerContainer Trigger;

    protected sealed override ITrigger getProviderFromUnityContainer()
    {
        return Trigger.Result;
    }

    protected sealed override ObservableProperty<bool> createProperty()
    {
        return new ObservableProperty<bool>(false);
    }
}
