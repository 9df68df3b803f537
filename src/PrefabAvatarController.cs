/*
 * Builds and draws character avatars from a seven-field colon-separated string:
 * background:gender:type:shoulder:face:device:hair, where gender 1 means male. Generation picks
 * each field at random within the counts from AvatarInformation. Init loads the atlases for the
 * requested size, parses the string, and sets each layer's sprite, position and scale. The integer
 * Init overload only builds that string from separate numbers.
 */
using System;
using System.Text.RegularExpressions;
using Net.Galreto.Warbots.Information;
using UnityEngine;
using Random = System.Random;

public class PrefabAvatarController : MonoBehaviour {
    public UISprite Background;
    public UISprite Base;
    public UISprite Shoulders;
    public UISprite Face;
    public UISprite Device;
    public UISprite Hair;

    /// <summary>
    /// Loaded on every Init call according to the size. Male and female parts come from separate
    /// atlases, and backgrounds from a shared one.
    /// </summary>
    private UIAtlas FemaleAtlas;
    private UIAtlas MaleAtlas;
    private UIAtlas BackgroundAtlas;

    private Random random = new Random();

    public enum enumAvatar {
        BIG,
        SMALL
    }   

    /// <summary>
    /// Each random.Next(1, count + 1) returns a value from 1 to count inclusive; for example, a
    /// count of 4 gives 1, 2, 3 or 4. The type is chosen first because the shoulder, face, device
    /// and hair counts depend on gender and type. Example result: "3:1:2:4:1:5:2".
    /// </summary>
    public string Generation(bool isMale) {
        var r = random.Next(0, DateTime.Now.Millisecond);
        var m = isMale ? 1 : 0;
        var mstr = isMale ? "male" : "female";

        var background = random.Next(1, AvatarInformation.CountBackground() + 1);
        r = random.Next(0, DateTime.Now.Millisecond);
        var typeAvatar = isMale ? random.Next(1, AvatarInformation.GetCountType("male") + 1) : random.Next(1, AvatarInformation.GetCountType("female") + 1);
        r = random.Next(0, DateTime.Now.Millisecond);
        var shoulder = random.Next(1, AvatarInformation.GetCountTypeDetail(mstr, typeAvatar, "shoulder") + 1);
        r = random.Next(0, DateTime.Now.Millisecond);
        var face = random.Next(1, AvatarInformation.GetCountTypeDetail(mstr, typeAvatar, "face") + 1);
        r = random.Next(0, DateTime.Now.Millisecond);
        var device = random.Next(1, AvatarInformation.GetCountTypeDetail(mstr, typeAvatar, "device") + 1);
        r = random.Next(0, DateTime.Now.Millisecond);
        var hair = random.Next(1, AvatarInformation.GetCountTypeDetail(mstr, typeAvatar, "hair") + 1);

        var avatar = string.Empty + background + ":" + m + ":" + typeAvatar + ":" + shoulder + ":" + face + ":" + device + ":" + hair;

        return avatar;
    }

