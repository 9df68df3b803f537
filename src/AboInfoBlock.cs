/*
 * Shows one aborigine's info panel at a time and queues later requests. Show fills the name, icon
 * and name colour from the aborigine's description and danger level, then turns on the panel and
 * the aborigine's marker. While one aborigine is shown, other ids wait in a first-in, first-out
 * queue. Hiding the shown id restores its HUD bars and moves on to the next queued id, and hiding
 * a queued id just drops it. FixedUpdate refreshes the health and shield sliders and suppresses
 * the aborigine's own HUD bars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AboInfoBlock : MonoBehaviour
{
    public GameObject Icon;
    public UILabel Name;
    public UISlider Health;
    public UISlider Shield;

    private AborigineControl _ctrlAb;

    /// <summary>
    /// Ids waiting for the panel, in request order; neither the shown id nor a duplicate is ever
    /// added.
    /// </summary>
    private List<int> _needShow = new List<int>();

    /// <summary>
    /// -1 means nothing is shown; any non-negative value is the id currently displayed.
    /// </summary>
    private int _aboId = -1;

    public void Start()
    {
        gameObject.SetActive(false);
    }

    public void Show(int aboId)
    {
        if (_aboId < 0)
        {
            // If the aborigine or its description isn't found, nothing changes and the id isn't
            // queued, so the request is lost.
            var ctrlAb = CreateScene.Instance.CharactersManager.GetAborigine(aboId);
            if (ctrlAb != null)
            {
                var descAbo = AborigineDescriptions.GetAborigineDescriptionByRaceKind(ctrlAb.Race, ctrlAb.Kind);
                if (descAbo != null)
                {
                    Name.text = descAbo.Name;
                    Icon.renderer.sharedMaterial.mainTexture =
                        (Texture)Resources.Load("Characters/npc/AnimationFaces/" + descAbo.IconName);
					Health.sliderValue = (float)ctrlAb.CurrentHealth/ctrlAb.MaxHealth;
					Health.sliderValue = 1;
                    Color color;
                    // With no colour for this danger level, TryGetValue leaves color at its
                    // default, a fully transparent black.
                    CreateScene.ColorsDangerType.TryGetValue(ctrlAb.Danger, out color);
                    Name.color = color;
                    _aboId = aboId;
					
                    gameObject.SetActive(true);
                    ctrlAb.Marker.SetActive(true);
                    _ctrlAb = ctrlAb;
                }
            }
        }
        else
        {
            if (!_needShow.Contains(aboId) && _aboId != aboId)
                _needShow.Add(aboId);
        }
    }

    public void Hide(int aboId)
    {
        if (aboId == _aboId)
        {
            if (_ctrlAb != null)
            {
                if (_ctrlAb.HUD != null)
                {
                    _ctrlAb.HUD.NotShowBars = false;
                }
                _ctrlAb.Marker.SetActive(false);
                _ctrlAb = null;
            }
            _aboId = -1;
            gameObject.SetActive(false);
            // _aboId is already -1 here, so Show takes its display path for the queued id; if that
            // id can't be resolved, the rest stay queued.
            if (_needShow.Count > 0)
            {
                var id = _needShow[0];
                _needShow.RemoveAt(0);
                Show(id);
            }
        }
        else
        {
            _needShow.Remove(aboId);
        }
    }

    public void FixedUpdate()
    {
        if (_aboId >= 0)
        {
            var ctrlAb = CreateScene.Instance.CharactersManager.GetAborigine(_aboId);
            if (ctrlAb != null)
            {
                if (ctrlAb.HUD != null)
                {
                    ctrlAb.HUD.NotShowBars = true;
                }
                Health.sliderValue = (float) ctrlAb.CurrentHealth/ctrlAb.MaxHealth;
                // A zero maximum shield hides the shield slider, which also skips the division
                // below.
                if (ctrlAb.MaxShield == 0)
                    NGUITools.SetActive(Shield.gameObject, false);
                else
                {
                    if (!Shield.gameObject.activeSelf)
                        NGUITools.SetActive(Shield.gameObject, true);
                    Shield.sliderValue = (float) ctrlAb.CurrentShield/ctrlAb.MaxShield;
                }
            }
        }
    }
}
