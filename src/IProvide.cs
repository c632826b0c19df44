/*
 * Links value providers that expose an ObservableProperty to consumers that hold such a provider.
 */
using UnityEngine;

public delegate void ValueChangeEventHandler<T>(object sender, ValueChangeEventArgs<T> e);

public interface IProvide<T>
{
	ObservableProperty<T> Property { get; }
}

public interface IReactOn<TValue, TProvider> where TProvider : IProvide<TValue>
{
	TProvider Provider { get; set; }
}
