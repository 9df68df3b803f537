/*
 * Drives one construction in the scene from server states: SetStart sets its id, health and pass,
 * and SetState schedules each health change for just before the next state interval.
 * InvokeChangeHealth shows the change on the HUD and calls Dead when health reaches zero. Dead
 * turns the object into a wreck once, with its own texture, debris, effects and sounds. Each
 * Update creates the floating HUD when the construction is visible, near the camera and not a
 * corpse, and destroys it otherwise. AddShoots turns the head and gun toward each target and plays
 * the shot effects spread over one second.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;
using UnityEngine;

public class ConstructionControl : BaseControl
{
    public DangerType Danger;
    /// <summary>
    /// Compared with Shoots.IdShooter to choose this construction's shots; set from the start
    /// state's Id.
    /// </summary>
    public byte ConstructionID;
    /// <summary>
    /// Key for the destroy and object effect sets, and in string form for the weapon effects in
    /// AddShoot.
    /// </summary>
    public Int32 XmlID;

    private Transform _transform;
    private float _startTime;
    public string Name = string.Empty;

    private Quaternion _fromAngle;
    private Quaternion _toAngle;

    public Int32 MaxHealth;
    public Int32 CurrentHealth;
    /// <summary>
    /// Health value from the latest diff, applied later by InvokeChangeHealth.
    /// </summary>
    private Int32 _needHealth;
    public HUDTextConstruction HUD;
    public UIFollowTarget HUDFollow;
    public Boolean IsCorpse;
    public Camera GameCamera;
    public Camera UiCamera;
    public Boolean NearCamera = true;
    /// <summary>
    /// The visibility now in use; _wantVisibleByBots holds the latest request and is checked when a
    /// delayed hide runs.
    /// </summary>
    private Boolean _visibleByBots;
    private Boolean _wantVisibleByBots;
    public float ViewRange = 150;
    public Transform Gun;
    public Transform Head;
    public string ConstructionPass;

    public Transform CashTrans
    {
        get
        {
            // Fetches the Transform on first access and caches it.
            return _transform ? _transform : _transform = GetComponent<Transform>();
        }
    }

    private void Start()
    {
        // Starts visible, so a HUD can appear before any SetVisible call.
        _visibleByBots = true;
    }

    private void Update()
    {
        // The HUD is destroyed as soon as any condition fails. Unity's == null reports a destroyed
        // follower as null, so the HUD is built again once all conditions hold.
        if (_visibleByBots && NearCamera && !IsCorpse)
        {
            if (HUDFollow == null)
            {
                var hudGo = NGUITools.AddChild(HUDRoot.go, (GameObject)Resources.Load("CONHUDText"));
                var follow = hudGo.GetComponent<UIFollowTarget>();

                // Follows Head when it is assigned, otherwise the construction root.
                if (Head != null)
                    follow.target = Head;
                else
                    follow.target = CashTrans;

                follow.gameCamera = GameCamera;
                follow.uiCamera = UiCamera;

                HUD = follow.HudGo.GetComponent<HUDTextConstruction>();
                // Fills the new HUD with the current state, because health updates that came while
                // it was absent were not shown.
                HUD.SetHealth(CurrentHealth, MaxHealth);
                HUD.SetName(Name);
                HUD.SetDangerType(Danger);
                HUDFollow = follow;
            }
        }
        else
        {
            if (HUDFollow != null)
                NGUITools.Destroy(HUDFollow.gameObject);
        }
    }

    public void SetVisible(bool visible)
    {
        // A corpse always stays visible.
        if (IsCorpse)
            visible = true;
        if (_visibleByBots != visible)
        {
            if (visible)
            {
                _visibleByBots = visible;
            }
            else
            {
                // Hiding waits 3 s. A SetVisible(true) in that time sets _wantVisibleByBots, so
                // the delayed call leaves the construction visible.
                Invoke("SlowMakeUnVisible", 3.0f);
            }
        }

        _wantVisibleByBots = visible;
    }

    void SlowMakeUnVisible()
    {
        if (!_wantVisibleByBots)
            _visibleByBots = false;
    }

    public bool GetVisible()
    {
        return _visibleByBots;
    }

    public override void SetState(CharacterDiffProperty diffProperty)
    {
        _startTime = Time.time;
        _fromAngle = _toAngle;
        if (diffProperty.DirtyHealth)
        {
            _needHealth = diffProperty.Health;
            // Runs just before the next state interval, e.g. 0.8 s later when the interval is 1 s.
            // A newer diff that arrives first overwrites _needHealth, so both pending calls apply
            // the newest value.
            Invoke("InvokeChangeHealth", CreateScene.TimeInterval - 0.2f);
        }
    }

    public void SeeToTarget(Transform target)
    {
        // Works out the rotation toward the target and stores it in _toAngle, then restores the
        // old rotation so the model does not turn yet.
        _fromAngle = CashTrans.localRotation;
        CashTrans.LookAt(target.localPosition);
        _toAngle = CashTrans.localRotation;
        CashTrans.localRotation = _fromAngle;
    }

    private void InvokeChangeHealth()
    {
        // E.g. a change from 100 to 70 gives a delta of -30, shown in red; a rise is shown in
        // green.
        var delta = _needHealth - CurrentHealth;
        if (HUD != null)
        {
            HUD.Add(delta, delta < 0 ? Color.red : Color.green);
            HUD.SetHealth(_needHealth, MaxHealth);
        }
        CurrentHealth = _needHealth;
        if (CurrentHealth <= 0)
        {
            Dead();
        }
    }

    public void Dead()
    {
        // This guard makes repeated calls do nothing after the first.
        if (!IsCorpse)
        {
            IsCorpse = true;
            CurrentHealth = 0;
            var destroyEffect = DesigneObjectEffects.GetDestroyObjectEffectById(XmlID);
            var objectEffects = DesigneObjectEffects.GetObjectEffectsById(XmlID);
            if (HUDFollow != null)
                NGUITools.Destroy(HUDFollow.gameObject);
            var renderer = GameObjectFactory.FindFirstChildRenderer(CashTrans);
            if (renderer != null && destroyEffect != null)
            {
                // Swaps the main texture for the wrecked one.
                renderer.renderer.material.mainTexture =
                    (Texture)Resources.Load(destroyEffect.DestroyPathDiff);
            }

            if (destroyEffect != null)
            {
                // Spawns the debris floor, parents it under the construction and centres it on x
                // and z while keeping its own height.
                if (DesignObjectInformation.Exist(destroyEffect.IdDestroyFloor))
                {
                    var floor = GameObjectFactory.GetDesignObjectRaw(destroyEffect.IdDestroyFloor, MapRegionType.ПУСТЫНЯ);
                    var compFloor = GameObjectFactory.FindFirstChildRenderer(floor.transform);
                    if (compFloor != null)
                        compFloor.renderer.material.color = destroyEffect.DestroyColor;
                    var trans = floor.transform;
                    trans.parent = CashTrans;
                    trans.localPosition = new Vector3(0, trans.localPosition.y, 0);
                }

                foreach (var effect in destroyEffect.Effects)
                {
                    // Each effect attaches to the child named by RootName and falls back to the
                    // root when the name is empty or no child is found.
                    var rootTrans = CashTrans;
                    if (!String.IsNullOrEmpty(effect.RootName))
                        rootTrans = GameObjectFactory.FindChildLowercase(CashTrans, effect.RootName);

                    if (rootTrans == null)
                    {
                        rootTrans = CashTrans;
                    }
                    NewEffectManager.EffectManager.Instance.AddEffect(rootTrans.gameObject, effect.NameEffect,
                                        timeToBegin: effect.DelayEffect);
                    NewSoundManager.SoundsManager.Instance.AddSound(rootTrans.gameObject, effect.NameSound,
                                        delay: effect.DelayEffect);
                }
            }
            // Removes the intact object's persistent effects and sounds from the same anchors.
            if (objectEffects != null)
            {
                foreach (var effect in objectEffects.Effects)
                {
                    var rootTrans = CashTrans;
                    if (!String.IsNullOrEmpty(effect.RootName))
                        rootTrans = GameObjectFactory.FindChildLowercase(CashTrans, effect.RootName);

                    if (rootTrans == null)
                    {
                        rootTrans = CashTrans;
                    }
                    NewEffectManager.EffectManager.Instance.DelStaticEffect(rootTrans.gameObject, effect.NameEffect);
                    NewSoundManager.SoundsManager.Instance.DelSound(rootTrans.gameObject, effect.NameSound);
                }
            }
        }
    }

    public override void SetStart(CharacterProperty startProperty)
    {
        // The cast throws InvalidCastException for any other CharacterProperty type.
        var p = (ConstructionStartState)startProperty;
        ConstructionID = startProperty.Id;
        MaxHealth = startProperty.MaxHealth;
        _needHealth = CurrentHealth = startProperty.Health;

        // A construction that starts at zero health goes straight to the wrecked look.
        if (CurrentHealth <= 0)
            Dead();

        if (HUD != null)
            HUD.SetHealth(p.Health, MaxHealth);


        ConstructionPass = startProperty.Pass;
    }

    public void UpdateColor()
    {
        if (HUD != null)
            HUD.SetColorForPass(ConstructionPass);
    }

    public void AddShoots(List<Shoots> shoots)
    {
        if (IsCorpse)
        {
            return;
        }
        var myShoots = shoots.FindAll(shoot => shoot.IdShooter == ConstructionID);
        if (myShoots.Count > 0)
        {
            var i = 0;
            foreach (var shoot in myShoots)
            {
                var victim = CreateScene.Instance.CharactersManager.GetCharacter(shoot.TypeTarget, shoot.IdTarget).gameObject;
                if (victim == null || victim.transform == null)
                    continue;
                // The head turns toward the victim but keeps only its yaw.
                Head.LookAt(victim.transform);
                Head.localEulerAngles = new Vector3(0, Head.localEulerAngles.y, 0);
                if (Gun != null)
                {
                    Gun.LookAt(victim.transform, Gun.rotation * Vector3.up);
                    // Euler x is read in the range 0..360: 350 becomes -10, and 300 becomes -60,
                    // which is clamped to -20, so the gun pitches at most 20 degrees either way.
                    var f = Gun.localEulerAngles.x;
                    if (f > 180)
                        f -= 360;
                    if (Mathf.Abs(f) > 20)
                    {
                        f = 20 * Mathf.Sign(f);
                    }
                    Gun.localEulerAngles = new Vector3(f, 0, 0);
                }

                // Spreads the shots over one second: with 3 shots they start at 0, 0.33 and 0.67
                // s, and speed 3 divides each effect delay by 3.
                AddShoot(XmlID, myShoots.Count, (1.0f / myShoots.Count) * i, CashTrans, victim);
                i++;
            }
        }
    }

    /// <summary>
    /// Hit effects play on the target and are skipped when the target is null; all other effects
    /// play on the weapon child named by RootName, or on the weapon itself.
    /// </summary>
    public static void AddShoot(int xmlId, float speed, float timeToBegin, Transform weapon, GameObject target)
    {
        var shootEffects = Net.Galreto.Warbots.Information.EffectsOnWeapon.GetEffectsByIdModule(xmlId.ToString());
        if (shootEffects != null)
        {
            foreach (var effect in shootEffects.Effects)
            {
                if (effect.IsHit)
                {
                    if (target != null)
                    {
                        // Total delay, e.g. 0.33 + 0.6 / 3 = 0.53 s.
                        NewEffectManager.EffectManager.Instance.AddEffect(target, effect.NameEffect, timeToBegin + effect.DelayEffect / speed);
                        NewSoundManager.SoundsManager.Instance.AddSound(target, effect.NameSound, timeToBegin + effect.DelayEffect / speed);
                    }
                }
                else
                {
                    var trans = weapon;
                    if (!String.IsNullOrEmpty(effect.RootName))
                        trans = GameObjectFactory.FindChildLowercase(weapon.transform, effect.RootName) ?? weapon;
                    // Effects that are not hits also receive the target.
                    NewEffectManager.EffectManager.Instance.AddEffect(trans.gameObject, effect.NameEffect, timeToBegin + effect.DelayEffect / speed, target);
                    NewSoundManager.SoundsManager.Instance.AddSound(trans.gameObject, effect.NameSound, timeToBegin + effect.DelayEffect / speed);
                }
            }
        }
    }
}
