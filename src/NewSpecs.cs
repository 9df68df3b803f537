using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Специальный класс для отображения характеристик шасси, чтобы не ломать глаза, и будем использовать такой подход везде, где
/// делаются вещи отображаемые в таблицы
/// </summary>

[ExecuteInEditMode]
public class NewSpecs : MonoBehaviour {
    public GameObject
      SpecsItemPrefab
      ;
    public UITable
        Container
        ;

    // Ширина строки
    public int
        LineWidth
    {
        get
        {
            return _lineWidth;
        }
        set
        {
            _lineWidth = value;
        }
    }
    private int _lineWidth;


    // Контейнер элементов

    private Dictionary<string, NewSpecsItem> _items = new Dictionary<string, NewSpecsItem>();

    // Настройка ширины строк. Разделено на методы для того, чтобы в случае необходимости быть может сделать более сложную схему
    //       ( например в iteminfo )

    public void
         Configure(int lineWidth)
    {
        // The width is stored even while the table is empty, so rows added later pick it up in
        // AddItem.
        LineWidth = lineWidth;
        if (_items.Count == 0)
        {
            return;
        }
        foreach (var item in _items.Values)
        {
            item.LineWidth = _lineWidth;
        }

        // Asks the table to lay its rows out again after their widths change.
        Container.repositionNow = true;
    }

    // Добавление строки
    public void AddItem(string key, string locName, long value, long diff, bool showDiff)
    {
        NewSpecsItem br = null;
        // Reusing a key updates that row in place instead of adding a second row.
        if (_items.ContainsKey(key))
        {
            br = _items[key];
        }
        else
        {
            
            var obj = NGUITools.AddChild(Container.gameObject, SpecsItemPrefab);
            //  чтобы таблица себя упорядочила, переименуем префаб. так же следует сразу позинициониьироваться.
            obj.name =  (_items.Count+1).ToString() + key;
            br = obj.GetComponent<NewSpecsItem>();
            _items.Add(key, br);
        }

        br.LineWidth = _lineWidth;
        br.Init(locName, value, diff,showDiff);
        Container.repositionNow = true;
    }

    public void AddItem(string key, string locName, string value)
    {
        NewSpecsItem br = null;
        if (_items.ContainsKey(key))
        {
            br = _items[key];
        }
        else
        {

            var obj = NGUITools.AddChild(Container.gameObject, SpecsItemPrefab);
            //  чтобы таблица себя упорядочила, переименуем префаб. так же следует сразу позинициониьироваться.
            obj.name = (_items.Count + 1).ToString() + key;
            br = obj.GetComponent<NewSpecsItem>();
            _items.Add(key, br);
        }

        br.LineWidth = _lineWidth;
        // The string overload never shows a difference.
        br.Init(locName, value, 0, false);
        Container.repositionNow = true;
    }
    // Модификация значения
    
    
    public void SetValue(string key, long value)
    {
        // Keys with no row are ignored here and in SetDiff and HideDiff.
        if (_items.ContainsKey(key))
        {
            NewSpecsItem br = _items[key];
            br.Value = value;
        }
    }
    // Модификация нового значения
    public void SetDiff(string key, long diff)
    {
        if (_items.ContainsKey(key))
        {
            NewSpecsItem br = _items[key];
            br.Diff = diff;
            // Setting a difference always makes it visible.
            br.ShowDiff = true;
        }
    }
    // Сброс всех разностных
    public void HideDiffs()
    {
        foreach (var item in _items.Values)
        {
            item.ShowDiff = false;
        }
    }

    // Сброс разностного
    public void HideDiff(string key)
    {
        if (_items.ContainsKey(key))
        {

            NewSpecsItem br = _items[key];
            br.ShowDiff = false;
        }
    }

    // Очистка спецификаций
    public void Clear() {
        // Destroy takes effect at the end of the frame, so the child count stays the same while
        // this loop runs.
        for (int i = 0; i < Container.transform.childCount; i++) {
            var item = Container.transform.GetChild(i);
            GameObject.Destroy(item.gameObject);
        }

        Container.repositionNow = true;
        // Clearing the keys lets a later AddItem number its rows from 1 again.
        _items.Clear();
    }
}