	public void Init (string avatar, enumAvatar avatarSize) {
        
        if (avatarSize == enumAvatar.BIG) {
            FemaleAtlas = (Resources.Load("UI/Atlass/Avatar/Avatar_Female_252", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
            MaleAtlas = (Resources.Load("UI/Atlass/Avatar/Avatar_Male_252", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
            BackgroundAtlas = (Resources.Load("UI/Atlass/Avatar/Avatar_background", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
        } else if (avatarSize == enumAvatar.SMALL) {
            FemaleAtlas = (Resources.Load("UI/Atlass/Avatar/Avatar_Female_128", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
            MaleAtlas = (Resources.Load("UI/Atlass/Avatar/Avatar_Male_128", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
            BackgroundAtlas = (Resources.Load("UI/Atlass/Avatar/Avatar_background", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
        }

        // A null avatar is replaced by a random female one. A string with fewer than seven fields
        // returns at this point, after the atlases are loaded but before any sprite changes. A
        // non-numeric field makes Convert.ToInt32 throw.
        if (avatar == null) {
            avatar = Generation(false);
        }
        var strScribles = Regex.Split(avatar, ":");
        if (strScribles.Length < 7) return;

        var background = Convert.ToInt32(strScribles[0]);
        var m = Convert.ToInt32(strScribles[1]);
        var typeAvatar = Convert.ToInt32(strScribles[2]);
        var shoulders = Convert.ToInt32(strScribles[3]);
        var face = Convert.ToInt32(strScribles[4]);
        var device = Convert.ToInt32(strScribles[5]);
        var hair = Convert.ToInt32(strScribles[6]);
        var mstr = m == 1 ? "male" : "female";

        var avatarName = string.Empty + background + ":" + m + ":" + typeAvatar + ":" + shoulders + ":" + face + ":" + device + ":" + hair;
        
        Background.atlas = BackgroundAtlas;
        Background.spriteName = AvatarInformation.GetNameBackgroundForId(background).Name;
        // A gender field of 1 selects the male atlas; any other value selects the female one.
        UIAtlas currentAtlass = !(m == 1) ? FemaleAtlas : MaleAtlas;
        Base.atlas = Shoulders.atlas = Face.atlas = Device.atlas = Hair.atlas = currentAtlass;

        // перед тем как дать координаты деталям, задвигаем их подальше
        Hair.transform.localPosition = Device.transform.localPosition = Face.transform.localPosition = Shoulders.transform.localPosition = new Vector3(10000f, 0, 0);


        // The base layer always uses part 1 of the chosen type; only the other layers vary.
        var detilXml = AvatarInformation.GetDetil(mstr, typeAvatar, "base", 1);
        // K scales the sprites toward a 252-pixel avatar: about 0.988 for BIG and about 1.969 for
        // SMALL.
        var K = 252f / (avatarSize == enumAvatar.BIG ? 255f : 128f);
        Base.spriteName = detilXml.Name;
        Base.transform.localPosition = new Vector3(0f,0f, 0);
        // The scaling has to come after MakePixelPerfect, which resets the sprite to its native
        // pixel size and would undo a factor applied earlier.
        Base.MakePixelPerfect();
        Base.transform.localScale = new Vector3(Base.transform.localScale.x * K, Base.transform.localScale.y * K, 1);

        var detilXml_1 = AvatarInformation.GetDetil(mstr, typeAvatar, "shoulder", shoulders);
        Shoulders.spriteName = detilXml_1.Name;
        Shoulders.transform.localPosition = new Vector3(0f, 0f, 0);
        Shoulders.MakePixelPerfect();
        Shoulders.transform.localScale = new Vector3(Shoulders.transform.localScale.x * K, Shoulders.transform.localScale.y * K, 1);

        var detilXml_2 = AvatarInformation.GetDetil(mstr, typeAvatar, "face", face);
        Face.spriteName = detilXml_2.Name;
        Face.transform.localPosition = new Vector3(0f, 0f, 0);
        Face.MakePixelPerfect();
        Face.transform.localScale = new Vector3(Face.transform.localScale.x * K, Face.transform.localScale.y * K, 1);

        var detilXml_3 = AvatarInformation.GetDetil(mstr, typeAvatar, "device", device);
        Device.spriteName = detilXml_3.Name;
        Device.transform.localPosition = new Vector3(0f, 0f, 0);
        Device.MakePixelPerfect();
        Device.transform.localScale = new Vector3(Device.transform.localScale.x * K, Device.transform.localScale.y * K, 1);

        var detilXml_4 = AvatarInformation.GetDetil(mstr, typeAvatar, "hair", hair);
        Hair.spriteName = detilXml_4.Name;
        Hair.transform.localPosition = new Vector3(0f, 0f, 0);
        Hair.MakePixelPerfect();
        Hair.transform.localScale = new Vector3(Hair.transform.localScale.x * K, Hair.transform.localScale.y * K, 1);
	
	}

    /// <summary>
    /// The parameters come in a different order from the string fields: shoulder moves to fourth
    /// place. Example: Init(1, 2, 3, 1, 1, 1, 4) builds "2:1:3:4:1:1:1".
    /// </summary>
    public void Init(int _male, int _background, int _base, int _face, int _device, int _hair, int _shoulder) {
        var background = _background;
        var m = _male;
        var typeAvatar = _base;
        var shoulders = _shoulder;
        var face = _face;
        var device = _device;
        var hair = _hair;

        var avatarName = string.Empty + background + ":" + m + ":" + typeAvatar + ":" + shoulders + ":" + face + ":" + device + ":" + hair;
        
        Init(avatarName, enumAvatar.BIG);
    }

	private void Start () {
	}
	
	private void Update () {
	}
}
