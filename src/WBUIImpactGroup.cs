/*
 * Manages a table of impact checkboxes keyed by impact id. Init must run first, because it caches
 * the transform and UITable and fills the table with five placeholder entries named "Z". Add
 * removes one placeholder per call and inserts a real checkbox named by its position. Clicks on
 * any checkbox go through OnStateChangeHandler to the single subscriber set with
 * SubscribeOnActive.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class WBUIImpactGroup : MonoBehaviour
{
    /// <summary>
    /// callback(int imactId, bool state, int impactType)
    /// </summary>
    public Action<int, bool, int> OnStateClickHandle;

    private Transform _trans;

    public GameObject PrefabImpact;

    private UITable _table;

    private readonly Dictionary<int, WBUICheckboxImpact> _checkboxes = new Dictionary<int, WBUICheckboxImpact>();

    public void Init()
    {
        _trans = transform;
        _table = GetComponent<UITable>();


        for (var i = 0; i < 5; i++)
        {
            var instantiate = (GameObject)Instantiate(PrefabImpact);
            var ch = instantiate.GetComponent<WBUICheckboxImpact>();
            // Placeholders have no icon and are never stored in _checkboxes, so lookups by id
            // never find them.
            ch.Background.spriteName = ch.NormalSprite = string.Empty;
            ch.Init("-#-#", false);
            ch.gameObject.name = "Z";
            ch.transform.parent = _trans;
            ch.transform.localScale = Vector3.one;
            ch.transform.localPosition = Vector3.zero;

            ch.radioButtonRoot = _trans;

        }

        _table.repositionNow = true;
        _table.Reposition();
    }

    public void SubscribeOnActive(Action<int, bool, int> callBack)
    {
        OnStateClickHandle = callBack;
    }

    public bool Add(int id, string type, int cooldown, ImpactType kind)
    {
        // count is the number of children before the first "Z" placeholder. If no placeholder is
        // left, it equals childCount. For example, with two real entries followed by placeholders,
        // count is 2 and the new checkbox is named "2".
        var count = 0;

        GameObject needDestroy = null;
        for (var i = 0; i < _trans.childCount; ++i)
        {
            if (_trans.GetChild(i).gameObject.name == "Z")
            {
                needDestroy = _trans.GetChild(i).gameObject;
                break;
            }
            count++;
        }
        // A placeholder is removed even when the id is already present and the method returns
        // false.
        if (needDestroy != null)
        {
            NGUITools.Destroy(needDestroy);
        }

        if (_checkboxes.ContainsKey(id))
        {
            return false;
        }
        WBUICheckboxImpact ch = null;
        var instantiate = (GameObject)Instantiate(PrefabImpact);
        ch = instantiate.GetComponent<WBUICheckboxImpact>();
        ch.Background.spriteName = ch.NormalSprite = Impacts.GetIconById(type);
        ch.Init(Impacts.GetIconById(type), false);

        if (ch == null)
            throw new Exception("something goes wrong");
        _checkboxes.Add(id, ch);
        ch.transform.parent = _trans;
        ch.transform.localScale = Vector3.one;
        ch.transform.localPosition = Vector3.zero;

        ch.radioButtonRoot = _trans;
        // Every checkbox reports clicks to the same handler, which forwards them to the
        // subscriber.
        ch.OnClickHandle += OnStateChangeHandler;

        ch.gameObject.name = count.ToString();
        ch.Id = id;
        ch.CoolDown = cooldown;
        ch.Type = type;

        _table.Reposition();

        return true;
    }

    public void DeselectAll()
    {
        foreach (var checkboxesKey in _checkboxes)
        {
            checkboxesKey.Value.Set(false);
        }
    }

    public void SetState(int id, bool state)
    {
        // Indexes the dictionary directly, so an unknown id throws KeyNotFoundException.
        // SetTimeLeft and SetCount ignore unknown ids instead.
        _checkboxes[id].Set(state);
    }

    public void Remove(int id)
    {
        if (_checkboxes.ContainsKey(id))
        {
            var ch = _checkboxes[id];
            _checkboxes.Remove(id);
            Destroy(ch.gameObject);

            // After a removal, if no remaining checkbox is checked, the first one the dictionary
            // enumerates is checked. This keeps one selection in the radio group when possible.
            if (_table.children.Count > 0)
            {
                var include = false;
                foreach (var checkboxesKey in _checkboxes)
                {
                    if (checkboxesKey.Value.isChecked)
                    {
                        include = true;
                        break;
                    }
                }


                if (!include)
                {
                    foreach (var checkboxesKey in _checkboxes.Values)
                    {
                        checkboxesKey.isChecked = true;
                        break;
                    }
                }
            }
        }
        _table.Reposition();
    }

    /// <summary>
    /// callback(int imactId, bool state, int impactType)
    /// </summary>
    public void OnStateChangeHandler(int id, bool state, int type)
    {
        // The subscriber is optional. Without one, clicks are dropped.
        if (OnStateClickHandle != null)
            OnStateClickHandle(id, state, type);
    }

    public void SetTimeLeft(int id, int time)
    {
        if (_checkboxes.ContainsKey(id))
        _checkboxes[id].SetTimeLeft(time);

    }

    public void SetCount(int id, int count)
    {
        if (_checkboxes.ContainsKey(id))
        _checkboxes[id].SetCount(count);

    }

}
