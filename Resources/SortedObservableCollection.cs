/*
 * Keeps an ObservableCollection in sorted order. Inserts ignore the requested index and go to the
 * position found by a linear scan. Items that raise PropertyChanged are moved again when the
 * watched property changes. Order comes from the given IComparer, or from T's own IComparable when
 * none is given. Insert, remove, clear, set and re-sort all take the same one-slot semaphore, and
 * each reaches ObservableCollection's own methods, which raise the change notifications.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace App.Resources;

public class SortedObservableCollection<T> : ObservableCollection<T> {
    private IComparer comparer;
    /// <summary>
    /// Negative when x sorts before y.
    /// </summary>
    private int GetIndex(T x, T y) {
        if (comparer == null) return ((IComparable)x).CompareTo(y);
        return comparer.Compare(x, y);
    }

    /// <summary>
    /// Linear search by Equals; returns Count when the item is absent.
    /// </summary>
    private int IndexOf(T tInsert) {
        var retVal = Count;
        for (var index = 0; index < Count; index++) {
            if (!this[index].Equals(tInsert)) continue;

            retVal = index;
            break;
        }
        return retVal;
    }

    /// <summary>
    /// Returns the first index whose item sorts after tInsert, so equal items keep insertion order
    /// and the new one goes after them. With no greater item it gives Count, or Count - 1 when
    /// insert is false and there are at least two items.
    /// </summary>
    private int FindIndex(T tInsert, bool insert = true) {
        var retVal = -1;

        if (Count == 0) return 0;

        if (Count == 1) return GetIndex(tInsert, this[0]) < 0 ? 0 : 1;

        var index = -1;
        for (var iIndex = 0; iIndex < Count; iIndex++)
            if (GetIndex(tInsert, this[iIndex]) < 0) {
                index = iIndex;
                break;
            }

        if (index == -1)
            retVal = insert ? Count : Count - 1;
        else
            retVal = index;

        return retVal;
    }

    private string propertyName = string.Empty;
    private readonly SemaphoreSlim semaphoreSlim = new(1, 1);
    #region Constructors

    /// <summary>
    /// Without a comparer, T must implement IComparable, which is checked once here.
    /// </summary>
    public SortedObservableCollection() {
        if (!typeof(IComparable).IsAssignableFrom(typeof(T)))
            throw new InvalidOperationException(
                string.Format(EmbeddedStringTable.Instance[0], typeof(T).Name));
    }

    /// <summary>
    /// An empty propertyName makes any property change trigger a re-sort.
    /// </summary>
    public SortedObservableCollection(IComparer comparer, string propertyName = "") {
        this.comparer = comparer;
        this.propertyName = propertyName;
    }
    #endregion Constructors

    /// <summary>
    /// Returns early unless the watched name is empty or matches the changed property. The move
    /// runs only while holding the semaphore, so overlapping changes are handled one at a time.
    /// </summary>
    private async void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e) {
        if (propertyName != string.Empty && e.PropertyName != propertyName &&
            !string.IsNullOrEmpty(propertyName) && string.Compare(e.PropertyName, propertyName) != 0)
            return;

        try {
            await semaphoreSlim.WaitAsync();

            var currPos = IndexOf((T)sender!);
            // FindIndex still sees the item at its old slot, so a target after it is one too far,
            // hence the decrement below; e.g. moving from 0 in a list of three whose first greater
            // item is at 2 gives 2, then 1; with no greater item it gives Count, then Count - 1.
            var newPos = FindIndex((T)sender!);
            if (newPos > 0 && newPos > currPos) newPos--;

            if (currPos != newPos)
                MoveItem(currPos, newPos);
        }
        finally {
            semaphoreSlim.Release();
        }
    }

    #region Overrides of ObservableCollection<T>

    /// <summary>
    /// The index argument is ignored and the item goes where FindIndex places it.
    /// </summary>
    protected override async void InsertItem(int index, T item) {
        if (item is INotifyPropertyChanged notifyPropertyChanged)
            notifyPropertyChanged.PropertyChanged += OnItemPropertyChanged;

        try {
            await semaphoreSlim.WaitAsync();

            var pos = FindIndex(item);
            InsertItemBase(pos, item);
        }
        finally {
            semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Unsubscribes first so the removed item no longer triggers re-sorting.
    /// </summary>
    protected override async void RemoveItem(int index) {
        if (this[index] is INotifyPropertyChanged notifyPropertyChanged)
            notifyPropertyChanged.PropertyChanged -= OnItemPropertyChanged;

        try {
            await semaphoreSlim.WaitAsync();

            RemoveItemBase(index);
        }
        finally {
            semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Items cleared here stop being re-sorted on their property changes.
    /// </summary>
    protected override async void ClearItems() {
        foreach (var item in this)
            if (item is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged -= OnItemPropertyChanged;

        try {
            await semaphoreSlim.WaitAsync();

            ClearItemsBase();
        }
        finally {
            semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Replaces the item at the given index as passed; its sorted position is not recomputed.
    /// </summary>
    protected override async void SetItem(int index, T item) {
        try {
            await semaphoreSlim.WaitAsync();

            SetItemBase(index, item);
        }
        finally {
            semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// These wrappers let the async overrides reach the base implementations.
    /// </summary>
    private void InsertItemBase(int index, T item) => base.InsertItem(index, item);
    private void RemoveItemBase(int index) => base.RemoveItem(index);
    private void ClearItemsBase() => base.ClearItems();
    private void SetItemBase(int index, T item) => base.SetItem(index, item);
    #endregion Overrides of ObservableCollection<T>
}
