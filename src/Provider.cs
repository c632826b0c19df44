/*
 * Base for components that own an observable value and let subclasses react to its changes. The
 * property is built in the constructor by the overridable createProperty, and each change to Value
 * is routed to OnValueChanged with the old and new values.
 */
using UnityEngine;

public abstract class Provider<T> : MonoBehaviour, IProvide<T>
{
    private ObservableProperty<T> property;

    public Provider()
    {
        property = createProperty();
        property.ValueChanged += property_ValueChanged;
    }

    #region IProvide<T>

    ObservableProperty<T> IProvide<T>.Property
    {
        get { return property; }
    }

    public T Value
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

    private void property_ValueChanged(object sender, ValueChangeEventArgs<T> e)
    {
        OnValueChanged(e.OldValue, e.NewValue);
    }

    protected virtual ObservableProperty<T> createProperty()
    {
        return new ObservableProperty<T>();
    }

    protected virtual void OnValueChanged(T oldValue, T newValue)
    { }
}
