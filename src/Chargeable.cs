/*
 * Base for components that take their charge provider from the Charge container and mirror its
 * value as their own clamped charge.
 */
using UnityEngine;

public abstract class Chargeable : Reactor<float, ICharge>, ICharge
{
    public IChargeContainer Charge;

    protected override ICharge getProviderFromUnityContainer()
    {
        return Charge.Result;
    }

    protected override ObservableProperty<float> createProperty()
    {
        return new ChargeProperty();
    }
}
