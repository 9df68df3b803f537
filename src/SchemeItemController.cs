/*
 * Fills one scheme slot from a WarehouseItem. Normal modules pick an atlas by module type, show a
 * blueprint sprite named after the model and show tier and level badges. Impacts use the impact
 * atlas with an icon looked up by id and keep both badges hidden. Selected swaps the frame sprite.
 */
using System;

using UnityEngine;
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;

public class SchemeItemController : MonoBehaviour {
    public WarehouseItem Module;

    public UIAtlas BodyAtlass;
    public UIAtlas ChasisAtlass;
    public UIAtlas ScanerAtlass;
    public UIAtlas HandAtlass;
    public UIAtlas GunAtlass;
    public UIAtlas ImpactAtlass;
    public Transform Model;
    public UILabel
        Title;
    public UISprite
        Base;
    public UISprite SchemeSprite;
    public GameObject BaseTier;
    public UISprite TierImage;
    public GameObject LevelBase;
    public UISprite LevelBackground;
    public UILabel LevelLabel;

    public bool
    Selected {
        get {
            return _selected;
        }
        set {
            _selected = value;
            Base.spriteName = _selected ? "frame_for_item_01" : "frame_for_item_00";
        }
    }
    private bool _selected;

    public void Init(WarehouseItem scheme) {
        if (Title != null) {
            Title.text = scheme.Name;
        }

        Module = scheme;
        // Both badges start hidden and are shown only once a module's model is found, so early
        // returns leave them off.
        LevelBase.SetActive(false);
        BaseTier.SetActive(false);
        if (!scheme.IsImpact) {
            ModelInfo modelid = GameObjectFactory.GetModelIdByModuleId(scheme.ModuleId);
            string modelIdentifier = String.Empty;
            if (modelid != null) {
                modelIdentifier = modelid.Name;
            }
            else {
                // With no model for the module, the method returns here and the sprite keeps
                // whatever atlas and name it had before.
                return;
            }

            ModuleType modType = StaticPropertiesItem.GetModule(scheme.ModuleId).ModuleType;
            UIAtlas usedAtlas = null;
            switch (modType) {
                case ModuleType.BODY:
                    usedAtlas = BodyAtlass;
                    break;
                case ModuleType.CHASIS:
                    usedAtlas = ChasisAtlass;
                    break;
                case ModuleType.HAND:
                    usedAtlas = HandAtlass;
                    break;
                case ModuleType.SCANNER:
                    usedAtlas = ScanerAtlass;
                    break;
                case ModuleType.GUN:
                    usedAtlas = GunAtlass;
                    break;
                // Mines share the gun atlas.
                case ModuleType.MINE:
                    usedAtlas = GunAtlass;
                    break;
            }
            if (usedAtlas == null) {
                // Any module type not matched above falls back to the body atlas.
                usedAtlas = BodyAtlass;
            }
            SchemeSprite.atlas = usedAtlas;
            SchemeSprite.spriteName = "blueprint_" + modelIdentifier;
            SchemeSprite.MakePixelPerfect();

            NGUITools.SetActive(BaseTier, true);
            NGUITools.SetActive(LevelBase, true);
            // These helpers read Module, so they must run after Module is assigned above.
            SetTierImage();
            SetLevelImage();
        }
        else {
            string icon = Impacts.GetIconById(scheme.Id);
            // A missing icon is logged and the sprite name becomes just the "blueprint_" prefix.
            if (icon == null) {
                icon = String.Empty;
                Debug.LogError("IMPACT := \"" + scheme.Id + "\" NOT FOUND");
            }

            Debug.Log("NAME := " + scheme.Id);

            SchemeSprite.atlas = ImpactAtlass;
            SchemeSprite.spriteName = "blueprint_" + icon;
            SchemeSprite.MakePixelPerfect();
        }

    }

    private void SetTierImage() {
        string img = String.Empty;
        // A tier outside 1–5 leaves img empty, so the tier sprite name is cleared.
        switch ((TierEnum)Module.Tier) {
            case TierEnum.Tier_1:
                img = "tier1_00"; break;
            case TierEnum.Tier_2:
                img = "tier2_00"; break;
            case TierEnum.Tier_3:
                img = "tier3_00"; break;
            case TierEnum.Tier_4:
                img = "tier4_00"; break;
            case TierEnum.Tier_5:
                img = "tier5_00"; break;
        }
        TierImage.spriteName = img;
        TierImage.MakePixelPerfect();
    }


    private void SetLevelImage() {
        StaticPropertiesItem.ModuleStaticProperty module = StaticPropertiesItem.GetModule(Module.ModuleId);
        if (module == null) {
            // A module without static properties hides the level badge and shows no number.
            LevelBase.SetActive(false);
            return;
        }

        else {
            LevelBase.SetActive(true);
        }

        // Guns and mines divide the rate by 5 and all other types by 10. A gun with rate 37 shows
        // "7.4", and another module with rate 120 shows "12".
        float val = module.Rate;

        if (module.ModuleType == ModuleType.GUN || module.ModuleType == ModuleType.MINE) {
            val = val / 5;
        }
        else {
            val = val / 10;

        }

        if (val >= 10) {
            // At 10 or above the fraction is dropped, so a gun rate of 107 (21.4) shows "21";
            // below 10 one decimal place is kept.
            val = (int)val;
            LevelLabel.text = String.Format("{0:#.##}", val);
        }
        else {
            LevelLabel.text = String.Format("{0:0.#}", val);
        }
    }
}
