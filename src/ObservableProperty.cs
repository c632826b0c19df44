/*
 * Value holder that passes each assignment through an overridable constraint step. It raises
 * ValueChanged, with the old and new values, only when the stored value actually changes.
 */
using System;
using UnityEngine;

public class ObservableProperty<T>
{
    private T value;

    public ObservableProperty() { }
    public ObservableProperty(T value)
    {
        // Goes through the setter, so constraints apply; no handler can be attached yet, so no
        // event is seen.
        this.Value = value;
    }

    public T Value
    {
        get { return this.value; }
        set
        {
            var old = this.value;
            this.value = this.applyConstraints(value);
            // Compares the constrained value, so an assignment clamped back to the current value
            // raises nothing.
            if(!Equals(old, this.value))
            {
                OnValueChanged(new ValueChangeEventArgs<T>(old, this.value));
            }
        }
    }

    protected virtual T applyConstraints(T value)
    {
        return value;
    }

    public event ValueChangeEventHandler<T> ValueChanged;
    private void OnValueChanged(ValueChangeEventArgs<T> e)
    {
        ValueChangeEventHandler<T> handler = this.ValueChanged;
        if(handler != null) { handler(this, e); }
    }
}

public class ValueChangeEventArgs<T> : EventArgs
{
    public ValueChangeEventArgs(T oldValue, T newValue)
    {
        this.OldValue = oldValue;
        this.NewValue = newValue;
    }

    public T OldValue { get; private set; }
    public T NewValue { get; private set; }
}
