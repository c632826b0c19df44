/*
 * Holds a value typed as TResult next to the base class's ObjectField and keeps the two in step
 * lazily.
 */
using Assets.IUnified;
using System;
using UnityEngine;

[Serializable]
public abstract partial class IUnifiedContainer<TResult> : IUnifiedContainerBase.IUnifiedContainerBase
    where TResult : class
{
    private TResult _result;

    public TResult Result
    {
        // When no value has been set, ObjectField cast to TResult is used and cached.
        get { return _result ?? (_result = ObjectField as TResult); }
        set
        {
            _result = value;
            // A value that is not a Unity object stores null here.
            ObjectField = _result as UnityEngine.Object;
        }
    }

    public UnityEngine.Object Object
    {
        get { return ObjectField != null ? ObjectField : (ObjectField = _result as UnityEngine.Object); }
    }
}
