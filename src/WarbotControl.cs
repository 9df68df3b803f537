/*
 * Drives one warbot's presence in the scene from server snapshots. SetStart places it and fills in
 * health, shield and UI. Each later SetState rolls the previous targets into the "from" values,
 * stores new position, turret-angle and health targets, and restarts the _startTime clock. Update
 * then uses that clock to interpolate hull rotation, turret rotation, track scrolling and position
 * over the interval that follows. Health and shield changes are applied after a delay through
 * Invoke, while Dead scatters the body parts with physics, Teleport hides the object and MakeAlive
 * restores colliders, layer, part poses and UI. AddShoots turns the server's shot list into weapon
 * and hit effects through the static AddShoot.
 */
#region

using System;
using System.Collections.Generic;
using NewEffectManager;
using NewSoundManager;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.ModelExt;
using UnityEngine;

#endregion

/// <summary>
/// Класс, отвечающий за пресутствие алгоритма на сцене
/// </summary>
public class WarbotControl : BaseControl
{
    #region Свойства рэндер текстуры
    /// <summary>
    /// Трансформ гусенец
    /// </summary>
    public Transform CashTrans;

    /// <summary>
    /// Трансформ башни
    /// </summary>
    public Transform TransBase;

    /// <summary>
    /// Начало отсчета анимации
    /// </summary>
    private float _startTime;

    /// <summary>
    /// Цель движения стойки
    /// </summary>
    private Vector2 _toPos;

    /// <summary>
    /// Фактическое положение стойки
    /// </summary>
    private Vector2 _fromPos;

    /// <summary>
    /// Разворот
    /// </summary>
    private int _checkpoint = 0;

    /// <summary>
    /// Скорость
    /// </summary>
    private float _speed;

    /// <summary>
    /// Скорость поворота основания
    /// </summary>
    private float _speedRotation;

    /// <summary>
    /// От какого угла
    /// </summary>
    private float _fromBaseAngle;

    /// <summary>
    /// В какой угол
    /// </summary>
    private float _toBaseAngle;

    /// <summary>
    /// Нужно повернуть стояку
    /// </summary>
    private float _needRotateStance;

    /// <summary>
    /// Нужно повернуть основание
    /// </summary>
    private float _needRotateBase;

    /// <summary>
    /// Key for this bot in the icon panel, map markers, camera targeting and CharactersManager
    /// lookups; AddShoots also matches it against Shoots.IdShooter.
    /// </summary>
    public byte BotID = 1;

    private int _countLenght = 1;

    /// <summary>
    /// Фактическое положение стойки
    /// </summary>
    private Quaternion _fromAngleStance = Quaternion.identity;

    /// <summary>
    /// Цель стойки
    /// </summary>
    private Quaternion _toAngleStance = Quaternion.identity;

    /// <summary>
    /// Коэфициент поворота на месте
    /// </summary>
    private float _ratioRotateMove = 0.5f;

    /// <summary>
    /// Максимальный показатель здоровья
    /// </summary>
    public int MaxHealth;

    /// <summary>
    /// Текущее здоровье
    /// </summary>
    public int CurrentHealth;

    /// <summary>
    /// Необходимое здоровье
    /// </summary>
    private int _needHealth;

    /// <summary>
    /// Максимальный показатель щита
    /// </summary>
    public int MaxShield;

    /// <summary>
    /// Текущий щит
    /// </summary>
    public int CurrentShield;

    /// <summary>
    /// Необходимый щит
    /// </summary>
    private int _needShield;

    /// <summary>
    /// Контроллер окна варботов
    /// </summary>
    public WarbotgroupControl IconControl;

    /// <summary>
    /// Used without null checks in InvokeChangeHealthShield, InvokeChangeHealthShieldRespawn,
    /// SetStart and UpdateColor, so it must be assigned before any of them runs.
    /// </summary>
    public HUDTextWarbot HUD;
    /// <summary>
    /// Its game object is shown again by MakeAlive and hidden by Dead and Teleport.
    /// </summary>
    public UIFollowTarget HUDFollow;

    /// <summary>
    /// Выделение
    /// </summary>
    public GameObject Marker;

    /// <summary>
    /// Гусеницы
    /// </summary>
    public Material Track;

    /// <summary>
    /// Структура варбота
    /// </summary>
    public Warbot StructureWarbot;

    /// <summary>
    /// Структура варбота
    /// </summary>
    public WarbotStructureControl StructureControl;

    /// <summary>
    /// Свойства уничтожения
    /// </summary>
    public ControllerDestroySystem DestroySystem;

    /// <summary>
    /// Свойства владельца
    /// </summary>
    public long AccountId;

    /// <summary>
    /// Управление анимацией
    /// </summary>
    public Animation Animations;

    /// <summary>
    /// Оболочка щита
    /// </summary>
    public ShieldController ShieldControl;
    #endregion

    /// <summary>
    /// Признак смерти
    /// </summary>
    public bool IsCorpse;

    public float Pitch = 1f;

    /// <summary>
    /// Словарь оружия
    /// </summary>
    public Dictionary<string, Transform> Weapons = new Dictionary<string, Transform>();

    /// <summary>
    /// Выделить
    /// </summary>
    public void Select()
    {
        // The marker is optional; with none assigned, selecting and deselecting do nothing.
        if (Marker != null)
            Marker.SetActive(true);
    }

