/*
 * Renders one warehouse item as an NGUI slot: Init picks an atlas and sprite for the item's kind
 * (empty slot, impact, artifact, internal module, box or robot part), then adds tier and level
 * badges and a frame tinted by quality. The frame sprite and its tint come from shared state
 * (NormalImage, ConstNormalImage and CurrentQualityLevel). SetState, SetQualityImage and
 * RevertNormalImage change that state, and the Selected setter reads it. For that reason those
 * three methods end by assigning Selected to its own value, which redraws the frame. DestroyModule
 * and SetInivsibleDetail strip or restore the decorations on a slot that already exists.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;

[ExecuteInEditMode]
public class ModuleInfo : MonoBehaviour
{
    public GameObject Lock;
    public UISprite Image;
    public UILabel Title;
    public UISprite Base;
    public GameObject TierBase;
    public UISprite TierBackground;
    public UISprite TierImage;
    public GameObject LevelBase;
    public UISprite LevelBackground;
    public UILabel LevelLabel;
    public UIAtlas ImpactsAtlas;
    public UIAtlas ArtifactsAtlas;
    public UIAtlas InternalModulesAtlas;
    public UIAtlas HangarAtlas;
    public UIAtlas WarehouseAtlas;
    public GameObject CountController;
    public UILabel CountNumber;
    public Transform Model;

    private GameObject ModuleWarbots;
    /// <summary>
    /// ConstNormalImage is the frame used in the Normal state. SetQualityImage swaps it to this
    /// white frame so the quality tint shows, and RevertNormalImage puts the plain frame back.
    /// </summary>
    private string WhiteNormalImage = "frame_for_item_white";
    private string ConstNormalImage = "frame_for_item_00";
    private UIAtlas LoadedAtlass;
    /// <summary>
    /// Null means no quality: GetColorForQuality then returns plain white and leaves the title
    /// color alone.
    /// </summary>
    private ItemQuality? CurrentQualityLevel;

    private bool _selected;
    /// <summary>
    /// Unselected frame sprite for the current state, written by SetState, SetQualityImage and
    /// RevertNormalImage.
    /// </summary>
    private string NormalImage;
    
    public bool Selected
    {
        get
        {
            return _selected;
        }
        set
        {
            _selected = value;

            // A selected slot is drawn white. An unselected one is tinted by quality, and
            // GetColorForQuality also recolors the title as a side effect.
            Base.color = (_selected) ? new Color(1f, 1f, 1f, 1f) : GetColorForQuality(this.CurrentQualityLevel);
            Base.spriteName = (_selected) ? "frame_for_item_01" : NormalImage;
            
            // A Blocked slot keeps its blocked frame even while selected.
            Base.spriteName = (ModuleState == moduleState.Blocked) ? NormalImage : Base.spriteName;
        }
    }
   
    public moduleState ModuleState;
    public WarehouseItem _module;
  
    public enum moduleState
    {
        Normal,
        Inactive,
        Blocked,
    }

    /// <summary>
    /// Precondition: Model must be assigned, or Init throws before changing anything. A null module
    /// leaves an empty, untitled slot in the Normal state. A module without a ModuleId shows the
    /// empty-robot sprite. Every other path ends in SetQualityImage, which can override the quality
    /// chosen in a branch.
    /// </summary>
    public void Init(WarehouseItem module, bool showTitle = false)
    {
        if (Model == null)
        {
            throw new System.SystemException(); 
        }

        ClearModel();
        _module = module;

        if (showTitle && module != null)
        {
            Title.text = module.Name;
            // processedText is the wrapped text, so a name that fits on one line gets a trailing
            // newline and takes two lines, like a wrapped name.
            if (!Title.processedText.Contains("\n"))
            {
                Title.text = Title.text + "\n";
            }
        }
        else
        {
            Title.text = string.Empty;
        }

        NGUITools.SetActiveSelf(Title.gameObject, showTitle);
        NGUITools.SetActiveSelf(Model.gameObject, false);
        NGUITools.SetActiveSelf(this.Image.gameObject, false);
        // Badges and quality are reset before branching so a reused slot does not keep the
        // decorations of its previous item.
        HideTier();
       
        CurrentQualityLevel = null;
        SetState(moduleState.Normal);

        if (module == null)
        {
            return;
        }
      
        if (module.ModuleId == null)
        {
            Title.text = string.Empty;
            NGUITools.SetActive(this.Image.gameObject, true);
            this.Image.atlas = this.HangarAtlas;
            Image.spriteName = "robo_empty_00";
            Image.MakePixelPerfect();
            return;
        }

        if (module.IsImpact)
        {
            Image.atlas = ImpactsAtlas;
            Image.spriteName = Impacts.GetIconById(module.Id);
            CountNumber.text = module.Count.ToString();
            NGUITools.SetActiveSelf(this.Image.gameObject, true);
            NGUITools.SetActiveSelf(this.CountController, true);

            // Impacts also show their stack count. This COMMON quality stands only if
            // SetQualityImage finds no static properties for the ModuleId.
            this.CurrentQualityLevel = ItemQuality.COMMON;
        }
        else if (module.IsArtifact)
        {
            Image.atlas = ArtifactsAtlas;
            Image.spriteName = module.Id;
            NGUITools.SetActiveSelf(this.Image.gameObject, true);
        }
        else if (module.IsInternalModule)
        {
            Image.atlas = InternalModulesAtlas;
            Image.spriteName = InternalModules.GetIconById(module.ModuleId);
            // MakePixelPerfect sets the sprite to its native size, so the 1.5 factor enlarges from
            // that size; a 64x64 icon becomes 96x96.
            Image.MakePixelPerfect();
            Vector3 ts = this.Image.transform.localScale;
            this.Image.transform.localScale = new Vector3(ts.x * 1.5f, ts.y * 1.5f, 1f);
            NGUITools.SetActiveSelf(this.Image.gameObject, true);

            StaticPropertiesItem.ModuleStaticProperty staticProperties = StaticPropertiesItem.GetModule(module.ModuleId);
            this.CurrentQualityLevel = staticProperties.Quality;

            SetLevelImage();
        }
        else if (module.IsBox)
        {
            WarehouseBox box = module.Instance as WarehouseBox;
            this.Image.atlas = WarehouseAtlas;
            Image.spriteName = (box.Box.Locked) ? "bonusbox_01" : "bonusbox_00";
           
            NGUITools.SetActiveSelf(this.Image.gameObject, true);
            Image.MakePixelPerfect();
            // Locked boxes use the locked sprite and also show the Lock overlay.
            if (box.Box.Locked)
            {
                NGUITools.SetActive(Lock, true);
            }
            this.CurrentQualityLevel = ItemQuality.LEGENDARY;
        }
        else
        {
            StaticPropertiesItem.ModuleStaticProperty staticProperties = StaticPropertiesItem.GetModule(module.ModuleId);
            
            ModuleType type = staticProperties.ModuleType;
            // Robot parts load their atlas from Resources by type; a CHASIS module loads
            // Module_Robo_Chasis, and MINE shares the Gun atlas.
            string pathToAtlas = "UI/Atlass/Modules/Module_Robo_";

            switch (type)
            {
                case ModuleType.BODY:
                    pathToAtlas += "Body";
                    break;
                case ModuleType.CHASIS:
                    pathToAtlas += "Chasis";
                    break;
                case ModuleType.GUN:
                    pathToAtlas += "Gun";
                    break;
                case ModuleType.HAND:
                    pathToAtlas += "Hand";
                    break;
                case ModuleType.SCANNER:
                    pathToAtlas += "Scaner";
                    break;
                case ModuleType.MINE:
                    pathToAtlas += "Gun";
                    break;
                case ModuleType.SHIELD:
                    // SHIELD marks the item itself as internal. The branch below then draws it
                    // from the internal-modules atlas, and the flag stays set on the item
                    // afterwards.
                    module.IsInternalModule = true;
                    break;
                default:
                    break;
            }

            if (!module.IsInternalModule)
            {
                LoadedAtlass = (Resources.Load(pathToAtlas, typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
                Image.atlas = LoadedAtlass;
                var modelInfo = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.GetModelIdByModuleId(module.ModuleId);
                // Without model info the image stays hidden, so only the frame and badges show.
                if (modelInfo != null)
                {
                    Image.spriteName = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.GetModelIdByModuleId(module.ModuleId).Id;
                    NGUITools.SetActiveSelf(this.Image.gameObject, true);
                    this.Image.MakePixelPerfect();
                }
            }
            else
            {
                Image.atlas = InternalModulesAtlas;
                Image.spriteName = InternalModules.GetIconById(module.ModuleId);
                Image.MakePixelPerfect();
                Vector3 ts = this.Image.transform.localScale;
                this.Image.transform.localScale = new Vector3(ts.x * 1.5f, ts.y * 1.5f, 1f);
                NGUITools.SetActiveSelf(this.Image.gameObject, true);
                // For items reaching here, such as shields, the title becomes the internal module
                // name.
                Title.text = InternalModules.GetNameInternalModuleById(module.ModuleId);
            }
            SetTierImage();
            SetLevelImage();
        }
        SetQualityImage();
    }

    /// <summary>
    /// Maps a quality to the frame tint, and values not listed keep the starting color. Besides
    /// returning the color, it sets Title.color, so the title follows the frame color.
    /// </summary>
    private Color GetColorForQuality(ItemQuality? quality)
    {
        Color resultColor = new Color(204, 204, 204, 255);
        if (quality != null)
        {
            switch (quality)
            {
                case (ItemQuality.SIMPLE):
                    resultColor = new Color32 (204, 204, 204, 255);
                    break;
                case (ItemQuality.COMMON):
                    resultColor = new Color32 (164, 194, 244, 255);
                    break;
                case (ItemQuality.UNCOMMON):
                    resultColor = new Color32 (53, 116, 182, 255);
                    break;
                case (ItemQuality.RARE):
                    resultColor = new Color32 (138, 110, 224, 255);
                    break;
                case (ItemQuality.LEGENDARY):
                    resultColor = new Color32 (255, 125, 0, 255);
                    break;
                default:
                    break;
            } 
        }
        else
        {
            // No quality gives white and leaves the title color unchanged.
            return new Color(1f, 1f,1f,1f);
        }
        if (_module == null)
        {
            Debug.LogError("nameImage := " + NormalImage + " color := " + resultColor);
        }

        Title.color = resultColor;
        return resultColor;
    }

    /// <summary>
    /// Chooses the unselected frame for the state, then reapplies Selected to redraw. Normal uses
    /// whatever ConstNormalImage holds, which is the white frame once SetQualityImage has found a
    /// quality.
    /// </summary>
    public void SetState(moduleState state)
    {
        switch (state)
        {
            case moduleState.Normal:
                NormalImage = ConstNormalImage;
                break;
            case moduleState.Blocked:
                NormalImage = "frame_for_item_03";
                break;
            case moduleState.Inactive:
                NormalImage = "frame_for_item_02";
                break;
            default:
                break;
        }
        this.ModuleState = state;
        this.Selected = _selected;
    }

    public void HideTier()
    {
        NGUITools.SetActive(TierBase, false);
        NGUITools.SetActive(LevelBase, false);
    }

    /// <summary>
    /// Empties the slot visually without destroying its GameObject: it resets the frame, hides
    /// badges and image and clears the title, while _module is kept.
    /// </summary>
    public void DestroyModule()
    {
        RevertNormalImage();
        HideTier();
        ClearModel(); 
        ClearImage();
        Title.text = string.Empty;
    }

    private void ClearImage()
    {
        NGUITools.SetActiveSelf(this.Image.gameObject, false);
    }

    private void ClearModel()
    {
        if (ModuleWarbots != null)
        {
            Destroy(ModuleWarbots);
        }
        
        // The reference is cleared right away because Destroy only takes effect at the end of the
        // frame.
        ModuleWarbots = null;
    }

    /// <summary>
    /// Drops the quality and returns to the plain frame. Assigning Selected to itself redraws, so a
    /// selected slot still shows the selected sprite, in white.
    /// </summary>
    public void RevertNormalImage()
    {
        this.CurrentQualityLevel = null;
        ConstNormalImage = "frame_for_item_00";
        NormalImage = ConstNormalImage;
        Base.color = new Color(1f, 1f, 1f, 1f);
        this.Base.spriteName = NormalImage;
        this.Selected = this.Selected;
    }

    /// <summary>
    /// Reads the quality from static properties. When none exist for the ModuleId, it only redraws
    /// using the quality set earlier.
    /// </summary>
    private void SetQualityImage()
    {
        if (this._module == null)
        {
            return;
        }
        StaticPropertiesItem.ModuleStaticProperty staticProperties = StaticPropertiesItem.GetModule(this._module.ModuleId);
        if (staticProperties == null)
        {
            this.Selected = _selected;
            return;
        }
        this.CurrentQualityLevel = staticProperties.Quality;
        if (CurrentQualityLevel != null) 
        { 
            
            // A known quality switches to the white frame, so the tint from GetColorForQuality
            // renders as the quality color itself.
            ConstNormalImage = WhiteNormalImage;

            NormalImage = ConstNormalImage;
        }
        this.Selected = _selected;
    }

    /// <summary>
    /// Requires _module to be set. Copies the static tier onto the item, then picks the badge;
    /// Tier_3 gives tier3_00, and a tier outside 1–5 leaves an empty sprite name.
    /// </summary>
    private void SetTierImage() 
    {
        StaticPropertiesItem.ModuleStaticProperty staticProperties = StaticPropertiesItem.GetModule(this._module.ModuleId);
        if (staticProperties == null)
        {
            TierBase.SetActive(false);
            return;
        }
        TierBase.SetActive(true);

        _module.Tier = (int)staticProperties.Tier;
        string NameTierImage = string.Empty;
        switch ((TierEnum)_module.Tier)
        {
            case TierEnum.Tier_1:
                NameTierImage = "tier1_00";
                break;
            case TierEnum.Tier_2:
                NameTierImage = "tier2_00";
                break;
            case TierEnum.Tier_3:
                NameTierImage = "tier3_00";
                break;
            case TierEnum.Tier_4:
                NameTierImage = "tier4_00";
                break;
            case TierEnum.Tier_5:
                NameTierImage = "tier5_00";
                break;
            default:
                break;
        }
        TierImage.spriteName = NameTierImage;
        TierImage.MakePixelPerfect();
    }

    /// <summary>
    /// The level is Rate scaled down, by 5 for guns and mines and by 10 otherwise. A gun with Rate
    /// 37 shows 7.4, and a body with Rate 125 gives 12.5, which shows as 12.
    /// </summary>
    private void SetLevelImage()
    {
        StaticPropertiesItem.ModuleStaticProperty staticProperties = StaticPropertiesItem.GetModule(this._module.ModuleId);
        if (staticProperties == null)
        {
            LevelBase.SetActive(false);
            return;
        }
        LevelBase.SetActive(true);
        float levelLabel = staticProperties.Rate;

        if (staticProperties.ModuleType == ModuleType.GUN || staticProperties.ModuleType == ModuleType.MINE)
        {
            levelLabel = levelLabel / 5f;
        }
        else
        {
            levelLabel = levelLabel / 10f;
        }

        // At 10 or more the value is truncated to a whole number. Below 10 one rounded decimal is
        // kept, so 3.76 shows 3.8.
        if (levelLabel >= 10f)
        {
            levelLabel = (int)levelLabel;
            LevelLabel.text = string.Format("{0:#.##}", levelLabel);
        }
        else
        {
            LevelLabel.text = string.Format("{0:0.#}", levelLabel);
        }
                
    }

    /// <summary>
    /// Hiding strips the badges, the quality frame and the image. Showing recomputes them from
    /// static properties and reapplies the current state, so _module must be set.
    /// </summary>
    public void SetInivsibleDetail(bool invisible)
    {
        if (invisible)
        {
            this.HideTier();
            this.RevertNormalImage();
        }
        else
        {
            this.SetTierImage();
            this.SetLevelImage();
            this.SetQualityImage();
            this.SetState(this.ModuleState);
        }
        this.Image.gameObject.SetActive(!invisible);
    }

    public void SetToDragAndDrop(bool active)
    {
        // Raises the icon and badges above the other slot widgets: image 150, backgrounds 151,
        // tier icon 152 and level text 153, so each badge's content draws above its background.
        this.Image.depth = 150;
        this.LevelBackground.depth = 151;
        this.LevelLabel.depth = 153;
        this.TierBackground.depth = 151;
        this.TierImage.depth = 152;

    }

}
