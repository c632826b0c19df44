// Stand-in for the IUnified asset's container base class (the asset is not part of this project
// and is not served by any registry): it only holds the serialised object reference that
// IUnifiedContainer<TResult> casts to its interface.
using System;
using UnityEngine;

namespace IUnifiedContainerBase
{
    [Serializable]
    public abstract class IUnifiedContainerBase
    {
        [SerializeField]
        protected UnityEngine.Object ObjectField;
    }
}