    /// <summary>
    /// Снять выделение
    /// </summary>
    public void Deselect()
    {
        if (Marker != null)
            Marker.SetActive(false);
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    private void Start()
    {
        // The Animation component is kept only if it has all three clips "move", "idle" and
        // "death". Otherwise Animations is set to null, and every later animation call in this
        // class is skipped behind a null check.
        Animations = GetComponent<Animation>();

        if (Animations != null)
        {
            if (Animations["move"] == null || Animations["idle"] == null || Animations["death"] == null)
            {
                Animations = null;
            }
        }
    }

    /// <summary>
    /// Set from the start property in SetStart. HUD.SetColorForPass receives it, and UpdateColor
    /// compares it with CreateScene.Instance.ConstWarbotPass.
    /// </summary>
    public String warbotPass;

    #region Варботы
    /// <summary>
    /// Interpolated local position that DoMoveNew writes to CashTrans each frame; the server's X/Y
    /// pair is stored as (X, 0, Y).
    /// </summary>
    public Vector3 PositionWarbots;
    /// <summary>
    /// Position target set by SetState; only the components flagged dirty are replaced.
    /// </summary>
    public Vector3 PositionToWarbots;
    /// <summary>
    /// Units per second, equal to the distance to the target at the moment SetState ran, so the bot
    /// reaches the target in about one second (4 units away gives speed 4). Zero means idle.
    /// </summary>
    private float WarbotSpeed;
    private Vector3 WarbotDirection;
    /// <summary>
    /// Seconds since the last position update; once it passes 1.5, DoMoveNew zeroes WarbotSpeed and
    /// stops moving.
    /// </summary>
    private float TimeToNextState;

    /// <summary>
    /// Turret turn rate in degrees per second, derived in SetStart.
    /// </summary>
    private float SpeedRotationBase;
    /// <summary>
    /// Degrees turned so far toward _needRotateBase during the current interval; it is reset by
    /// SetState and whenever a turn completes.
    /// </summary>
    private float NeedRotationBase;
    /// <summary>
    /// One-shot flag set by each SetState, so that Update snaps the turret to the target angle once
    /// when no gradual turn is pending.
    /// </summary>
    private bool CheckRotationBase;
    #endregion

    /// <summary>
    /// Апдейт
    /// </summary>
    private void Update()
    {
        // Corpses, and bots hidden by Teleport, receive no interpolation until MakeAlive clears
        // the flag.
        if (IsCorpse) return;

        // Each SetState sets _startTime, and once more than 1.1 / CreateScene.TimeInterval seconds
        // pass without a new state, Update stops animating. Dead, Teleport and MakeAlive set
        // _startTime to 0, which fails this check as soon as Time.time exceeds that bound, so the
        // bot stays still until the next SetState.
        if (Time.time - _startTime > 1.1f / CreateScene.TimeInterval)
        {
            return;
        }
        // A bot whose health is exactly 0 skips all interpolation, even before Dead runs.
        if (CurrentHealth == 0) return;

        #region Варботы
        // Position interpolation runs independently of the hull's rotate-then-move windows below;
        // it is limited only by WarbotSpeed and TimeToNextState.
        DoMoveNew();

        if (TransBase != null)
        {
            // _needRotateBase is non-zero only while a turret turn set by SetState is still in
            // progress.
            if (Mathf.Abs(_needRotateBase) > 0)
            {
                // The 90-degree offset is added to every server base angle before it becomes the Y
                // Euler angle, both here and in the snap branch.
                var angle = 90 + _fromBaseAngle;
                // Progress grows by SpeedRotationBase degrees per second and is clamped so it
                // never overshoots the required turn.
                NeedRotationBase += Time.deltaTime * SpeedRotationBase;
                if (NeedRotationBase > Mathf.Abs(_needRotateBase))
                    NeedRotationBase = Math.Abs(_needRotateBase);
                // Because _needRotateBase is from minus to, subtracting its sign times the
                // progress moves toward the target. Example: from 30, to 80 gives need -50, so
                // angle goes from 120 up to 170, which is 90 + 80.
                angle -= (_needRotateBase < 0 ? -1 : 1) * NeedRotationBase;
                // When the turn is complete, the target becomes the new start and the counters
                // reset, so the next frame takes the snap branch if CheckRotationBase is still
                // set.
                if (Math.Abs(_needRotateBase) - NeedRotationBase < Single.Epsilon)
                {
                    _fromBaseAngle = _toBaseAngle;
                    _needRotateBase = 0;
                    NeedRotationBase = 0;
                }
                // Keeps the Euler angle within [-180, 180]; 260 becomes -100, for example.
                while (angle > 180)
                    angle -= 360;
                while (angle < -180)
                    angle += 360;
                TransBase.eulerAngles = new Vector3(0, angle, 0);
            }
            else if (CheckRotationBase)
            {
                // Cleared first so that the snap to 90 + _toBaseAngle is applied only once per
                // SetState.
                CheckRotationBase = false;
                TransBase.eulerAngles = new Vector3(0, 90 + _toBaseAngle, 0);
            }
        }
        #endregion

        // When the hull must turn more than 10 degrees while moving, the interval is split. With
        // _ratioRotateMove 0.5 and interval T, the hull turns during [0, 0.5T] after _startTime
        // and the tracks scroll during [0.5T, T].
        if (Mathf.Abs(Quaternion.Angle(_fromAngleStance, _toAngleStance)) > 10 && _speed > 0.1f)
        {
            if (Animations != null)
                Animations.CrossFade("move");
            DoRotate(0, _ratioRotateMove * CreateScene.TimeInterval);
            DoMove(_ratioRotateMove * CreateScene.TimeInterval, (1f - _ratioRotateMove) * CreateScene.TimeInterval);
        }
        else
        {
            // Small turns of 0.1 to 10 degrees, or turns made while nearly stationary, rotate over
            // the whole interval at the same time as the track scrolling.
            if (Mathf.Abs(Quaternion.Angle(_fromAngleStance, _toAngleStance)) > 0.1f)
            {
                DoRotate(0, CreateScene.TimeInterval);
            }
            DoMove(0, CreateScene.TimeInterval);
        }

        // Nearly aligned and nearly stopped counts as idle. The move clip's speed is reset to 1
        // because DoRotate and DoMove set it to _speed / 2.
        if (Mathf.Abs(Quaternion.Angle(_fromAngleStance, _toAngleStance)) < 10 && _speed < 0.2f)
        {
            // Play starts idle when nothing is playing at all; the CrossFade that follows covers
            // the case where another clip is running.
            if (Animations != null && !Animations.isPlaying)
                Animations.Play("idle");
            if (Animations != null)
            {
                Animations.CrossFade("idle");
                Animations["move"].speed = 1f;
            }
        }
    }

    /// <summary>
    /// Поворт
    /// </summary>
    /// <param name="start"></param>
    /// <param name="duration"></param>
    private void DoRotate(float start, float duration)
    {
        // Acts only inside the window (start, start + duration) measured from _startTime, with
        // both bounds exclusive.
        if (Time.time - _startTime > start && Time.time - _startTime < start + duration)
        {
            if (Animations != null)
                Animations["move"].speed = _speed / 2f;
            // TransBase's world Euler angles are saved and restored around the hull rotation, so
            // any effect the CashTrans change has on TransBase's world orientation is undone and
            // the turret keeps the angle set in Update.
            var temp = TransBase.eulerAngles;
            // The lerp factor is (elapsed - start) / duration scaled by 1 /
            // CreateScene.TimeInterval. Quaternion.Lerp clamps it to [0, 1], so the hull stops at
            // _toAngleStance.
            CashTrans.localRotation = Quaternion.Lerp(_fromAngleStance, _toAngleStance, (Time.time - _startTime - start) / (duration) * (1 / CreateScene.TimeInterval));
            TransBase.eulerAngles = temp;
        }
    }

    /// <summary>
    /// Движение
    /// </summary>
    /// <param name="start"></param>
    /// <param name="duration"></param>
    private void DoMove(float start, float duration)
    {
        // Uses the same exclusive window test as DoRotate. This method only scrolls the tracks and
        // drives animation speed; the actual position change happens in DoMoveNew.
        if (Time.time - _startTime > start && Time.time - _startTime < start + duration)
        {
            if (Animations != null)
                Animations["move"].speed = _speed / 2f;

            // A stationary bot or a bot without a track material has its tracks left untouched.
            if (Track != null && _speed > 0)
            {
                // Scrolls the track texture backwards in proportion to speed; at _speed 2 the
                // offset changes by about 0.215 per second (2 / 9.3).
                Track.mainTextureOffset += new Vector2(-Time.deltaTime * _speed / 9.3f, 0f);

                // The bump map gets the same offset so that the normal map scrolls together with
                // the colour texture.
                Track.SetTextureOffset("_BumpMap", Track.mainTextureOffset);
            }
        }
    }

    /// <summary>
    /// Перемещение к следующему положению
    /// </summary>
    private void DoMoveNew()
    {
        // After 1.5 s without a fresh position, movement stops even if the target has not been
        // reached.
        if (TimeToNextState > 1.5f)
        {
            WarbotSpeed = 0f;
            TimeToNextState = 0f;
        }
        // With no pending movement, the timer is not advanced and the position is left as it is.
        if (WarbotSpeed <= Single.Epsilon) return;

        TimeToNextState += Time.deltaTime;
        // MoveTowards never overshoots, so the bot stops exactly on PositionToWarbots.
        PositionWarbots = Vector3.MoveTowards(PositionWarbots, PositionToWarbots, Time.deltaTime * WarbotSpeed);
        CashTrans.localPosition = PositionWarbots;
    }

    /// <summary>
    /// Применить изменения здоровья и щита
    /// </summary>
    private void InvokeChangeHealthShield()
    {
        // Called through Invoke from SetState. It pushes the targeted health and shield fractions
        // to the group icons first; a MaxHealth or MaxShield of 0 gives infinity or NaN through
        // float division and no exception.
        if (IconControl != null)
            IconControl.SetHealthShield(BotID, (float)_needHealth / (float)MaxHealth, (float)_needShield / (float)MaxShield);

        // The floating number shows the change since the last applied value; damage is shown in
        // red, and healing or no change in green.
        var deltaHealth = _needHealth - CurrentHealth;
        HUD.Add(deltaHealth, deltaHealth < 0 ? Color.red : Color.green, 0f);
        CurrentHealth = _needHealth;
        // The destruction visuals receive the health fraction, for example 30 / 120 = 0.25.
        DestroySystem.SetDamage(CurrentHealth / (float)MaxHealth);

        HUD.SetShieldHealth(_needShield, MaxShield, _needHealth, MaxHealth);
        CurrentShield = _needShield;

        // The shield shell is visible only while some shield remains.
        if (ShieldControl != null)
            ShieldControl.gameObject.SetActive(CurrentShield > 0);
    }

    /// <summary>
    /// Применить здоровье и щит при возрождении
    /// </summary>
    private void InvokeChangeHealthShieldRespawn()
    {
        // Does the same as InvokeChangeHealthShield but without the floating change number, so a
        // respawn does not show a large green heal.
        if (IconControl != null)
            IconControl.SetHealthShield(BotID, (float)_needHealth / (float)MaxHealth, (float)_needShield / (float)MaxShield);

        CurrentHealth = _needHealth;
        DestroySystem.SetDamage(CurrentHealth / (float)MaxHealth);

        HUD.SetShieldHealth(_needShield, MaxShield, _needHealth, MaxHealth);
        CurrentShield = _needShield;

        if (ShieldControl != null)
            ShieldControl.gameObject.SetActive(CurrentShield > 0);
    }

    /// <summary>
    /// Сделать алгоритм живым
    /// </summary>
    public void MakeAlive(MissionDiff.WarbotRespawn dead)
    {
        // Exposes its fields publicly and is called on respawn with the server's respawn data.
        Debug.Log("MAKE ALIVE");
        IsCorpse = false;
        // Clearing IsCorpse re-enables Update, but _startTime 0 keeps the interpolation window
        // closed until the next SetState.
        _startTime = 0;

        _needHealth = dead.Health;
        _needShield = dead.Shield;
        InvokeChangeHealthShieldRespawn();

        // From, target and actual positions are all set to the respawn point, so nothing slides
        // from where the bot died; server Y becomes local Z.
        _fromPos = _toPos = new Vector2(dead.X, dead.Y);
        CashTrans.localPosition = new Vector3(dead.X, 0, dead.Y);

        #region Варботы
        PositionToWarbots = PositionWarbots = CashTrans.localPosition;
        #endregion

        gameObject.SetActive(true);
        // Before any interpolation resumes, this call updates the camera, adds a map marker
        // (radius 50, flagged as owned when AccountId matches the local account), shows the HUD
        // and marks the icon ready.
        CreateScene.Instance.SetCameraTarget(BotID, false);
        CreateScene.Instance.MarkersControl.AddWarbotPoint(50, CashTrans, BotID, AccountId == PlayerContext.Account.Id);
        if (HUDFollow != null)
            HUDFollow.gameObject.SetActive(true);
        if (IconControl != null)
            IconControl.SetReady(BotID);
        // Cancels the delayed cleanup still pending from Dead, then runs it at once to strip the
        // BoxColliders and Rigidbodies that Dead added to the parts.
        CancelInvoke("ClearColliderRigid");

        // ClearColliderRigid collects its list before the SphereCollider below is added, so the
        // new collider is not destroyed with the old ones.
        ClearColliderRigid();

        if (Animations != null)
            Animations.CrossFade("idle");

        // Moves the bot back from layer 13, which Dead assigned, to layer 0, together with its
        // children.
        NGUITools.SetLayer(gameObject, 0);
        // Replaces the root collider removed in Dead; a sphere of radius 1.5 centred one unit up
        // gives the bot a clickable and hittable volume again.
        var col = gameObject.AddComponent<SphereCollider>();
        col.radius = 1.5f;
        col.center = new Vector3(0, 1, 0);

        // Each part that Dead scattered with physics is returned to zero local position and
        // rotation; parts that are absent are skipped.
        if (StructureControl != null)
        {
            if (StructureControl.SurfChasis != null)
            {
                StructureControl.SurfChasis.transform.localPosition = Vector3.zero;
                StructureControl.SurfChasis.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfBase != null)
            {
                StructureControl.SurfBase.transform.localPosition = Vector3.zero;
                StructureControl.SurfBase.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfArmLeft != null)
            {
                StructureControl.SurfArmLeft.transform.localPosition = Vector3.zero;
                StructureControl.SurfArmLeft.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfArmRight != null)
            {
                StructureControl.SurfArmRight.transform.localPosition = Vector3.zero;
                StructureControl.SurfArmRight.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfScan != null)
            {
                StructureControl.SurfScan.transform.localPosition = Vector3.zero;
                StructureControl.SurfScan.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponD != null)
            {
                StructureControl.SurfWeaponD.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponD.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponE != null)
            {
                StructureControl.SurfWeaponE.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponE.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponF != null)
            {
                StructureControl.SurfWeaponF.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponF.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponG != null)
            {
                StructureControl.SurfWeaponG.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponG.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponH != null)
            {
                StructureControl.SurfWeaponH.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponH.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponI != null)
            {
                StructureControl.SurfWeaponI.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponI.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponK != null)
            {
                StructureControl.SurfWeaponK.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponK.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponM != null)
            {
                StructureControl.SurfWeaponM.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponM.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponN != null)
            {
                StructureControl.SurfWeaponN.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponN.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponO != null)
            {
                StructureControl.SurfWeaponO.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponO.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponP != null)
            {
                StructureControl.SurfWeaponP.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponP.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponQ != null)
            {
                StructureControl.SurfWeaponQ.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponQ.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponY != null)
            {
                StructureControl.SurfWeaponY.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponY.transform.localEulerAngles = Vector3.zero;
            }

            if (StructureControl.SurfWeaponZ != null)
            {
                StructureControl.SurfWeaponZ.transform.localPosition = Vector3.zero;
                StructureControl.SurfWeaponZ.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Смерть алгоритма
    /// </summary>
    public void Dead()
    {
        // The explosion prefab is loaded by resource path and placed at the bot's current world
        // position.
        var effectMain = (GameObject)Instantiate(Resources.Load("iMG Explosion FX/Prefabs/Explosions/Explosion_06"));
        effectMain.transform.position = transform.position;

        if (Animations != null)
        {
            // The death clip is played at normal speed.
            Animations.CrossFade("death");
            Animations["death"].speed = 1f;
        }
        IsCorpse = true;
        // Setting IsCorpse stops Update and AddShoots, while _startTime 0 keeps the interpolation
        // window closed.
        _startTime = 0;

        Deselect();

        // If CharactersManager still holds a warbot under this BotID, its transform is passed to
        // SetCameraTargetFirstWarbot.
        if (CreateScene.Instance.CharactersManager.Exist(DynamicObjectType.WARBOT, BotID))
        {
            var warbot = CreateScene.Instance.CharactersManager.GetCharacter(DynamicObjectType.WARBOT, BotID).transform;
            CreateScene.Instance.SetCameraTargetFirstWarbot(warbot);
        }
        // This and the next lines undo the UI registration made at start: the map marker is
        // removed, the HUD is hidden and the icon is marked destroyed.
        CreateScene.Instance.MarkersControl.RemoveWarbotPoint(BotID);
        if (HUDFollow != null)
            HUDFollow.gameObject.SetActive(false);
        if (IconControl != null)
            IconControl.SetDestroy(BotID);

        // Layer 13 is applied to the whole hierarchy, and the root collider is removed so that
        // only the part colliders added below remain.
        NGUITools.SetLayer(gameObject, 13);
        Destroy(collider);

        // Each present part gets a BoxCollider and a Rigidbody so that it falls as debris.
        if (StructureControl != null)
        {
            if (StructureControl.SurfChasis != null)
            {
                StructureControl.SurfChasis.gameObject.AddComponent<BoxCollider>();
                // The chassis gets a Rigidbody but no impulse, so it only drops under physics
                // while every other part is flung.
                var ri = StructureControl.SurfChasis.gameObject.AddComponent<Rigidbody>();
            }

            if (StructureControl.SurfBase != null)
            {
                StructureControl.SurfBase.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfBase.gameObject.AddComponent<Rigidbody>();
                // Random direction with impulse magnitude 6, giving each part a different flight.
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfArmLeft != null)
            {
                StructureControl.SurfArmLeft.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfArmLeft.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfArmRight != null)
            {
                StructureControl.SurfArmRight.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfArmRight.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfScan != null)
            {
                StructureControl.SurfScan.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfScan.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponD != null)
            {
                StructureControl.SurfWeaponD.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponD.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponE != null)
            {
                StructureControl.SurfWeaponE.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponE.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponF != null)
            {
                StructureControl.SurfWeaponF.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponF.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponG != null)
            {
                StructureControl.SurfWeaponG.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponG.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponH != null)
            {
                StructureControl.SurfWeaponH.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponH.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponI != null)
            {
                StructureControl.SurfWeaponI.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponI.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponK != null)
            {
                StructureControl.SurfWeaponK.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponK.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponM != null)
            {
                StructureControl.SurfWeaponM.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponM.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponN != null)
            {
                StructureControl.SurfWeaponN.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponN.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponO != null)
            {
                StructureControl.SurfWeaponO.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponO.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponP != null)
            {
                StructureControl.SurfWeaponP.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponP.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponQ != null)
            {
                StructureControl.SurfWeaponQ.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponQ.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponY != null)
            {
                StructureControl.SurfWeaponY.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponY.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }

            if (StructureControl.SurfWeaponZ != null)
            {
                StructureControl.SurfWeaponZ.gameObject.AddComponent<BoxCollider>();

                var ri = StructureControl.SurfWeaponZ.gameObject.AddComponent<Rigidbody>();
                ri.AddForce(UnityEngine.Random.onUnitSphere * 6f, ForceMode.Impulse);
            }
        }

        // After 5 seconds every collider and rigidbody is removed so that the debris freezes where
        // it landed. MakeAlive cancels this call if the respawn comes first.
        Invoke("ClearColliderRigid", 5f);
    }

    /// <summary>
    /// Очищение
    /// </summary>
    private void ClearColliderRigid()
    {
        // GetComponentsInChildren includes the root object itself but skips inactive children.
        // Destroy takes effect at the end of the frame, so both lists stay valid while the loops
        // run.
        var cols = gameObject.GetComponentsInChildren<Collider>();
        var rgs = gameObject.GetComponentsInChildren<Rigidbody>();
        foreach (var rg in rgs)
        {
            Destroy(rg);
        }
        foreach (var col in cols)
        {
            Destroy(col);
        }
    }

    /// <summary>
    /// Телепорт алгоритма
    /// </summary>
    public void Teleport()
    {
        // The effect is spawned before the object is deactivated, at the position the bot
        // occupied.
        SetTeleportEffect();
        IsCorpse = true;
        _startTime = 0;
        Deselect();
        // Deactivating the object stops Update, and MakeAlive later reactivates it; IsCorpse also
        // blocks AddShoots in the meantime.
        gameObject.SetActive(false);

        // Camera handling and marker removal are the same as in Dead, but no debris or physics is
        // created.
        if (CreateScene.Instance.CharactersManager.Exist(DynamicObjectType.WARBOT, BotID))
        {
            var warbot = CreateScene.Instance.CharactersManager.GetCharacter(DynamicObjectType.WARBOT, BotID).transform;
            CreateScene.Instance.SetCameraTargetFirstWarbot(warbot);
        }
        CreateScene.Instance.MarkersControl.RemoveWarbotPoint(BotID);
        Debug.Log("TELEPORT botid=" + BotID + "----------------------------------------------");
        if (HUDFollow != null)
            HUDFollow.gameObject.SetActive(false);
        if (IconControl != null)
            IconControl.SetTeleport(BotID);
    }

    /// <summary>
    /// Эффект телепортации
    /// </summary>
    public void SetTeleportEffect()
    {
        // The teleport prefab is loaded from resources, placed at the bot and given the
        // TELEPORTATION_1 sound.
        var effectMain = (GameObject)Instantiate(Resources.Load("IGSoft_Resources/Projects/1 Project/Group 2/teleport"));
        effectMain.transform.position = transform.position;
        SoundsManager.Instance.AddSound(effectMain, "TELEPORTATION_1");
    }

    /// <summary>
    /// Задать начальное положение
    /// </summary>
    /// <param name="startProperty"></param>
    public override void SetStart(CharacterProperty startProperty)
    {
        // Must run before SetState or UpdateColor. It casts the property to WarbotStartState, so a
        // property of any other type throws InvalidCastException.
        warbotPass = startProperty.Pass;

        var state = (WarbotStartState)startProperty;
        // Start and target positions coincide, so the first interpolation begins without sliding.
        _toPos = _fromPos = new Vector2(state.X, state.Y);
        CashTrans.localPosition = _fromPos.ToVector3();
        _fromPos = _toPos;
        // Starting the clock here opens Update's interpolation window until the first SetState
        // restarts it.
        _startTime = Time.time;

        // Keeps _needRotateStance within [-180, 180].
        while (_needRotateStance > 180)
            _needRotateStance -= 360;
        while (_needRotateStance < -180)
            _needRotateStance += 360;

        // The current and targeted values start equal, so the first delayed
        // InvokeChangeHealthShield shows only real changes.
        _needHealth = CurrentHealth = state.Health;
        MaxHealth = state.MaxHealth;
        _needShield = CurrentShield = state.Shield;
        MaxShield = state.MaxShield;

        if (ShieldControl != null)
            ShieldControl.gameObject.SetActive(CurrentShield > 0);

        if (IconControl != null)
        {
            // The icon is added under state.Id, while readiness is set under BotID; both identify
            // this bot in the group panel.
            IconControl.AddWarbotIcon(state.Id,StructureWarbot);
            IconControl.SetReady(BotID);
            IconControl.SetHealthShield(state.Id, ((float)CurrentHealth / (float)MaxHealth), ((float)CurrentShield / (float)MaxShield));
        }

        // HUD and destruction visuals are initialised from the start state; the damage fraction is
        // health over max health.
        HUD.SetShieldHealth(state.Shield, MaxShield, state.Health, MaxHealth);
        DestroySystem.SetDamage(CurrentHealth / (float)MaxHealth);

        // The HUD name label is optional.
        if (HUD.Name != null)
            HUD.Name.text = state.Structure.Name;

        #region Варботы
        // Same (X, 0, Y) mapping as CashTrans, so DoMoveNew starts from where the bot stands.
        PositionWarbots = new Vector3(startProperty.X, 0, startProperty.Y);
        PositionToWarbots = PositionWarbots;

        // The body module's turn speed is converted from radians to degrees per second (1.5 rad/s
        // is about 86 deg/s); without a body module the turret turns 360 degrees per second.
        SpeedRotationBase = StructureWarbot.BodyModuleInstance != null ? StructureWarbot.BodyModuleInstance.BodyRotateSpeed * Mathf.Rad2Deg : 360;
        #endregion
    }

    /// <summary>
    /// Обновить цвет
    /// </summary>
    public void UpdateColor()
    {
        // The HUD colour is always updated; the rest applies only to bots whose pass matches the
        // scene's ConstWarbotPass.
        HUD.SetColorForPass(warbotPass);
        if (CreateScene.Instance.ConstWarbotPass != warbotPass) return;
        // In PVP, a matching bot that has no icon controller adopts the scene's controller. Once
        // assigned, the null check makes this block run only once.
        if (CreateScene.Instance.CurrentMissionTypeKind == MissionTypeKind.PVP && IconControl == null)
        {
            IconControl = CreateScene.Instance.IconControl;

            CreateScene.Instance.MarkersControl.RemoveWarbotPoint(BotID);
            // The marker is re-registered with the ownership flag forced to true, tied to the root
            // transform instead of CashTrans.
            CreateScene.Instance.MarkersControl.AddWarbotPoint(50, transform, BotID, true);
            IconControl.AddWarbotIcon(BotID, StructureWarbot);
            IconControl.SetReady(BotID);
            IconControl.SetHealthShield(BotID, (float)CurrentHealth / (float)MaxHealth, (float)CurrentShield / (float)MaxShield);
        }
    }

    /// <summary>
    /// По клику
    /// </summary>
    private void OnClick()
    {
        // Clicks on bots owned by other accounts are ignored.
        if (AccountId != PlayerContext.Account.Id) return;

        // Activates the impact action for this bot and then selects it.
        CreateScene.Instance.ActiveImpactWarbot(BotID);
        CreateScene.Instance.SelectWarbot(BotID);
    }

    /// <summary>
    /// Добавить выстрелы
    /// </summary>
    /// <param name="shoots"></param>
    public void AddShoots(List<Shoots> shoots)
    {
        // Corpses and teleported bots produce no shot effects.
        if (IsCorpse) return;
        // Only shots fired by this bot are considered.
        var currentShoots = shoots.FindAll(shoot => shoot.IdShooter == BotID);
        if (currentShoots.Count > 0)
        {
            int shootsAdded = 0;
            var dict = new Dictionary<byte, List<Shoots>>();
            var dictAdded = new Dictionary<byte, int>();
            // Shots are grouped by weapon id, but only the first shot seen for each id is stored,
            // so each list holds exactly one shot and later shots from the same weapon are
            // dropped.
            foreach (var currentShoot in currentShoots)
            {
                if (!dict.ContainsKey(currentShoot.IdWeapon))
                {
                    dict.Add(currentShoot.IdWeapon, new List<Shoots>());
                    dict[currentShoot.IdWeapon].Add(currentShoot);
                    dictAdded.Add(currentShoot.IdWeapon, 0);
                }
            }

            // dictAdded counts the shots already scheduled for each weapon. Its value gives the
            // shot's slot in the staggered start time 1/count times index; with one shot per
            // weapon that time is 0.
            foreach (var shootList in dict)
            {
                foreach (var currentShoot in shootList.Value)
                {
                    string model;
                    Transform weapon = null;
                    // The weapon id byte is read as a character code, so 68 becomes "D", and the
                    // letter chooses both the gun module on the structure and the mount transform
                    // on the model.
                    switch (string.Empty + (char)currentShoot.IdWeapon)
                    {
                        case "D":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunD.ModuleId).Id;
                            weapon = StructureControl.WeaponD.transform;
                            break;
                        case "E":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunE.ModuleId).Id;
                            weapon = StructureControl.WeaponE.transform;
                            break;
                        case "F":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunF.ModuleId).Id;
                            weapon = StructureControl.WeaponF.transform;
                            break;
                        case "G":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunG.ModuleId).Id;
                            weapon = StructureControl.WeaponG.transform;
                            break;
                        case "H":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunH.ModuleId).Id;
                            weapon = StructureControl.WeaponH.transform;
                            break;
                        case "I":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunI.ModuleId).Id;
                            weapon = StructureControl.WeaponI.transform;
                            break;
                        case "K":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunK.ModuleId).Id;
                            weapon = StructureControl.WeaponK.transform;
                            break;
                        case "M":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunM.ModuleId).Id;
                            weapon = StructureControl.WeaponM.transform;
                            break;
                        case "N":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunN.ModuleId).Id;
                            weapon = StructureControl.WeaponN.transform;
                            break;
                        case "O":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunO.ModuleId).Id;
                            weapon = StructureControl.WeaponO.transform;
                            break;
                        case "P":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunP.ModuleId).Id;
                            weapon = StructureControl.WeaponP.transform;
                            break;
                        case "Q":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunQ.ModuleId).Id;
                            weapon = StructureControl.WeaponQ.transform;
                            break;
                        case "Y":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunY.ModuleId).Id;
                            weapon = StructureControl.WeaponY.transform;
                            break;
                        case "Z":
                            model = GameObjectFactory.GetModelIdByModuleId(StructureWarbot.GunZ.ModuleId).Id;
                            weapon = StructureControl.WeaponZ.transform;
                            break;
                        // Unknown ids get an empty model and a null weapon transform.
                        default:
                            model = String.Empty;
                            break;
                    }
                    // The target is looked up by the type and id carried in the shot.
                    var target = CreateScene.Instance.CharactersManager.GetCharacter(currentShoot.TypeTarget, currentShoot.IdTarget).gameObject;
                    if (target != null && dictAdded.ContainsKey(shootList.Key))
                    {
                        // The shot count is passed as the speed divisor for effect delays, and the
                        // slot index sets the start offset.
                        AddShoot(model, shootList.Value.Count, 1f / shootList.Value.Count * dictAdded[shootList.Key], weapon, target);
                        shootsAdded++;
                        dictAdded[shootList.Key]++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Добавить выстрел
    /// </summary>
    /// <param name="model"></param>
    /// <param name="weapon"></param>
    /// <param name="target"></param>
    public static void AddShoot(string model, float speed, float timeToBegin, Transform weapon, GameObject target = null)
    {
        // The effect set is chosen by model id; an unknown model returns null and nothing is
        // spawned.
        EffectsOnWeaponXml effectList = EffectsOnWeapon.GetEffectsByIdModule(model);
        if (effectList != null)
        {
            foreach (var effect in effectList.Effects)
            {
                // Hit effects attach to the target and are skipped when there is no target; all
                // other effects attach to the weapon.
                if (effect.IsHit)
                {
                    if (target != null)
                    {
                        // Delay = timeToBegin + DelayEffect / speed; for example 0.5 + 0.2 / 2 =
                        // 0.6 s. The matching sound uses the same delay.
                        EffectManager.Instance.AddEffect(target, effect.NameEffect, timeToBegin + (effect.DelayEffect / speed));
                        if (SoundsManager.Instance != null)
                        {
                            SoundsManager.Instance.AddSound(target, effect.NameSound, timeToBegin + (effect.DelayEffect / speed));
                        }
                    }
                }
                else
                {
                    // The effect is attached to the weapon's child named effect.RootName (matched
                    // through FindChildLowercase), or to the weapon itself when the name is empty
                    // or no child matches.
                    var rootInstance = weapon;
                    if (!string.IsNullOrEmpty(effect.RootName))
                    {
                        rootInstance = GameObjectFactory.FindChildLowercase(weapon.transform, effect.RootName) ?? weapon;
                    }
                    // Weapon effects also receive the target, which may be null.
                    EffectManager.Instance.AddEffect(rootInstance.gameObject, effect.NameEffect, timeToBegin + (effect.DelayEffect / speed),target);
                    // Sounds are skipped when no SoundsManager instance exists.
                    if (SoundsManager.Instance != null)
                    {
                        SoundsManager.Instance.AddSound(rootInstance.gameObject, effect.NameSound, timeToBegin + (effect.DelayEffect / speed));
                    }
                }
            }
        }
    }

    #region Варботы
    /// <summary>
    /// Задать новое состояние
    /// </summary>
    public override void SetState(CharacterDiffProperty property)
    {
        // Restarts the interpolation clock, and the previous targets become the new starting
        // values, so each state animates from where the last one ended.
        _startTime = Time.time;

        _fromBaseAngle = _toBaseAngle;
        _fromPos = _toPos;
        _fromAngleStance = _toAngleStance;

        // The snap flag is set on every state, so Update sets the turret to the exact target once
        // even when no gradual turn is needed.
        CheckRotationBase = true;
        NeedRotationBase = 0;

        if (property.DirtyAngleBase)
        {
            // The server angle arrives in radians and is stored in degrees.
            _toBaseAngle = property.AngleBase * Mathf.Rad2Deg;
            // Turn = from minus target, wrapped to the shorter way. Example: from 170 to -170
            // gives 340, which wraps to -20, so Update turns 20 degrees instead of 340.
            _needRotateBase = _fromBaseAngle - _toBaseAngle;
            while (_needRotateBase > 180)
                _needRotateBase -= 360;
            while (_needRotateBase < -180)
                _needRotateBase += 360;
        }
        else _needRotateBase = 0;

        // A dirty component replaces the target's component; the speed is the remaining distance,
        // so DoMoveNew arrives in about one second.
        if (property.DirtyX || property.DirtyY)
        {
            if (property.DirtyX)
            {
                PositionToWarbots.x = property.X;
            }
            if (property.DirtyY)
            {
                PositionToWarbots.z = property.Y;
            }
            // WarbotDirection is delta divided by its length; when the target equals the current
            // position the length is 0 and the result is a NaN vector.
            WarbotSpeed = Vector3.Distance(PositionToWarbots, PositionWarbots);
            var delta = (PositionToWarbots - PositionWarbots);
            var magn = delta.magnitude;
            WarbotDirection = delta / magn;
            // Resetting the timer gives the new move a fresh 1.5 s before DoMoveNew stops it.
            TimeToNextState = 0f;
        }
        else WarbotSpeed = 0f;

        if (property.DirtyX || property.DirtyY)
        {
            if (property.DirtyX)
            {
                _toPos.x = property.X;
            }
            if (property.DirtyY)
            {
                _toPos.y = property.Y;
            }
            //СКОРОСТЬ
            _speed = Vector2.Distance(_fromPos, _toPos) / 1.6f;

            // Hull speed is the from-to distance divided by 1.6; 3.2 units gives 2. Values below
            // 0.01 count as standing still, so no chassis sound plays and the tracks do not
            // scroll.
            if (_speed < 0.01)
            {
                _speed = 0;
            }
            else
            {

                // Each new move plays the chassis sound for the chassis type; a type not listed
                // plays nothing.
                if (_speed > 0)
                {
                    switch (StructureWarbot.ChasisModuleInstance.Type)
                    {
                        case ChasisType.ГУСЕНИЧНЫЕ: // Гусеничные
                            SoundsManager.Instance.AddSound(gameObject, "CHASSIS_1");
                            break;
                        case ChasisType.АНТИГРАВИТАЦИОННЫЕ: // АнтиГравитаты
                            SoundsManager.Instance.AddSound(gameObject, "CHASSIS_4");
                            break;
                        case ChasisType.ШАГОВЫЕ:// Ходячие
                            SoundsManager.Instance.AddSound(gameObject, "CHASSIS_3");
                            break;
                        case ChasisType.КОЛЕСНЫЕ: // Колесные
                            SoundsManager.Instance.AddSound(gameObject, "CHASSIS_2");
                            break;
                    }
                }
            }

            // LookAt is applied and then undone, only to capture the rotation facing the target.
            // The hull keeps its current rotation, and DoRotate later lerps between the two.
            _fromAngleStance = CashTrans.localRotation;
            CashTrans.LookAt(_toPos.ToVector3());
            _toAngleStance = CashTrans.localRotation;
            CashTrans.localRotation = _fromAngleStance;

            // The move clip starts as soon as a position change arrives; Update switches back to
            // idle once the bot is aligned and slow.
            if (Animations != null)
                Animations.CrossFade("move");
        }
        else
        {
            // Without a position change, the start is set equal to the target and the hull speed
            // is 0, so Update treats the bot as idle.
            _fromPos = _toPos;
            _speed = 0;
        }

        // The new values are only stored here; the HUD and icons change later, when the invoked
        // method runs.
        if (property.DirtyHealth || property.DirtyShield)
        {
            if (property.DirtyHealth)
            {
                _needHealth = property.Health;
            }
            if (property.DirtyShield)
            {
                _needShield = property.Shield;
            }
            // The delay is TimeInterval minus 0.2 s, so with an interval of 1.0 the numbers change
            // 0.8 s after the state arrives, near the end of the movement.
            Invoke("InvokeChangeHealthShield", CreateScene.TimeInterval - 0.2f);
        }
    }
    #endregion
}
