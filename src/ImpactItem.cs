/*
 * One impact slot in a list. Init stores the impact, fetches its description, and shows either the
 * icon and available count for a filled slot or the base sprite for an empty one. Each of these
 * steps points the size collider at whichever sprite is visible. Setting Selected toggles the
 * border, and OnClick passes the item to OnSelectHandler, which the owning list assigns.
 */
using Net.Galreto.Warbots.Model;

using System;

using UnityEngine;

public class ImpactItem : MonoBehaviour {
    public UISprite Base;
    public UISprite Border;
    public UISprite ImpactIcon;
    public UILabel CountValue;
    public GameObject Count;

    public Action<ImpactItem> OnSelectHandler;
    public ImpactDTO Impact;
    public ImpactDescription ImpactDescription;
    private bool _selected;
    public bool Selected {
        get { return _selected; }
        set {
            _selected = value;
            UpdateBorderSprite();
        }
    }

    /// <summary>
    /// Looks up the description only for a non-null obj; an empty slot shows the base sprite.
    /// </summary>
    public void Init(ImpactDTO obj) {
        Impact = obj;
        ImpactDescription = obj != null ? Impacts.GetImpactDescriptionById(obj.Id) : null;

        if (Impact != null) {
            UpdateImpactIcon();
            UpdateImpactCount();
        }
        UpdateBaseSprite();
    }

    private void UpdateBaseSprite() {
        NGUITools.SetActiveSelf(Base.gameObject, Impact == null);
        UpdateCollider();
    }

    private void UpdateImpactIcon() {
        ImpactIcon.spriteName = ImpactDescription.Icon;
        NGUITools.SetActiveSelf(ImpactIcon.gameObject, true);
        UpdateCollider();
    }

    /// <summary>
    /// Points the collider at the base sprite for an empty slot or at the icon otherwise, then
    /// resets it so its size follows the new target.
    /// </summary>
    private void UpdateCollider() {
        var collider = GetComponent<WBUISizeCollider>();

        if (Impact == null) {
            collider.ColliderTarget = Base.gameObject;
        } else {
            collider.ColliderTarget = ImpactIcon.gameObject;
        }

        GetComponent<WBUISizeCollider>().Reset();
    }

    private void UpdateImpactCount() {
        CountValue.text = Impact.AvailableCount.ToString();
        NGUITools.SetActiveSelf(Count, true);
    }

    /// <summary>
    /// Shows the border if Selected was already set before this object started.
    /// </summary>
    public void Start() {
        NGUITools.SetActiveSelf(Border.gameObject, _selected);
    }

    private void UpdateBorderSprite() {
        NGUITools.SetActiveSelf(Border.gameObject, _selected);
    }

    public void OnClick() {
        if (OnSelectHandler != null) {
            OnSelectHandler(this);
        }
    }
}
