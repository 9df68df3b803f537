/*
 * Drives one rig in the scene from server state. SetStart applies the initial position, health,
 * built flag and the matching shader or animation. SetState applies later changes: it updates the
 * HUD, deactivates the rig at zero health, and raises a "_Burn" target that Update eases toward
 * for one second. A rise in health also plays build effects and calls AddShoot for nearby warbots'
 * ИНЖЕНЕРНЫЙ guns.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;

public class RigControl : BaseControl
{

    public int RigID = 1;
    public Transform CashTrans;

    /// <summary>
    /// Time of the last SetState call; Update animates only during the first second after it.
    /// </summary>
    private float _startTime;

    public GameObject Marker;

    public Animation anim_control;
    public int CurrentHealth;
    public int MaxHealth;
    public bool IsBuild;
    public bool MiningOff;
    public HUDText HUD;
    public UIFollowTarget HUDFollow;

    /// <summary>
    /// AnimBuilPercent is the "_Burn" value shown now, and NeedAnimBuilPercent is the target it
    /// eases toward, both as fractions of full health.
    /// </summary>
    public float AnimBuilPercent = 0f;
    public float NeedAnimBuilPercent = 0f;

    /// <summary>
    /// This class drives the material's _Burn value: 0 at Start, 0.1 for an unbuilt start, rising
    /// with health, and 1 once built.
    /// </summary>
    public Material Mat;

    public string IdModel;

    public string RigPass;

    // Use this for initialization
    void Start()
    {
        Mat.SetFloat("_Burn", 0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsBuild)
        {
            // The step is the remaining gap times the seconds since SetState, so it grows over
            // that second. With target 0.5, current 0.3 and 0.1 s elapsed, one frame adds 0.02.
            // After one second the value stays where it is.
            if (AnimBuilPercent < NeedAnimBuilPercent && Time.time - _startTime <= 1f)
            {
                AnimBuilPercent += (NeedAnimBuilPercent - AnimBuilPercent)*(Time.time - _startTime);
                Mat.SetFloat("_Burn", AnimBuilPercent);
            }
        }
    }

    public void SetState(CharacterDiffProperty diffProperty)
    {
        // The cast throws InvalidCastException if another CharacterDiffProperty subtype is passed.
        RigDiffProperty property = (RigDiffProperty)diffProperty;

        _startTime = Time.time;

        if (property.DirtyHealth)
        {
            // Any rise in health, such as 40 to 55, plays the build effects.
            if (property.Health > CurrentHealth)
            {
                WarbotBuildRig();
            }

            // The HUD shows the change, e.g. 55 − 40 = +15 in green. Drops show in red, and a
            // change of zero shows in green.
            var residueHealth = property.Health - CurrentHealth;

            HUD.Add(residueHealth, residueHealth < 0 ? Color.red : Color.green);
            HUD.SetHealth(property.Health, MaxHealth);
            
            CurrentHealth = property.Health;

            if (CurrentHealth <= 0)
            {
                gameObject.SetActive(false);
            }

            // The target only rises. With health 30 of 100 and the bar at 0.2, the target becomes
            // 0.3; a ratio below the current value leaves it unchanged. The float cast avoids
            // integer division, which would give 0.
            if (CurrentHealth < MaxHealth && !IsBuild && (AnimBuilPercent < (float) CurrentHealth/MaxHealth))
            {
                NeedAnimBuilPercent = (float) CurrentHealth/MaxHealth;
            }
        }

        // Only the dirty flag is checked, not the received IsBuild value. Any IsBuild change
        // therefore marks the rig built, shows it fully and plays the mine clip.
        if (property.DirtyIsBuild)
        {


            AnimationManager.AnimationManager.Instance.PlayClipModel(gameObject, IdModel, "mine");
            
            Mat.SetFloat("_Burn", 1f);

            IsBuild = true;
        }

        // This branch also reacts to the flag alone and plays the deliver clip; the MiningOff
        // field keeps its value.
        if (property.DirtyMiningOff)
        {
            AnimationManager.AnimationManager.Instance.PlayClipModel(gameObject, IdModel, "deliver");
        }

    }

    public void SetStart(CharacterProperty startProperty)
    {
        // As in SetState, an argument that is not a RigStartState makes the cast throw.
        RigStartState rigStartState = (RigStartState)startProperty;

        // X and Y map onto local x and z, with y at 0. When the state comes from
        // RigStateTransformer, Y is already flipped against the map height.
        CashTrans.localPosition = new Vector3(rigStartState.X, 0, rigStartState.Y);

        CurrentHealth = rigStartState.Health;
        MaxHealth = rigStartState.MaxHealth;

        HUD.SetHealth(rigStartState.Health, MaxHealth);

        // Seeds the displayed build level from the health ratio, e.g. 40 of 100 gives 0.4.
        // NeedAnimBuilPercent is not set here, so Update moves the bar only after a later SetState
        // raises it.
        AnimBuilPercent = (float)CurrentHealth / MaxHealth;

        IsBuild = rigStartState.IsBuild;
        MiningOff = rigStartState.MiningOff;

        if (IsBuild)
        {
            // Built rigs switch to the factory's character shader, then either stand still when
            // mining is off or play the mine clip. Unbuilt rigs stop animating and show a burn of
            // 0.1.
            Mat.shader = GameObjectFactory.CharacterShader;
            
            if (MiningOff)
            {
                anim_control.Stop();
            }
            else
            {
                AnimationManager.AnimationManager.Instance.PlayClipModel(gameObject, IdModel, "mine");
            }
        }
        else
        {
            anim_control.Stop();
            Mat.SetFloat("_Burn", 0.1f);
        }

        // Stored for UpdateColor, which passes it to the HUD.
        RigPass = startProperty.Pass;
    }

    public void UpdateColor()
    {
        HUD.SetColorForPass(RigPass);
    }

    public void SetRepair()
    {
        // Loads a repair effect prefab from Resources and parents it to the rig's transform half a
        // unit up, so it follows the rig.
        var obj = (GameObject)Instantiate(Resources.Load("IGSoft_Resources/Projects/1 Project/Group 1/repair"));
        obj.transform.parent = CashTrans;
        obj.transform.localPosition = Vector3.zero + new Vector3(0, 0.5f, 0);
    }

    void OnClick()
    {

    }

    private void WarbotBuildRig()
    {
        // A new empty object two units above the rig carries the effect and the sound.
        GameObject oBJ = new GameObject("temp");

        oBJ.transform.localPosition = CashTrans.localPosition + Vector3.up*2;

        NewEffectManager.EffectManager.Instance.AddEffect(oBJ, "robot_engeneer_1_1", 0f, null);
        NewSoundManager.SoundsManager.Instance.AddSound(oBJ, "EXTRACTING_STATION", 0f);

        // Every WARBOT whose local position is within 6 units of the rig (squared distance under
        // 36) takes part. The cast throws if an entry is not a WarbotControl.
        var allWarbots = CreateScene.Instance.CharactersManager.GetCharactersByType(DynamicObjectType.WARBOT);

        foreach (KeyValuePair<int, BaseControl> warbot in allWarbots)
        {
            var curWarbot = (WarbotControl)warbot.Value;

            if ((curWarbot.CashTrans.localPosition - CashTrans.localPosition).sqrMagnitude < 6*6)
            {
                // Fourteen gun slots are checked one at a time: D to I, K, M to Q, Y and Z. For
                // each fitted slot of type ИНЖЕНЕРНЫЙ, AddShoot is called with its module id and
                // the weapon transform of the same letter. A warbot with three such guns therefore
                // produces three calls.
                if (curWarbot.StructureWarbot.GunD != null)
                {
                    if (curWarbot.StructureWarbot.GunD.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunD.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponD.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunE != null)
                {
                    if (curWarbot.StructureWarbot.GunE.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunE.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponE.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunF != null)
                {
                    if (curWarbot.StructureWarbot.GunF.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunF.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponF.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunG != null)
                {
                    if (curWarbot.StructureWarbot.GunG.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunG.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponG.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunH != null)
                {
                    if (curWarbot.StructureWarbot.GunH.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunH.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponH.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunI != null)
                {
                    if (curWarbot.StructureWarbot.GunI.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunI.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponI.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunK != null)
                {
                    if (curWarbot.StructureWarbot.GunK.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunK.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponK.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunM != null)
                {
                    if (curWarbot.StructureWarbot.GunM.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunM.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponM.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunN != null)
                {
                    if (curWarbot.StructureWarbot.GunN.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunN.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponN.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunO != null)
                {
                    if (curWarbot.StructureWarbot.GunO.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunO.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponO.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunP != null)
                {
                    if (curWarbot.StructureWarbot.GunP.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunP.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponP.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunQ != null)
                {
                    if (curWarbot.StructureWarbot.GunQ.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunQ.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponQ.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunY != null)
                {
                    if (curWarbot.StructureWarbot.GunY.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunY.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponY.transform);
                    }
                }
                if (curWarbot.StructureWarbot.GunZ != null)
                {
                    if (curWarbot.StructureWarbot.GunZ.Type == GunType.ИНЖЕНЕРНЫЙ)
                    {
                        WarbotControl.AddShoot(curWarbot.StructureWarbot.GunZ.ModuleId, 1.0f, 0.0f,
                        curWarbot.StructureControl.WeaponZ.transform);
                    }
                }
            }
        }
    }
}
