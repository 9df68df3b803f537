/*
 * Loads game data from XML resources into static caches, and drives two small pop-up windows. Each
 * loader class keeps one deserialized root object in a static field and fills it with
 * XmlSerializer the first time it is needed. Lookups then walk the root's lists and return the
 * first match, or null when nothing matches. The root types only map XML elements and attributes
 * onto public fields. Localized text is chosen from Context.Language: Russian or, for anything
 * else, English. Each window is opened by a static method that stores its data in a static field
 * and then loads a scene additively, and the scene's instance reads that field in Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Holds the aborigine texture table, read once through SingleStorage.GetPathToFile, and answers
/// lookups by id.
/// </summary>
public class AboriginesTextureXML
{
    public const string MODULES_FILE = "Game/Information/AboriginesTexture";

    /// <summary>
    /// Stays null until the first Init call, and keeps the same instance from then on.
    /// </summary>
    private static AboriginesTextureXml _moduleDescriptionsXml;

    /// <summary>
    /// Deserializes only while the cache is empty, so repeated calls cost only a null check. The
    /// reader is closed once the root has been read.
    /// </summary>
    public static void Init()
    {
        if (_moduleDescriptionsXml == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(MODULES_FILE);
            XmlSerializer serializer = new XmlSerializer(typeof(AboriginesTextureXml));
            _moduleDescriptionsXml = serializer.Deserialize(textReader) as AboriginesTextureXml;
            textReader.Close();
        }
    }


    /// <summary>
    /// Calls Init first, so callers need no setup. Returns null when no entry has the given id.
    /// </summary>
    public static AborigineTexture Get(string id)
    {
        Init();
        return _moduleDescriptionsXml.Get(id);
    }
    
}

[XmlRoot("AboriginesTexture")]
public class AboriginesTextureXml
{
    [XmlElement("Aborigine")]
    public List<AborigineTexture> aboTexture = new List<AborigineTexture>();


    public AborigineTexture Get(string id)
    {
        // Find returns the first entry whose AboId equals id, comparing case-sensitively, or null
        // if none does.
        return aboTexture.Find(delegate(AborigineTexture g){ return g.AboId == id; });
    }

}

[XmlRoot("Aborigine")]
public class AborigineTexture
{

    [XmlAttribute("id")]
    public string AboId;

    /// <summary>
    /// A missing attribute leaves this false. XmlSerializer reads booleans as "true", "false", "1"
    /// or "0".
    /// </summary>
    [XmlAttribute("unuse_nrm")]
    public bool UnUseNRM;

    [XmlElement("Texture")]
    public  List<AborigineTexturesRegion> aboTexturesRegion = new List<AborigineTexturesRegion>();


    /// <summary>
    /// Returns the first region entry whose Region equals the argument, or null if none does.
    /// </summary>
    public AborigineTexturesRegion GetTextures(string region)
    {
        AborigineTexturesRegion ar = aboTexturesRegion.Find(delegate(AborigineTexturesRegion g) { return g.Region == region; });
        return ar;
    }


}

[XmlRoot("Texture")]
public class AborigineTexturesRegion
{
    [XmlAttribute("region")]
    public string Region;

    /// <summary>
    /// PathUV comes from the pathDiffuse attribute and PathNRM from pathNormals, so the field names
    /// differ from the XML names.
    /// </summary>
    [XmlAttribute("pathDiffuse")]
    public string PathUV;

    [XmlAttribute("pathNormals")]
    public string PathNRM;

}


/// <summary>
/// Evacuation countdown window. ShowWindow and HideWindow talk to the live instance only through
/// the static fields CountSec and IsActive.
/// </summary>
public class GameMessageForTeleportation : MonoBehaviour
{
    public UILabel TextMessage;
    public UILabel TextTime;
    public UILabel TextSec;

    public GameObject ButtonCancel;

    public GameObject Mask;
    public GameObject Mask2;

    /// <summary>
    /// Seconds left. ShowWindow sets it before the scene loads, and Update lowers it by one about
    /// once a second.
    /// </summary>
    private static int CountSec = 0;
    /// <summary>
    /// Start sets this true. HideWindow clears it, and the next Update of a live instance sets it
    /// back and hides the window.
    /// </summary>
    private static bool IsActive = false;
    /// <summary>
    /// Time gathered since the last one-second tick.
    /// </summary>
    private float currentTime;

    void Start()
    {
        // The "[ffffff]" prefix is a colour tag in the label's markup that draws the text in
        // white.
        TextMessage.text = "[ffffff]" + Localization.Localize("MESSAGE_FOR_TELEPORTATION_WINDOW_TEXT");
        TextSec.text = "[ffffff]" + Localization.Localize("MESSAGE_WINDOW_TEXT_SEC");

        // Clicks on either mask go to OnClick, which does nothing.
        UIEventListener.Get(Mask).onClick = OnClick;
        UIEventListener.Get(Mask2).onClick = OnClick;

        UIEventListener.Get(ButtonCancel).onClick = OnClickCancel;
        currentTime = 0;

        // Shows the starting value at once, before the first Update.
        SetTime(CountSec);
        // Setting this here also clears a HideWindow call made while no window existed, because
        // Start runs before the first Update.
        IsActive = true;
    }

    /// <summary>
    /// Sends the cancel request on the game connection's mission service, then destroys the window.
    /// </summary>
    private void OnClickCancel(GameObject go)
    {
        Net.Galreto.Warbots.Server.Connection.Connection connection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection
                    (Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);
        connection.MissionService.CancelEvacuation();
        Destroy(gameObject);
    }

    /// <summary>
    /// Pads to two digits: 7 becomes "07", while 12 stays "12".
    /// </summary>
    private void SetTime(int time)
    {
        string str = string.Empty;
        if (time < 10)
        {
            str = "0";
        }

        str += time;
        TextTime.text = str;
    }

    private void OnClick(GameObject go)
    {
    }

    /// <summary>
    /// One tick. When the count reaches zero it is held at zero and the window closes. For example,
    /// CountSec 1 becomes 0, and Hide runs.
    /// </summary>
    private void UpdateTime()
    {
        CountSec--;
        if (CountSec <= 0)
        {
            CountSec = 0;
            Hide();
            return;
        }

    }

    void Update()
    {
        // Handles a HideWindow request made since the last frame.
        if (!IsActive)
        {
            IsActive = true;
            Hide();
        }
        currentTime += Time.deltaTime;
        // Subtracting one second instead of resetting to zero keeps the remainder. For example,
        // 1.02 becomes 0.02, so ticks stay close to one per second. Only one tick runs per frame,
        // so after a 2.5 s frame the next tick comes on the following frame with 1.5 left.
        if (currentTime > 1.0f)
        {
            currentTime--;
            UpdateTime();
        }
        SetTime(CountSec);
    }

    /// <summary>
    /// Sets currentTime far below the one-second threshold, so no further tick fires while Unity
    /// waits until the end of the frame to destroy the object.
    /// </summary>
    public void Hide()
    {
        currentTime = -10000;
        Destroy(gameObject);
    }

    /// <summary>
    /// CountSec has to be set before the scene loads, because the new instance reads it in Start.
    /// </summary>
    public static void ShowWindow(int time)
    {
        CountSec = time;
        Application.LoadLevelAdditive("GameMessageForTeleportation");
    }

    /// <summary>
    /// Does not destroy anything directly. The live window notices the cleared flag in its next
    /// Update.
    /// </summary>
    public static void HideWindow()
    {
        IsActive = false;
    }
}

/// <summary>
/// Prompt shown when a resource runs short. It shows that resource's icon and message and can take
/// the player to the shop.
/// </summary>
public class GameMessageResourcesController : MonoBehaviour
{
    public enum ResourcesEnum { CHIP, ORE, ENERGY }

    public GameObject ButtonCancel;
    public GameObject ButtonBuy;

    public UITexture Texture;
    public UILabel Label;

    /// <summary>
    /// Static, so the value chosen by Show survives the scene load and is read in Start. It
    /// defaults to CHIP.
    /// </summary>
    public static ResourcesEnum Resource = ResourcesEnum.CHIP;

    void Start()
    {
        UIEventListener.Get(ButtonCancel).onClick = OnClickCancel;
        UIEventListener.Get(ButtonBuy).onClick = OnClickBuy;

        // Picks the icon from Resources and the localized text for the resource chosen by Show. A
        // texture that is not found leaves mainTexture null.
        if (Resource == ResourcesEnum.CHIP)
        {
            Texture.mainTexture = Resources.Load("UI/Atlass/GameResources/chips") as UnityEngine.Texture;
            Label.text = Localization.Localize("RESOURCES_MESSAGE_CHIP");
        }
        else if (Resource == ResourcesEnum.ORE)
        {
            Texture.mainTexture = Resources.Load("UI/Atlass/GameResources/ore") as UnityEngine.Texture;
            Label.text = Localization.Localize("RESOURCES_MESSAGE_ORE");
        }
        else if (Resource == ResourcesEnum.ENERGY)
        {
            Texture.mainTexture = Resources.Load("UI/Atlass/GameResources/energy") as UnityEngine.Texture;
            Label.text = Localization.Localize("RESOURCES_MESSAGE_ENERGY");
        }
    }

    /// <summary>
    /// For ORE and ENERGY it sets Context.StoreProduct to "Resources". For CHIP it leaves
    /// StoreProduct as it was.
    /// </summary>
    private void OnClickBuy(GameObject go)
    {
        if (Resource != ResourcesEnum.CHIP)
        {
            Net.Galreto.Warbots.Context.StoreProduct = "Resources";
        }

        // If the shop scene is already loaded, it selects the "CASH" item through the existing
        // StoreController, when there is one. Otherwise it loads the shop scene.
        if (Application.loadedLevelName == "Shop")
        {
            if (StoreController.Instance != null)
            {
                StoreController.Instance.ContentItems.ClickCustomItem("CASH");
            }
        }
        else
        {
            // LoadLevel is not additive, so it replaces the loaded scenes.
            Application.LoadLevel("Shop");
        }
        // The window is destroyed on every path once the shop step is done.
        OnClickCancel(null);
    }

    private void OnClickCancel(GameObject go)
    {
        Destroy(this.gameObject);
    }

    void Update()
    {

    }

    /// <summary>
    /// Stores the resource, then loads the prompt scene additively.
    /// </summary>
    public static void Show(ResourcesEnum e)
    {
        Resource = e;
        Application.LoadLevelAdditive("GameMessageResources");
    }
}

/// <summary>
/// Looks up aborigine descriptions by race and kind from a TextAsset loaded once, and returns a
/// copy localized for the current language.
/// </summary>
public class AborigineDescriptions
{
    public const string MODULES_FILE = "Game/Information/Aborigines";
    private static AborigineDescriptionsXml _aborigineDescriptionsXml;


    public static AborigineDescription GetAborigineDescriptionByRaceKind(AborigineRace race, AborigineKind kind)
    {
        if (_aborigineDescriptionsXml == null)
        {
            // Loads the resource as a TextAsset and reads its text through a StringReader.
            TextAsset t = (Resources.Load(MODULES_FILE) as TextAsset);
            TextReader textReader = new StringReader (t.text);
            XmlSerializer serializer = new XmlSerializer(typeof(AborigineDescriptionsXml));
            _aborigineDescriptionsXml = serializer.Deserialize(textReader) as AborigineDescriptionsXml;
            textReader.Close();
        }

        AborigineDescriptionXml aborigineDescriptionXml =
            _aborigineDescriptionsXml.GetDescriptionByRaceKind(race, kind);

        // Null when no entry has both this race and this kind.
        if (aborigineDescriptionXml == null)
        {
            return null;
        }

        return aborigineDescriptionXml.ToAborigineDescription();
    }
}

/// <summary>
/// Plain result whose text is already in one language.
/// </summary>
public class AborigineDescription
{
    public string Id;
    public string Name;
    public string Descr;
    public string IconName;
}


[XmlRoot("aborigines")]
public class AborigineDescriptionsXml
{

    [XmlElement("aborigine")]
    public List<AborigineDescriptionXml> Aborigines = new List<AborigineDescriptionXml>();


    /// <summary>
    /// Linear scan that returns the first entry matching both race and kind, or null if none does.
    /// </summary>
    public AborigineDescriptionXml GetDescriptionByRaceKind(AborigineRace race, AborigineKind kind)
    {
        foreach (AborigineDescriptionXml aborigine in this.Aborigines)
        {
            if ((aborigine.Race == race) && (aborigine.Kind == kind))
            {
                return aborigine;
            }
        }

        return null;
    }
}

[XmlRoot("aborigine")]
public class AborigineDescriptionXml
{
    [XmlAttribute("id")]
    public string Id;

    [XmlAttribute("icon_name")]
    public string IconName;

    /// <summary>
    /// XmlSerializer maps these attributes to the enum member names. A value that names no member
    /// makes deserialization fail.
    /// </summary>
    [XmlAttribute("race")]
    public AborigineRace Race;

    [XmlAttribute("kind")]
    public AborigineKind Kind;

    [XmlElement("ru_name")]
    public string RuName;

    [XmlElement("en_name")]
    public string EnName;

    [XmlElement("ru_description")]
    public string RuDescription;

    [XmlElement("en_description")]
    public string EnDescription;



    /// <summary>
    /// Builds a new object on each call. Russian takes the ru_ fields, and every other language
    /// takes the en_ fields. IconName and Id are the same in every language.
    /// </summary>
    public AborigineDescription ToAborigineDescription()
    {
        AborigineDescription answer = new AborigineDescription();
        answer.Id = this.Id;

        SupportLanguage language = Net.Galreto.Warbots.Context.Language;

        switch (language)
        {
            case SupportLanguage.Russian:
                answer.Name = RuName;
                answer.Descr = RuDescription;
                answer.IconName = IconName;
                break;

            default:
                answer.Name = EnName;
                answer.Descr = EnDescription;
                answer.IconName = IconName;
                break;
        }
        return answer;
    }
}






namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// Per-model animation clip table, loaded from a TextAsset. While loading it also adds a
    /// derived "corpse" clip for each "death" clip.
    /// </summary>
    public class AnimationClipModel
    {

        public const string INFORMATION_FILE = "Game/Information/Animations";
        private static AnimationInformationsXml _InformationXml = null;
        /// <summary>
        /// Records when the table was last loaded or reloaded.
        /// </summary>
        private static DateTime _texInfoStamp;

        /// <summary>
        /// Returns the cache as it is. It is null until some Init call.
        /// </summary>
        public static AnimationInformationsXml InformationXml
        {
            get { return _InformationXml; }
        }

        /// <summary>
        /// Loads when the cache is empty or when isReloaded is true. A reload builds a new root and
        /// replaces the old one. The lookup methods always pass false.
        /// </summary>
        public static void Init(bool isReloaded)
        {
            if (_InformationXml == null || isReloaded)
            {
                _texInfoStamp = DateTime.Now;


                TextAsset t = (Resources.Load(INFORMATION_FILE) as TextAsset);
                TextReader textReader = new StringReader(t.text);

                XmlSerializer serializer = new XmlSerializer(typeof(AnimationInformationsXml));
                _InformationXml = serializer.Deserialize(textReader) as AnimationInformationsXml;
                textReader.Close();

                // Derives the corpse clips. The loop re-reads Animations.Count, so it also visits
                // the clips it adds. Replace removes every "death" from the name, so an added clip
                // never matches again and the loop ends.
                foreach (ModelAnimation animationInfo in _InformationXml.Information)
                {
                    for (int i = 0; i < animationInfo.Animations.Count; i++)
                    {
						if(animationInfo.Animations[i].Name.Contains("death"))
						{						
					        AnimationInformation newAnimation = new AnimationInformation();   
					        newAnimation.Name = animationInfo.Animations[i].Name.Replace("death", "corpse");
					        // The id is built by joining strings, so "5" becomes "105".
					        newAnimation.Id = "10" + animationInfo.Animations[i].Id;
					        // Keeps the last frames of the death clip. For example, death frames
					        // 40–60 give a corpse clip of 57–60. The new clip starts with an empty
					        // Effects list.
					        newAnimation.StartFrame = animationInfo.Animations[i].EndFrame - 3;
					        newAnimation.EndFrame = animationInfo.Animations[i].EndFrame;
					        newAnimation.Restart = animationInfo.Animations[i].Restart;
					        newAnimation.Loop = animationInfo.Animations[i].Loop;
					        animationInfo.Animations.Add(newAnimation);
						}
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the current cache, derived corpse clips included, to Animmm.xml under
        /// persistentDataPath. FileMode.Create overwrites an existing file.
        /// </summary>
        public static void Write()
        {
            FileInfo fi = new FileInfo(Application.persistentDataPath + @"/Animmm.xml");

            XmlSerializer serializer = new XmlSerializer(typeof(AnimationInformationsXml));
            FileStream stream = fi.Open(FileMode.Create);
            serializer.Serialize(stream, _InformationXml);
            stream.Close();
        }


        /// <summary>
        /// Each lookup calls Init(false) first, so the table loads on first use.
        /// </summary>
        public static ModelAnimation GetModelAnimationInformationById(string Id)
        {
            Init(false);
            return _InformationXml.GetInformationById(Id);
        }

        public static ModelAnimation GetModelAnimationInformationByModel(string modelId)
        {
            Init(false);
            return _InformationXml.GetInformationByModule(modelId);
        }

        /// <summary>
        /// Null when the model is unknown or none of its clip names contain clipName.
        /// </summary>
        public static AnimationInformation GetInformationByModel(string modelId, string clipName)
        {
            Init(false);
            ModelAnimation animationInformation = _InformationXml.GetInformationByModule(modelId);
            if (animationInformation != null)
            {
                return animationInformation.GetAnimation(clipName);
            }
            return null;
        }


        /// <summary>
        /// Returns the model's own ConstEffects list, not a copy, so changes to it show up in the
        /// cache. Null when the model is unknown.
        /// </summary>
        public static List<EffectInformation> GetConstEffectByModel(String modelId)
        {
            Init(false);
            ModelAnimation animationInformation = _InformationXml.GetInformationByModule(modelId);
            if (animationInformation != null)
            {
                return animationInformation.ConstEffects;
            }
            return null;
        }

    }



    [XmlRoot("Animations")]
    public class AnimationInformationsXml
    {

        [XmlElement("Model")]
        public List<ModelAnimation> Information = new List<ModelAnimation>();

        /// <summary>
        /// First model whose Id equals id, or null.
        /// </summary>
        public ModelAnimation GetInformationById(string id)
        {
            ModelAnimation module =
                this.Information.Find(delegate(ModelAnimation go) { return go.Id == id; });

            return module;
        }

        /// <summary>
        /// First model whose ModelId equals moduleId, or null.
        /// </summary>
        public ModelAnimation GetInformationByModule(string moduleId)
        {
            ModelAnimation module =
                this.Information.Find(delegate(ModelAnimation go) { return go.ModelId == moduleId; });

            return module;
        }


    }

    [XmlRoot("Model")]
    public class ModelAnimation
    {

        [XmlAttribute("id")]
        public string Id;


        [XmlAttribute("modelId")]
        public string ModelId;

        [XmlAttribute("texture_uv")]
        public string Texture_uv;

        [XmlAttribute("texture_nrm")]
        public string Texture_nrm;

        [XmlAttribute("unuse_nrm")]
        public bool unuse_nrm;



        /// <summary>
        /// Clips for this model, including the corpse clips added during Init.
        /// </summary>
        [XmlElement("Animation")]
        public List<AnimationInformation> Animations = new List<AnimationInformation>();


        [XmlElement("ConstEffect")]
        public List<EffectInformation> ConstEffects = new List<EffectInformation>();


        /// <summary>
        /// Collects every clip whose name contains name, which an exact match also does, and
        /// returns a random one. Random.Range with ints excludes the maximum, so the index runs
        /// from 0 to Count-1. For example, "attack" matches "attack", "attack_2" and
        /// "counterattack", and each call may return a different one.
        /// </summary>
        public AnimationInformation GetAnimation(string name)
        {
            List<AnimationInformation> all = Animations.FindAll(delegate(AnimationInformation go) { return go.Name == name || go.Name.Contains(name); });
            if (all.Count > 0)
            {
                return all[UnityEngine.Random.Range(0, all.Count)];
            }
            return null;
        }


    }

    [XmlRoot("Animation")]
    public class AnimationInformation
    {

        [XmlAttribute("id")]
        public string Id;
        
        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("startFrame")]
        public int StartFrame;

        [XmlAttribute("endFrame")]
        public int EndFrame;

        [XmlAttribute("loop")]
        public bool Loop;

        [XmlAttribute("restart")]
        public bool Restart;


        [XmlElement("Effect")]
        public List<EffectInformation> Effects = new List<EffectInformation>();


        /// <summary>
        /// First effect whose name matches exactly, or null.
        /// </summary>
        public EffectInformation GetEffect(string name)
        {
            return Effects.Find(delegate(EffectInformation go) { return go.Name == name; });
        }

    }

    [XmlRoot("Effect")]
    public class EffectInformation
    {

        [XmlAttribute("id")]
        public string Id;

        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("rootName")]
        public string RootName;

        [XmlAttribute("nameSound")]
        public string NameSound1;        
        [XmlAttribute("nameSound2")]
        public string NameSound2;
        [XmlAttribute("nameSound3")]
        public string NameSound3;
        [XmlAttribute("nameSound4")]
        public string NameSound4;
        /// <summary>
        /// Built on the first NameSound read and then kept. Later changes to NameSound1–4 are not
        /// picked up. It is private, so XmlSerializer ignores it.
        /// </summary>
        private List<string> _sounds;

        [XmlAttribute("delaySound")]
        public float DelaySound;

        [XmlAttribute("nameEffect")]
        public string NameEffect;

        [XmlAttribute("delayEffect")]
        public float DelayEffect;

        [XmlAttribute("isHit")]
        public bool IsHit;

        /// <summary>
        /// Picks at random among the non-empty sound names. With nameSound "a" and nameSound3 "b",
        /// the list is [a, b]. When all four are empty, it returns NameSound1 as it is, which is
        /// null or empty.
        /// </summary>
        public string NameSound
        {
            get {
                if (_sounds == null) {
                   _sounds = new List<string>();
                   if (!String.IsNullOrEmpty(NameSound1)) _sounds.Add(NameSound1);
                   if (!String.IsNullOrEmpty(NameSound2)) _sounds.Add(NameSound2);
                   if (!String.IsNullOrEmpty(NameSound3)) _sounds.Add(NameSound3);
                   if (!String.IsNullOrEmpty(NameSound4)) _sounds.Add(NameSound4);
                }
                if (_sounds.Count == 0)
                    return NameSound1;
                int ind = UnityEngine.Random.Range(0, _sounds.Count);
                return _sounds[ind];
            }
        }

    }
}

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// Класс описывает детали которые можно надеть на доту
    /// </summary>
    public class AvatarInformation
    {
        public const string INFORMATION_FILE = "Game/Information/AvatarInformation";

        private static AvatarDetailsXml _InformationXml = null;

        /// <summary>
        /// Loads the avatar detail table from a TextAsset the first time it is called and keeps it
        /// after that.
        /// </summary>
        public static void Init()
        {
            if (_InformationXml == null)
            {
                TextAsset t = (Resources.Load(INFORMATION_FILE) as TextAsset);
                TextReader textReader = new StringReader(t.text);


                XmlSerializer serializer = new XmlSerializer(typeof(AvatarDetailsXml));
                _InformationXml = serializer.Deserialize(textReader) as AvatarDetailsXml;
                textReader.Close();
            }
        }

        /// <summary>
        /// Возвращает количество фонов для дот
        /// </summary>
        public static int CountBackground()
        {
            Init();

            // Counts the Detail entries of the first AvatarDetail whose typeDetail is
            // "background".
            AvatarDetailXml chickXML = _InformationXml.GetAvatarDetailByType("background");
            return chickXML.Information.Count;
        }

        /// <summary>
        /// Возвращает информацию о фоне
        /// </summary>
        public static DetailXml GetNameBackgroundForId(int id)
        {
            Init();
            string idstr = id.ToString();
            // Uses the three-key overload, which takes the first "background" AvatarDetail
            // whatever its id. The id is passed in decimal text, so 3 becomes "3".
            DetailXml d = _InformationXml.GetDetail("background", "background", idstr);

            return d;
        }






        /// <summary>
        /// Counts the AvatarDetail entries that have this typeDetail.
        /// </summary>
        public static int GetCountType(string typeDetail)
        {
            Init();
            int answer = 0;
            foreach (AvatarDetailXml x in _InformationXml.Information)
            {
                if (x.TypeDetail == typeDetail)
                    answer++;
            }

            return answer;
        }


        /// <summary>
        /// Finds the AvatarDetail by typeDetail and typeId, then counts its Detail entries of the
        /// given type.
        /// </summary>
        public static int GetCountTypeDetail(string typeDetail, int typeId, string type)
        {
            Init();
            AvatarDetailXml chickXML = _InformationXml.GetAvatarDetailByTypeAndId(typeDetail, typeId.ToString());
            int answer = 0;
            foreach (DetailXml x in chickXML.Information)
            {
                if (x.Type == type)
                    answer++;
            }
            
            return answer;
        }


        /// <summary>
        /// Возвращает информацию о детали тела для боди
        /// </summary>
        public static DetailXml GetDetil(string typeDetail, int TypeId, string Type, int id)
        {
            Init();
            // Matches the AvatarDetail on typeDetail and TypeId, then the Detail on Type and id.
            // Returns null if either step finds nothing.
            return _InformationXml.GetDetail(typeDetail, TypeId.ToString(), Type, id.ToString());


        }

    }






    /// <summary>
    /// Класс описывает детали которые можно надеть на доту
    /// </summary>
    [XmlRoot("AvatarDetails")]
    public class AvatarDetailsXml
    {
        [XmlElement("AvatarDetail")]
        public List<AvatarDetailXml> Information = new List<AvatarDetailXml>();
        /// <summary>
        /// Возвращает деталь для одежды по типу
        /// </summary>
        public AvatarDetailXml GetAvatarDetailByType(string typeDetail)
        {
            AvatarDetailXml detail =
                this.Information.Find(delegate(AvatarDetailXml go) { return go.TypeDetail == typeDetail; });

            return detail;
        }

        /// <summary>
        /// Возвращает деталь для одежды по 2 параметрам
        /// </summary>
        public AvatarDetailXml GetAvatarDetailByTypeAndId(string typeDetail, string id)
        {
            AvatarDetailXml detail =
                this.Information.Find(delegate(AvatarDetailXml go) { return go.TypeDetail == typeDetail && go.Id == id; });

            return detail;
        }




        /// <summary>
        /// Picks the first AvatarDetail of this typeDetail whatever its Id, then searches its
        /// details. Null if either step finds nothing.
        /// </summary>
        public DetailXml GetDetail(string typeDetail, string type, string id)
        {
            AvatarDetailXml avatar = GetAvatarDetailByType(typeDetail);
            if (avatar == null)
            {
                return null;
            }
            DetailXml detail = avatar.GetDetailXMLByTypeAndId(type, id);

            return detail;
        }

        /// <summary>
        /// Same lookup as the overload above, but the AvatarDetail must also match idDetail.
        /// </summary>
        public DetailXml GetDetail(string typeDetail, string idDetail, string type, string id)
        {
            AvatarDetailXml avatar = GetAvatarDetailByTypeAndId(typeDetail, idDetail);
            if (avatar == null)
            {
                return null;
            }
            DetailXml detail = avatar.GetDetailXMLByTypeAndId(type, id);

            return detail;
        }
        
       
    }

    [XmlRoot("AvatarDetail")]
    public class AvatarDetailXml
    {
        /// <summary>
        /// Возвращается arm, body, background
        /// </summary>
        [XmlAttribute("typeDetail")]
        public string TypeDetail;

        [XmlAttribute("id")]
        public string Id;

        /// <summary>
        /// Теперь могут быть разные аватары на базе одной модели. Напрмиер разные оружия
        /// </summary>
        [XmlElement("Detail")]
        public List<DetailXml> Information = new List<DetailXml>();

        /// <summary>
        /// Both type and id must match, and the first such detail is returned.
        /// </summary>
        public DetailXml GetDetailXMLByTypeAndId(string type, string id)
        {
            DetailXml detail =
                this.Information.
                    Find(delegate(DetailXml go) { return go.Type == type &&  go.Id == id; });

            return detail;
        }

    }
    /// <summary>
    /// Класс для детали передней или задней руки
    /// </summary>
    [XmlRoot("Detail")]
    public class DetailXml
    {
        /// <summary>
        /// Тип детали male, female, background / arm
        /// </summary>
        [XmlAttribute("type")]
        public string Type;

        [XmlAttribute("id")]
        public string Id;

        [XmlAttribute("name")]
        public string Name;

        /// <summary>
        /// X and Y are kept as raw strings and are not parsed here.
        /// </summary>
        [XmlAttribute("x")]
        public string X;

        [XmlAttribute("y")]
        public string Y;
    }





    /// <summary>
    /// Reads the bundle version attribute once from a TextAsset. GetVersion returns null if the
    /// attribute is missing.
    /// </summary>
    public class BundleVersionXML
    {

        public const string INFORMATION_FILE = "Game/BundleVersion/BundleVersion";

        private static BundleBersionXml mXml = null;

        public static void Init()
        {
            if (mXml == null)
            {

                TextAsset t = (Resources.Load(INFORMATION_FILE) as TextAsset);
                TextReader textReader = new StringReader(t.text);

                XmlSerializer serializer = new XmlSerializer(typeof(BundleBersionXml));
                mXml = serializer.Deserialize(textReader) as BundleBersionXml;
                textReader.Close();

            }
        }


        public static string GetVersion()
        {
            Init();
            return mXml.Version;
        }



    }


    [XmlRoot("BundleVersion")]
    public class BundleBersionXml
    {

        [XmlAttribute("version")]
        public string Version;

    }


}

/// <summary>
/// Static object layouts, read once through SingleStorage.GetPathToFile and looked up by name on
/// each Get.
/// </summary>
public class CreateStaticObjectXML
{
    public const string MODULES_FILE = "Game/Information/StaticObject";

    private static StaticObjectsXml xml;

    public static StaticObjectXml Get(string name)
    {
        if (xml == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(MODULES_FILE);
            XmlSerializer serializer = new XmlSerializer(typeof(StaticObjectsXml));
            xml = serializer.Deserialize(textReader) as StaticObjectsXml;
            textReader.Close();
        }

        return xml.Get(name);
    }
}

[XmlRoot("StaticObject")]
public class StaticObjectsXml
{
    [XmlElement("obj")]
    public List<StaticObjectXml> objects = new List<StaticObjectXml>();

    /// <summary>
    /// First object whose name matches, or null.
    /// </summary>
    public StaticObjectXml Get(string name)
    {
        StaticObjectXml ret = objects.Find(delegate(StaticObjectXml go) { return go.ObjectName == name; });
        return ret;
    }
}

[XmlRoot("obj")]
public class StaticObjectXml
{
    [XmlAttribute("name")]
    public string ObjectName;

    /// <summary>
    /// Each obj can hold several Module elements, and each Module can hold several Model elements.
    /// </summary>
    [XmlElement("Module")]
    public List<StaticObjectModulesXml> module = new List<StaticObjectModulesXml>();
}

[XmlRoot("Module")]
public class StaticObjectModulesXml
{
    [XmlElement("Model")]
    public List<StaticObjectModelXml> model = new List<StaticObjectModelXml>();

    [XmlAttribute("mass")]
    public int Mass;

    [XmlAttribute("offsetX")]
    public float OffsetX;

    [XmlAttribute("offsetY")]
    public float OffsetY;

    [XmlAttribute("offsetZ")]
    public float OffsetZ;

    [XmlAttribute("rotationX")]
    public float RotationX;

    [XmlAttribute("rotationY")]
    public float RotationY;

    [XmlAttribute("rotationZ")]
    public float RotationZ;

    [XmlAttribute("coliderX")]
    public float ColiderX;

    [XmlAttribute("coliderY")]
    public float ColiderY;

    [XmlAttribute("coliderZ")]
    public float ColiderZ;

    [XmlAttribute("coliderCenterX")]
    public float ColiderCenterX;

    [XmlAttribute("coliderCenterY")]
    public float ColiderCenterY;

    [XmlAttribute("coliderCenterZ")]
    public float ColiderCenterZ;

    /// <summary>
    /// XmlSerializer calls this constructor before it applies attributes, so an attribute that is
    /// absent keeps 0. Mass is not set here and defaults to 0.
    /// </summary>
    public StaticObjectModulesXml()
    {
        OffsetX = OffsetY = OffsetZ = 0;
        RotationX = RotationY = RotationZ = 0;
        ColiderX = ColiderY = ColiderZ = 0;
        ColiderCenterX = ColiderCenterY = ColiderCenterZ = 0;
    }
}

/// <summary>
/// One mesh with its texture paths and a local offset and rotation. Absent numeric attributes stay
/// 0.
/// </summary>
[XmlRoot("Model")]
public class StaticObjectModelXml
{
    [XmlAttribute("path")]
    public string Path;

    [XmlAttribute("path_texture_uv")]
    public string PathTextureUV;

    [XmlAttribute("path_texture_nrm")]
    public string PathTextureNRM;

    [XmlAttribute("offsetX")]
    public float OffsetX;

    [XmlAttribute("offsetY")]
    public float OffsetY;

    [XmlAttribute("offsetZ")]
    public float OffsetZ;

    [XmlAttribute("rotationX")]
    public float RotationX;

    [XmlAttribute("rotationY")]
    public float RotationY;

    [XmlAttribute("rotationZ")]
    public float RotationZ;
}

/// <summary>
/// Loads the credits text once through SingleStorage.GetPathToFile and returns the whole cached
/// root.
/// </summary>
public class CreditsXML
{
    public const string FILE = "Game/Information/CreditsXML";

    private static CreditsDescriptionXml _moduleDescriptionsXml;

    public static CreditsDescriptionXml GetCredits()
    {
        if (_moduleDescriptionsXml == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(FILE);
            XmlSerializer serializer = new XmlSerializer(typeof(CreditsDescriptionXml));
            _moduleDescriptionsXml = serializer.Deserialize(textReader) as CreditsDescriptionXml;
            textReader.Close();
        }

        return _moduleDescriptionsXml;
    }
}

[XmlRoot("Credits")]
public class CreditsDescriptionXml
{
    [XmlElement("ru_credit")]
    public string RuCredit;

    [XmlElement("en_credit")]
    public string EnCredit;

    /// <summary>
    /// Russian returns RuCredit, and any other language returns EnCredit. The result is null if
    /// that element was missing from the file.
    /// </summary>
    public string ToDescription()
    {
        string teg;
        SupportLanguage language = Net.Galreto.Warbots.Context.Language;

        switch (language)
        {
            case SupportLanguage.Russian:
                teg = RuCredit;
                break;

            default:
                teg = EnCredit;
                break;
        }
        return teg;
    }
}
