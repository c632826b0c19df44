/*
 * Presents a list of containers as an IList of the interface values they hold. Every call fetches
 * the current list through the stored delegate. Reads unwrap each container's Result, and writes
 * wrap the item in a fresh container. A null container reads as a null item.
 */
using Assets.IUnified;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IUnifiedContainers<TContainer, TInterface>
    : IList<TInterface> where TContainer : IUnifiedContainer<TInterface>, new()
    where TInterface : class
{
    /// <summary>
    /// Called on every operation, so the view always reflects whatever list the delegate returns at
    /// that moment.
    /// </summary>
    private readonly System.Func<IList<TContainer>> _getList;

    public IUnifiedContainers(System.Func<IList<TContainer>> getList)
    {
        _getList = getList;
    }

    public int Count
    {
        get { return _getList().Count; }
    }

    public bool IsReadOnly
    {
        get { return _getList().IsReadOnly; }
    }

    public IEnumerator<TInterface> GetEnumerator()
    {
        return _getList().Select(c => c == null ? null : c.Result).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(TInterface item)
    {
        var list = _getList();
        var container = new TContainer();
        // Add and Insert always wrap, so a null item is stored as a container with a null Result,
        // never as a null entry.
        container.Result = item;
        list.Add(container);
    }

    public void Clear()
    {
        _getList().Clear();
    }

    public bool Contains(TInterface item)
    {
        var list = _getList();
        return IndexOf(list, item) >= 0;
    }

    public void CopyTo(TInterface[] array, int arrayIndex)
    {
        var list = _getList().Select(e => e == null ? null : e.Result).ToList();
        // The values are first unwrapped into a temporary list and then copied in one block
        // starting at arrayIndex.
        System.Array.Copy(list.ToArray(), 0, array, arrayIndex, list.Count);
    }

    public bool Remove(TInterface item)
    {
        var list = _getList();
        var i = IndexOf(list, item);
        if (i < 0)
            return false;
        list.RemoveAt(i);
        return true;
    }

    public int IndexOf(TInterface item)
    {
        return IndexOf(_getList(), item);
    }

    public void Insert(int index, TInterface item)
    {
        var list = _getList();
        var container = new TContainer();
        container.Result = item;
        list.Insert(index, container);
    }

    public void RemoveAt(int index)
    {
        _getList().RemoveAt(index);
    }

    public TInterface this[int index]
    {
        get
        {
            var s = _getList()[index];
            return s == null ? null : s.Result;
        }
        set
        {
            var list = _getList();
            var container = new TContainer();
            container.Result = value;
            // Replaces the container at index rather than changing the Result of the one already
            // there.
            list[index] = container;
        }
    }

    private static int IndexOf(IList<TContainer> list, TInterface item)
    {
        // A null item matches a null container or one whose Result is null; any other item matches
        // by reference equality on Result.
        return list.FirstIndexWhere(c => item == null ? c == null || c.Result == null : c != null && c.Result == item);
    }
}
