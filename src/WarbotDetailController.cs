/*
 * Builds one clickable ModuleInfo slot for each of five robot modules under its assigned parent
 * object, then reports clicks and deletions to the owner through two callbacks keyed by
 * TargetModule. Init must run first, because it creates both dictionaries that every other method
 * indexes. addInformation loads a WarehouseItem into a slot. During the hangar tutorial step it
 * advances the tutorial once both hands and the scanner hold instances. Check resets every slot to
 * Normal, then marks slots Inactive or Blocked from body presence and tier comparisons. It returns
 * whether any slot was Blocked and removes delete handlers from slots that should not offer
 * deletion.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarbotDetailController : MonoBehaviour
{
    public NewHangar.HangarNewController     HangarNewController;
    public GameObject                        Shasis;               //Sharsi detail Content
    public GameObject                        Body;                 //Body detail Content
    public GameObject                        LeftHand;             //After check detail must be swap with hands at prefub
    public GameObject                        RightHand;            //same
    public GameObject                        Scaner;               //Scaner detail Content
    /// <summary>
    /// Parent object for each module key; it is read only in Init, which instantiates one
    /// ModuleInfo prefab under each.
    /// </summary>
    private IDictionary<TargetModule,GameObject> mvBaseModuleInfo; //Base of modules
    /// <summary>
    /// Holds the five keys set in Init and nothing more; indexing a key outside them throws
    /// KeyNotFoundException, and every method here fails with a null reference if Init has not run.
    /// </summary>
    public IDictionary<TargetModule, ModuleInfo> mvModuleInfo;     //all detail informations
    public GameObject PrefabModuleInfo;                            //Prefab   ModuleInfo
    /// <summary>
    /// Overwritten on every click or delete event with the slot that raised it.
    /// </summary>
    private ModuleInfo _CurrentModule;

    /// <summary>
    /// Receives the slot key and that slot's WarehouseItem, which is null when the slot is empty;
    /// it is not raised for Inactive slots.
    /// </summary>
    public System.Action<TargetModule,WarehouseItem> _OnClickDetail;
    /// <summary>
    /// Receives the key of the slot whose DeleteItemFromDelta fired; that component is attached
    /// only through AddDeleteComponent.
    /// </summary>
    public System.Action<TargetModule> _OnDeleteDetail;
    public enum EnumDetail
    { 
        Shasis = 0,
        Body,
        LeftHand,
        RightHand,
        Scaner,
    };
    
    public void Init()
    {
         mvModuleInfo = new Dictionary<TargetModule, ModuleInfo>() ;
         mvBaseModuleInfo = new Dictionary<TargetModule, GameObject>();

         mvBaseModuleInfo[TargetModule.Chasis] = Shasis;
         mvBaseModuleInfo[TargetModule.Body] = Body;
         mvBaseModuleInfo[TargetModule.RightHand] = LeftHand;
         mvBaseModuleInfo[TargetModule.LeftHand] = RightHand;
         mvBaseModuleInfo[TargetModule.Scanner] = Scaner;

        foreach (KeyValuePair<TargetModule, GameObject> item in mvBaseModuleInfo)
        {
            GameObject go = NGUITools.AddChild(item.Value,PrefabModuleInfo);
            go.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
            // Called before the slot is registered; Clear uses the same call to empty a filled
            // slot.
            go.GetComponent<ModuleInfo>().DestroyModule();

            mvModuleInfo[item.Key] = go.GetComponent<ModuleInfo>();

            
            // In an active tutorial the click handler is attached only outside the second tutorial
            // and only when the key comparison against Tutorial_2 returns false; otherwise the
            // slot never responds to clicks. Outside the tutorial every slot gets the handler.
            if(Net.Galreto.Warbots.Context.IsActiveTutorial)
            {
                if(HangarNewController.IsSecondTutorial == false)
                {
                    if(Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2) == false){
                        UIEventListener.Get(go).onClick = OnClickDetail;
                    }
                }
            }
            else
            {
                UIEventListener.Get(go).onClick = OnClickDetail;
            }
            
            // Added in every branch, so slots that received no click handler still carry a
            // SoundButton.
            go.AddComponent<SoundButton>().nameSound = "1";
        }

    }

    /// <summary>
    /// Puts the slot object back at its parent's origin, then finds the slot's key by a reverse
    /// search of mvModuleInfo before raising _OnDeleteDetail.
    /// </summary>
    private void OnDeleteWarBot(DeleteItemFromDelta go)
    {

        go.transform.localPosition = new Vector3(0,0,0);
        _CurrentModule = go.GetComponent<ModuleInfo>();

        // Fallback key used when the component belongs to no registered slot; the search below
        // overwrites it on a match.
        TargetModule target = TargetModule.Body;
        foreach (KeyValuePair<TargetModule, ModuleInfo> item in mvModuleInfo)
        {
            if (item.Value == _CurrentModule)
            {
                target = item.Key;
                break;
            }
        }
        if (_OnDeleteDetail != null)
            _OnDeleteDetail(target);


    }

    /// <summary>
    /// Ignores clicks on slots that Check left Inactive, so Check's state decides which slots can
    /// be opened. It finds the key with the same reverse search used for deletion.
    /// </summary>
    void OnClickDetail(GameObject go)
    {
        _CurrentModule = go.GetComponent<ModuleInfo>();

        if (_CurrentModule.ModuleState == ModuleInfo.moduleState.Inactive)
            return;

        TargetModule target = TargetModule.Body;
        foreach (KeyValuePair<TargetModule, ModuleInfo> item in mvModuleInfo)
        {
            if(item.Value == _CurrentModule)
            {
                target = item.Key;
                break;
            }
        }

        if (_OnClickDetail != null)
            _OnClickDetail(target, _CurrentModule._module);

        
    }



    /// <summary>
    /// Empties only the slots that hold a module. Delete components stay in place until Check
    /// removes them from empty Normal slots or from Inactive ones.
    /// </summary>
    public void Clear()
    {

        foreach (KeyValuePair<TargetModule, ModuleInfo> item in mvModuleInfo)
        {

            if (item.Value._module != null)
            {
                item.Value.DestroyModule();
                item.Value._module = null;
            }
        }
    }

    public WarehouseItem GetInformation(TargetModule module)
    {
        // Returns the slot's WarehouseItem, or null when the slot is empty.
        return mvModuleInfo[module] != null ? mvModuleInfo[module]._module: null;
    }

    /// <summary>
    /// Wraps the arguments in a new WarehouseItem and loads it into the slot. The slot becomes
    /// deletable only when instance is non-null, under the same tutorial gating that Init applies
    /// to clicks.
    /// </summary>
    public void addInformation(TargetModule module,string id,string moduleId,int tier,object instance)
    {
        WarehouseItem model = new WarehouseItem();
        model.Id = id;
        model.ModuleId = moduleId;
        model.Tier = tier;
        model.Instance = instance;
        
        mvModuleInfo[module].Init(model, false);
        
        if(instance != null)
        {
            if(Net.Galreto.Warbots.Context.IsActiveTutorial){
                if(HangarNewController.IsSecondTutorial == false)
                {
                    if(Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().CompareKeyToKeyList(Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().Tutorial_2) == false){
                        AddDeleteComponent(mvModuleInfo[module].gameObject);
                    }
                }
            }
            else
            {
                AddDeleteComponent(mvModuleInfo[module].gameObject);
            }
            
        }
        // In the HANGAR_2_SHOW_ALL_DETAIL step, a hand or scanner that receives an instance has
        // DeleteTutorialActive called on its FlashButtonControll. For example, with the left hand
        // and scanner filled earlier, filling the right hand now satisfies the check below and
        // moves the tutorial to HANGAR_2_CLICK_WEAPON_TAB.
        if(Net.Galreto.Warbots.Context.IsActiveTutorial && Net.Galreto.Warbots.Context.CurrentTutorial == TutorialController.eTutorial.HANGAR_2_SHOW_ALL_DETAIL)
        {
            if(module == TargetModule.LeftHand && instance != null)
            {
                mvModuleInfo[TargetModule.LeftHand].GetComponent<FlashButtonControll>().DisableTutorialActive();
            }
            if(module == TargetModule.RightHand && instance != null)
            {
                mvModuleInfo[TargetModule.RightHand].GetComponent<FlashButtonControll>().DisableTutorialActive();
            }
            if(module == TargetModule.Scanner && instance != null)
            {
                mvModuleInfo[TargetModule.Scanner].GetComponent<FlashButtonControll>().DisableTutorialActive();
            }
            // Tests all three slots no matter which module this call filled, so the order in which
            // they are filled does not matter.
            if(mvModuleInfo[TargetModule.LeftHand]._module != null && mvModuleInfo[TargetModule.LeftHand]._module.Instance != null 
               && mvModuleInfo[TargetModule.RightHand]._module != null && mvModuleInfo[TargetModule.RightHand]._module.Instance != null
               && mvModuleInfo[TargetModule.Scanner]._module != null && mvModuleInfo[TargetModule.Scanner]._module.Instance != null
              )
            {
                Debug.Log("NEXT TUTORIAL ");
                Net.Galreto.Warbots.Context.CurrentTutorial = TutorialController.eTutorial.HANGAR_2_CLICK_WEAPON_TAB;
                StartCoroutine(HangarNewController.Wait(0));
            }
        }
    }

    /// <summary>
    /// Adds at most one DeleteItemFromDelta per slot, so repeated addInformation calls do not stack
    /// handlers.
    /// </summary>
    void AddDeleteComponent(GameObject obj)
    {
        if(obj.GetComponent<DeleteItemFromDelta>() == null)
        {
            DeleteItemFromDelta del = obj.AddComponent<DeleteItemFromDelta>();
            del.OnDeleteAction = OnDeleteWarBot;
        }
    }

    /// <summary>
    /// Every slot starts at Normal, and later SetState calls override earlier ones on the same
    /// slot. The Inactive rules come first, then the Blocked rules. The method returns true only if
    /// a Blocked rule matched; Inactive alone does not set the error.
    /// </summary>
    public bool Check()
    {
        //one body have a two side weapon
        //body can contain shasis
        //weapon set to the body
        bool error = false;
        mvModuleInfo[TargetModule.Body].SetState( ModuleInfo.moduleState.Normal);
        mvModuleInfo[TargetModule.LeftHand].SetState(ModuleInfo.moduleState.Normal);
        mvModuleInfo[TargetModule.RightHand].SetState(ModuleInfo.moduleState.Normal);
        mvModuleInfo[TargetModule.Chasis].SetState(ModuleInfo.moduleState.Normal);
        mvModuleInfo[TargetModule.Scanner].SetState(ModuleInfo.moduleState.Normal);

        // Without a body, an empty slot becomes Inactive. With nothing equipped, the Body, both
        // hands and the Scanner become Inactive, and only the Chasis slot stays Normal.
        if (mvModuleInfo[TargetModule.Body]._module == null && mvModuleInfo[TargetModule.Chasis]._module == null)
            mvModuleInfo[TargetModule.Body].SetState(ModuleInfo.moduleState.Inactive);

        if (mvModuleInfo[TargetModule.Body]._module == null && mvModuleInfo[TargetModule.LeftHand]._module == null)
            mvModuleInfo[TargetModule.LeftHand].SetState(ModuleInfo.moduleState.Inactive);
        if (mvModuleInfo[TargetModule.Body]._module == null && mvModuleInfo[TargetModule.RightHand]._module == null)
            mvModuleInfo[TargetModule.RightHand].SetState(ModuleInfo.moduleState.Inactive);

        if (mvModuleInfo[TargetModule.Body]._module == null && mvModuleInfo[TargetModule.Scanner]._module == null)
            mvModuleInfo[TargetModule.Scanner].SetState(ModuleInfo.moduleState.Inactive);
        //base wrong
        if (mvModuleInfo[TargetModule.Body]._module != null && mvModuleInfo[TargetModule.Chasis]._module != null && mvModuleInfo[TargetModule.Body]._module.Tier > mvModuleInfo[TargetModule.Chasis]._module.Tier)
        {
            // Reached when the body tier exceeds the chassis tier, for example a tier 3 body on a
            // tier 2 chassis; equal tiers pass.
            mvModuleInfo[TargetModule.Body].SetState(ModuleInfo.moduleState.Blocked);
            error = true;
        }

        // A filled hand or scanner with no body is Blocked. This never conflicts with the Inactive
        // rules above, because those apply only to empty slots.
        if (mvModuleInfo[TargetModule.RightHand]._module != null && mvModuleInfo[TargetModule.Body]._module == null)
        {
            mvModuleInfo[TargetModule.RightHand].SetState(ModuleInfo.moduleState.Blocked);
            error = true;
        }
        if (mvModuleInfo[TargetModule.Scanner]._module != null && mvModuleInfo[TargetModule.Body]._module == null)
        {
            mvModuleInfo[TargetModule.Scanner].SetState(ModuleInfo.moduleState.Blocked);
            error = true;
        }

        if (mvModuleInfo[TargetModule.LeftHand]._module != null && mvModuleInfo[TargetModule.Body]._module == null)
        {
            mvModuleInfo[TargetModule.LeftHand].SetState(ModuleInfo.moduleState.Blocked);
            error = true;
        }
        //Weapon wrong

        if (mvModuleInfo[TargetModule.Body]._module != null && mvModuleInfo[TargetModule.LeftHand]._module != null && mvModuleInfo[TargetModule.LeftHand]._module != null && mvModuleInfo[TargetModule.Body]._module != null
            && mvModuleInfo[TargetModule.LeftHand]._module.Tier > mvModuleInfo[TargetModule.Body]._module.Tier)
        {
            // Reached when the left hand tier exceeds the body tier, for example a tier 2 weapon
            // on a tier 1 body. The right hand and scanner follow with the same rule.
            mvModuleInfo[TargetModule.LeftHand].SetState(ModuleInfo.moduleState.Blocked);
            error = true;
        }

        if (mvModuleInfo[TargetModule.Body]._module != null && mvModuleInfo[TargetModule.RightHand]._module != null && mvModuleInfo[TargetModule.RightHand]._module != null && mvModuleInfo[TargetModule.Body]._module != null
            && mvModuleInfo[TargetModule.RightHand]._module.Tier > mvModuleInfo[TargetModule.Body]._module.Tier)
        {
            mvModuleInfo[TargetModule.RightHand].SetState(ModuleInfo.moduleState.Blocked);
            error = true;
        }

        if (mvModuleInfo[TargetModule.Body]._module != null && mvModuleInfo[TargetModule.Scanner]._module != null && mvModuleInfo[TargetModule.Body]._module != null
            && mvModuleInfo[TargetModule.Scanner]._module.Tier > mvModuleInfo[TargetModule.Body]._module.Tier)
        {
            mvModuleInfo[TargetModule.Scanner].SetState(ModuleInfo.moduleState.Blocked);
            error = true;
        }




        //remove delete component when slot incative!
        foreach (KeyValuePair<TargetModule, ModuleInfo> item in mvModuleInfo)
        {
            // Inactive slots and empty Normal slots lose their delete component. Blocked slots
            // keep theirs, so a blocked module can still be removed.
            if (item.Value.ModuleState == ModuleInfo.moduleState.Inactive)
            {
                Destroy(item.Value.GetComponent<DeleteItemFromDelta>());
            }
            if (item.Value.ModuleState == ModuleInfo.moduleState.Normal)
            {
                if (item.Value._module == null)
                    Destroy(item.Value.GetComponent<DeleteItemFromDelta>());
            }
        }

        return error;

    }
}
