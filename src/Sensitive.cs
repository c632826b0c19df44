/*
 * Base for components that take a mood provider from the Moody container and mirror its value,
 * clamped to the mood range.
 */
using UnityEngine;
public abstract class Sensitive : Reactor<float, IMoody>, IMoody
{
    public IMoodyContainer Moody;

    protected sealed override IMoody getProviderFromUnityContainer()
    {
        return Moody.Result;
    }

    protected sealed override ObservableProperty<float> createProperty()
    {
        return new MoodProperty();
    }
}
