/*
 * Base for components that mirror a provider's value in their own observable property and react to
 * it. On enable, the provider is fetched from the subclass's container and its current value is
 * copied. After that, each change is copied over while forwarding is on and is passed to
 * OnValueChanged. On disable, the provider is dropped and the value is reset to its default.
 */
using UnityEngine;

public abstract class Reactor<TValue, TProvider> : MonoBehaviour, IReactOn<TValue, TProvider>, IProvide<TValue>
    where TProvider : IProvide<TValue>
{
    private ObservableProperty<TValue> property;
    private TProvider provider;

    public Reactor()
    {
        EnablePropertyForwarding = true;
        property = createProperty();
    }

    #region IProvide<TValue>

    ObservableProperty<TValue> IProvide<TValue>.Property
    {
        get { return property; }
    }
    
    public TValue Value
    {
        get
        {
            return property.Value;
        }
        protected set
        {
            property.Value = value;
        }
    }

    #endregion

    #region IReactOn<TValue, TProvider>

    public TProvider Provider
    {
        get
        {
            return provider;
        }
        set
        {
            // Unsubscribes from the old provider first, so only the current one drives this
            // reactor.
            if(provider != null)
            {
                provider.Property.ValueChanged -= provider_ValueChanged;
            }

            provider = value;

            if(provider != null)
            {
                // This copy does not call OnValueChanged, which is why OnEnable then calls it with
                // the current value as both old and new.
                Value = provider.Property.Value;
                provider.Property.ValueChanged += provider_ValueChanged;
            }
            else
            {
                Value = default(TValue);
            }
        }
    }

    protected bool EnablePropertyForwarding
    {
        get;
        set;
    }

    #endregion

    protected abstract TProvider getProviderFromUnityContainer();

    protected virtual ObservableProperty<TValue> createProperty()
    {
        return new ObservableProperty<TValue>();
    }

    public virtual void OnEnable()
    {
        Provider = getProviderFromUnityContainer();
        OnValueChanged(Value, Value);
    }

    public virtual void OnDisable()
    {
        Provider = default(TProvider);
    }

    private void provider_ValueChanged(object sender, ValueChangeEventArgs<TValue> e)
    {
        if (EnablePropertyForwarding)
        {
            // With forwarding off, OnValueChanged still runs, but this reactor's own value is left
            // as it was.
            property.Value = e.NewValue;
        }

        OnValueChanged(e.OldValue, e.NewValue);
    }

    protected abstract void OnValueChanged(TValue oldValue, TValue newValue);
}
