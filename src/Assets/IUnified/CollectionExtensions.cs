/*
 * Helper extensions for lists of interface values and the serializable containers that wrap them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.IUnified
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Linear scan that returns the index of the first element matching the predicate, or -1
        /// when none matches or the list is empty.
        /// </summary>
        public static int FirstIndexWhere<T>(this IList<T> list, System.Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
                if (predicate(list[i]))
                    return i;

            return -1;
        }

        public static List<TContainer> ToContainerList<TContainer, TInterface>(this IEnumerable<TInterface> interfaces)
            where TContainer : IUnifiedContainer<TInterface>, new()
            where TInterface : class
        {
            // A null sequence yields null rather than an empty list, and each item is wrapped in a
            // new container through its Result setter.
            return interfaces == null ? null : interfaces.Select(i =>
            {
                var container = new TContainer();
                container.Result = i; // this takes care of the unity-/non-unity object distinction
                return container;
            }).ToList();
        }
    }
}
