using System;
using UnityEngine;

/// <summary>
/// Data source for a scroll view. Subclasses report the item count and build each item's view on
/// request.
/// </summary>
public abstract class Adapter
{
    public Action OnClear;

    public Action OnDataChanged;

    /// <summary>
    /// Возвращает объект, содержащий вью, которое будет использоваться в объекте @UIScrollView
    /// </summary>
    /// <param name="idx">Индекс элемента</param>
    /// <param name="panel">UIPanel родителя для работы с ним в случае необходимости</param>
    /// <returns>Объект, содержащий вью при миниммальных потребностях в нём</returns>
    public abstract GameObject GetItem(int idx, UIPanel panel);

    public abstract int ItemsCount();

    /// <summary>
    /// Both notifiers only raise their callbacks, and do nothing when no one has subscribed.
    /// </summary>
    public void Clear()
    {
        if (OnClear != null)
        {
            OnClear();
        }
    }

    public void NotifyDataChanged()
    {
        if (OnDataChanged != null)
        {
            OnDataChanged();
        }
    }
}
