/*
 * Builds the game's Unity objects from resource prefabs and client-side descriptions: scenery
 * pieces, warbots assembled module by module, native creatures, rigs, terrain tiles, drop boxes,
 * spinning icons and fauna. All state is static and shared. It covers shader references cached by
 * InitShader or looked up lazily, cameras the caller assigns, the structure control of the last
 * built warbot, and the lowercase name used by the child search. A warbot build resolves each
 * module id to model data through GetModelIdByModuleId, loads the mesh with GetModule or
 * GetLowPolyModule, and hangs it on a named joint found by FindChildLowercase, recording every
 * part in a WarbotStructureControl that GetBounds, SetColorModule and RemoveTexWarbot read later.
 * Four entry points instead add a factory component to the service object and pass it a completion
 * callback. Missing prefabs or data usually lead to a log entry and a null result, an empty holder
 * object or a skipped part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.ModelExt;
using Net.Galreto.Warbots.Mission;
using NewEffectManager;
using UnityEngine;
using AnimationManager;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.Logger;

namespace Net.Galreto.Warbots.GameObjectFactory
{
    /// <summary>
    /// All members are static, so the class works as a set of builder functions over shared static
    /// state rather than as an instance.
    /// </summary>
    public class GameObjectFactory
    {
        public static Shader CommonColorShader;
        /// <summary>
        /// CharacterShader is not assigned by InitShader. GetModule puts it on chassis track
        /// materials and GetAborigine puts it on creature skins and their extra parts, so it has to
        /// be set before those builds run.
        /// </summary>
        public static Shader CharacterShader;
		/// <summary>
		/// Filled by InitShader on its first run; a null DiffuseShader is how InitShader tells it
		/// has not run yet, so these stay null until InitShader is called. GetDesignObjectRaw and
		/// GetTile call it themselves.
		/// </summary>
		public static Shader DiffuseShader;
        public static Shader BumpedDiffuseShader;
        public static Shader TransparentShader;
        public static Shader TransparentBumpedShader;
        public static Shader TransparentCutoutShader;
        public static Shader TransparentCutoutBumpedShader;
        public static Shader SpecularBumpedShader;
        public static Shader UnlitTransparentTextureShader;

        /// <summary>
        /// Handed to every render control, HUD follower and creature control built here; the value
        /// they hold at build time is what those components keep.
        /// </summary>
        public static Camera GameCamera;
        public static Camera UiCamera;

        /// <summary>
        /// Replaced by each GetWarbot call with the new bot's structure control and filled with its
        /// parts as the build goes on, so after a build it refers to that bot only.
        /// </summary>
        private static WarbotStructureControl _warbotStructureControl;

        #region ################################ PathSettings #########################################
        //Static BOT
        private static int _floors = 0;

        //Builds
        private static int BuildingCount = 0;

        //Icons
        public static Vector3 SpinIconPerSecond = new Vector3(0, 0.2f, 0);

        private static int DesignCount = 0;

        //Warbots
        private static string _schemeModule = "scheme1";

        private static int WarbotCount = 1;

        const float Size = 3f;

        //WarbotShader
        private static Color SpecColor = new Color(229f/255f, 226f/255f, 141f/255f);
        /// <summary>
        /// Shininess is written as _Shininess on track and gun materials and as _SpecPower on the
        /// other module materials; SpecColor goes only to track materials.
        /// </summary>
        private static float Shininess = 0.62f;
        
        /// <summary>
        /// Found lazily on first use, both by GetModule and the diffuse one also by
        /// GetLowPolyModule; while Shader.Find returns null the lookup is repeated on the next
        /// call.
        /// </summary>
        private static Shader WarbotModuleShader = null;
        private static Shader WarbotDeffuseShader = null;

        //Tiles
        private static int[] mount_tile = new int[] { 13, 14, 16, 17, 18, 19, 20, 21 };
        /// <summary>
        /// GetTile classifies a tile number by membership in these lists: mountain numbers get a
        /// flat base plus a rock overlay, pit numbers their own mesh plus a pit overlay. Numbers
        /// 15, 22 and 32 are in neither list and get a single mesh of their own.
        /// </summary>
        private static int[] pit_tile = new int[] { 23, 24, 25, 26, 27, 28, 29, 30, 31 };
        #endregion 
        #region ################################ Warbot ###############################################
        /// <summary>
        /// Part keys for SetColorModule. Unlike TargetModule, each gun letter is its own value, so
        /// one gun can be recoloured without touching the others.
        /// </summary>
        public enum Modules
        {
            Chasis,
            Body,
            LeftHand,
            RightHand,
            Scanner,
            Guns_K,
            Guns_M,
            Guns_O,
            Guns_Q,
            Guns_N,
            Guns_P,
            Guns_H,
            Guns_F,
            Guns_D,
            Guns_I,
            Guns_G,
            Guns_E
        }

        /// <summary>
        /// Result of loading one module. Obj is the instantiated root, Surf the first transform at
        /// or under it that has a renderer, Track the chassis track material when one exists. The
        /// default value, with Obj null, is how loaders report failure, and callers test Obj before
        /// using the rest.
        /// </summary>
        private struct ModuleOut
        {
            public GameObject Obj;
            public Transform Surf;
            public Material  Track;
        }

        /// <summary>
        /// Maps a region to a folder word; any region not listed falls back to "jungle". ЛЕС gives
        /// "forest" here, whereas GetTextureRegion folds it into "jungle".
        /// </summary>
        public static string GetPathByRegionType(MapRegionType region)
        {
            switch (region)
            {
                case MapRegionType.ПУСТЫНЯ:
                    return "desert";
                case MapRegionType.АРКТИКА:
                    return "arctic";
                case MapRegionType.ЛЕС:
                    return "forest";
                case MapRegionType.ДЖУНГЛИ:
                    return "jungle";
                default:
                    return "jungle";
            }
        }

        /// <summary>
        /// Attaches the effects and sounds listed for a design object id. Each entry is hung on the
        /// child named by RootName, matched case-insensitively anywhere below trans; when the name
        /// is empty or no such child exists, the object itself is used. An id with no effect entry
        /// leaves the object untouched.
        /// </summary>
        public static void AddEffectOnDesigneObjects(int id, Transform trans)
        {
            ObjectEffect effect = DesigneObjectEffects.GetObjectEffectsById(id);
            if (effect != null)
            {
                foreach (EffectInformation e in effect.Effects)
                {
                    Transform root = trans;
                    if (!String.IsNullOrEmpty(e.RootName))
                    {
                        root = FindChildLowercase(trans,e.RootName);
                    }
                    if (root == null)
                    {
                        root = trans;
                    }

                    // The effect and its sound go onto the same object with the same delay, so
                    // they start together.
                    EffectManager.Instance.AddStaticEffect(root.gameObject, e.NameEffect, e.DelayEffect);
                    NewSoundManager.SoundsManager.Instance.AddSound(root.gameObject, e.NameSound, e.DelayEffect, 1);
                    
                }
            }
        }

        //Initialize
        public static void InitShader()
        {
			// The Shader.Find calls run only once, because DiffuseShader doubles as the "already
			// done" flag. If "Diffuse" itself cannot be found, the whole set is looked up again on
			// the next call.
			if (DiffuseShader == null)
			{
				// Cache reference to common shaders
				DiffuseShader = Shader.Find("Diffuse");
                BumpedDiffuseShader = Shader.Find("Bumped Diffuse");
                TransparentShader = Shader.Find("Transparent/Diffuse");
                TransparentBumpedShader = Shader.Find("Transparent/Bumped Diffuse");
                TransparentCutoutShader = Shader.Find("Transparent/Cutout/Bumped Diffuse");
                TransparentCutoutBumpedShader = Shader.Find("Transparent/Cutout/Bumped Diffuse");
                SpecularBumpedShader = Shader.Find("Bumped Diffuse");
                UnlitTransparentTextureShader = Shader.Find("Unlit/Transparent");
            }
        }


        #region Zarh
        /// <summary>
        /// Loads the prefab at a Resources path and instantiates it. A path that does not hold a
        /// GameObject is reported three ways (to the server log when a service object exists, in an
        /// error box, and in the console) and null is returned, so callers must test the result.
        /// </summary>
        public static GameObject ResourcesAndCreateObject(string path)
        {
            // The "as GameObject" cast also turns a resource of another type into null, so it
            // takes the same error path as a missing one.
            GameObject load_object = Resources.Load(path) as GameObject;
            if (load_object == null)
            {
                if (Context.ServiceGO != null)
                {
                    Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't loaded path = " + path);
                }
                MsgBox.ShowError("Client don't loaded path = " + path, MsgBoxButtons.OK, null);
                Debug.LogError("Client don't loaded path = " + path);
                return null;
            }
            var creatObj = (GameObject)UnityEngine.Object.Instantiate(load_object);
            if (creatObj == null)
            {
                if (Context.ServiceGO != null)
                {
                    Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't create model = " + path);
                }
                MsgBox.ShowError("Client don't create model = " + path, MsgBoxButtons.OK, null);
                Debug.LogError("Client don't create model = " + path);
                return null;
            }
            return creatObj;
        }

        /// <summary>
        /// Builds a scenery piece by design object id for a map region. The id's XML info gives the
        /// prefab folder and name, and the region's texture info decides shader, cut-off, textures
        /// and tint. Pieces whose texture needs alpha cut-off are not built on low texture quality,
        /// and an id without info is logged and answered with null. With no texture info for the
        /// region, the prefab is returned as loaded, only lifted to its floor height.
        /// </summary>
        public static GameObject GetDesignObjectRaw(int id, MapRegionType region) //id - DesignObject id
        {
            InitShader();
            DesignObjectInfo info = DesignObjectInformation.GetObject(id);
            if (info != null)
            {
                TextureInfo tex = DesignObjectInformation.GetTexture(id, region);
                // Objects whose region texture has a cut-off above zero are skipped entirely
                // unless high-quality textures are on, so callers get null for them on low
                // settings.
                if (tex != null && tex.CutOff > 0 && !Context.IsHighTexture)
                {
                    return null;
                }
                //Load model

                GameObject obj = ResourcesAndCreateObject("Characters/design_objects/" + info.Path + "/" + info.Name);

                if (obj == null)
                {
                    return null;
                }
                if (tex != null)
                {
                    // A prefab whose name contains "combo" groups several pieces; each child is
                    // textured from its own design object entry instead of the parent's.
                    if (info.Name.Contains("combo"))
                    {
                        Transform root = obj.transform;
                        for (int i = 0; i < root.childCount; i++)
                        {
                            Transform child = root.GetChild(i);
                            // The child's name up to its last underscore is its design object id,
                            // so "stone_big_2" is looked up as "stone_big". Every child name needs
                            // an underscore, since Remove throws on the -1 that LastIndexOf
                            // returns without one.
                            string modelIdName = child.name.Remove(child.name.LastIndexOf("_"));
                            DesignObjectInfo  load_info = DesignObjectInformation.GetObject(modelIdName);
                            if (load_info != null)
                            {
                                TextureInfo  load_tex = load_info.GetTexture(region);
                                if (load_tex != null)
                                {
                                    // Children whose id or region texture is unknown are left as
                                    // they are. Each textured child gets a render control that is
                                    // given the game camera.
                                    Transform renderTrans = FindFirstChildRenderer(child.transform);
                                    var renderObject = renderTrans.gameObject.AddComponent<DesigneObjectRenderControl>();
                                    renderObject.gameCam = GameCamera;

                                    // A renderer with no material gets a fresh diffuse one, so the
                                    // shader and texture steps below always have a material to
                                    // change.
                                    if (renderTrans.renderer.sharedMaterial == null)
                                    {
                                        renderTrans.renderer.sharedMaterial = new Material(DiffuseShader);
                                    }

                                    // Shader priority works like this. Specular wins first.
                                    // Otherwise a cut-off picks a transparent shader when Alpha is
                                    // set or a cut-out one when it is not, bumped unless Diffuse
                                    // is set. Without cut-off it is plain or bumped diffuse.
                                    // Unlike the single-piece branch below, there is no unlit
                                    // case, no channel tint and no effects here.
                                    if (load_info.Specular)
                                    {
                                        renderTrans.renderer.sharedMaterial.shader = SpecularBumpedShader;
                                    }
                                    else if (load_tex.CutOff > 0)
                                    {
                                        var shader = load_info.Alpha
                                            ? load_info.Diffuse
                                                ? TransparentShader
                                                : TransparentBumpedShader
                                            : load_info.Diffuse
                                                ? TransparentCutoutShader
                                                : TransparentCutoutBumpedShader;
                                        renderTrans.renderer.sharedMaterial.shader = shader;
                                        // The region's cut-off value becomes the material's
                                        // _Cutoff threshold.
                                        renderTrans.renderer.sharedMaterial.SetFloat("_Cutoff", load_tex.CutOff);
                                    }
                                    else
                                    {
                                        renderTrans.renderer.sharedMaterial.shader = load_info.Diffuse
                                                ? DiffuseShader
                                                : BumpedDiffuseShader;
                                    }

                                        // White colour keeps the texture untinted. Textures load
                                        // from "Characters/" plus the path in the texture info.
                                        renderTrans.renderer.sharedMaterial.color = Color.white;
                                        //load texture
                                        if (!String.IsNullOrEmpty(load_tex.PathDiffuse))
                                        {
                                            var texDiffuse = Resources.Load("Characters/" + load_tex.PathDiffuse) as Texture2D;
                                            renderTrans.renderer.sharedMaterial.SetTexture("_MainTex", texDiffuse);
                                        }

                                        // A normal map is applied only to bumped materials, that
                                        // is when Diffuse is false and a path is given.
                                        if (!load_info.Diffuse && !String.IsNullOrEmpty(load_tex.PathNormals))
                                        {
                                            var texNormals = Resources.Load("Characters/" + load_tex.PathNormals) as Texture2D;
                                            renderTrans.renderer.sharedMaterial.SetTexture("_BumpMap", texNormals);
                                        }
                                }
                            }
                        }

                    }
                    else
                    {
                        // Appends the design id to the clone's name; id 12 on a clone named
                        // "rock(Clone)" gives "rock(Clone)12".
                        obj.name += info.Id;
                        Transform objRenderer = FindFirstChildRenderer(obj.transform);
                        var renderObject = objRenderer.gameObject.AddComponent<DesigneObjectRenderControl>();
                        renderObject.gameCam = GameCamera;

                        if (objRenderer.renderer.sharedMaterial == null)
                        {
                            objRenderer.renderer.sharedMaterial = new Material(DiffuseShader);
                        }

                        // Shader priority for a single piece is Unlit first, then Specular, then
                        // cut-off (transparent when Alpha is set, cut-out otherwise, bumped unless
                        // Diffuse), else plain or bumped diffuse.
                        if (info.Unlit)
                        {
                            objRenderer.renderer.sharedMaterial.shader = UnlitTransparentTextureShader;
                        }
                        else if (info.Specular)
                        {
                            objRenderer.renderer.sharedMaterial.shader = SpecularBumpedShader;
                        }
                        else if (tex.CutOff > 0)
                        {
                            var shader = info.Alpha
                                ? info.Diffuse
                                    ? TransparentShader
                                    : TransparentBumpedShader
                                : info.Diffuse
                                    ? TransparentCutoutShader
                                    : TransparentCutoutBumpedShader;
                            objRenderer.renderer.sharedMaterial.shader = shader;
                            objRenderer.renderer.sharedMaterial.SetFloat("_Cutoff", tex.CutOff);
                        }
                        else
                        {
                            objRenderer.renderer.sharedMaterial.shader = info.Diffuse
                                ? DiffuseShader
                                : BumpedDiffuseShader;
                        }

                        objRenderer.renderer.sharedMaterial.color = Color.white;
                        //load texture and set channel color
                        if (!String.IsNullOrEmpty(tex.PathDiffuse))
                        {
                            var texDiffuse = Resources.Load("Characters/" + tex.PathDiffuse) as Texture2D;
                            objRenderer.renderer.sharedMaterial.SetTexture("_MainTex", texDiffuse);
                            // The tint is set only when some channel is non-zero, so all-zero
                            // channels keep the white set above. Each channel is cast to byte,
                            // keeping its low eight bits, so 300 would become 44.
                            if (tex.ChannelColorRed != 0 || tex.ChannelColorGreen != 0 || tex.ChannelColorBlue != 0)
                            {
                                objRenderer.renderer.sharedMaterial.SetColor("_Color", new Color32((byte)tex.ChannelColorRed, (byte)tex.ChannelColorGreen, (byte)tex.ChannelColorBlue, 255));
                            }
                        }

                        if (!info.Diffuse && !String.IsNullOrEmpty(tex.PathNormals))
                        {
                            var texNormals = Resources.Load("Characters/" + tex.PathNormals) as Texture2D;
                            objRenderer.renderer.sharedMaterial.SetTexture("_BumpMap", texNormals);
                        }

                        // Effects are added only on this single-piece path and only when texture
                        // info exists, since this sits inside the texture branch.
                        AddEffectOnDesigneObjects(info.Id, obj.transform);

                    }
                }

                // Every built piece, textured or not, is lifted to the info's FloorHeight with
                // zero x and z; GetDesignObject(DesignedObject) later overwrites x and z.
                obj.transform.localPosition = new Vector3(0, info.FloorHeight, 0);

                return obj;
            }
           
            else
            {
                // With no XML info for the id, the miss is logged to the console and, when the
                // service object exists, to the server, and null is returned.
                Debug.LogError("Client don't have xml-info about DesigneObject id=" + id);

                if (Context.ServiceGO != null)
                {
                    Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't have xml-info about DesigneObject id=" + id);
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Starts an asynchronous build of a destructible static object. A new
        /// StaticDestroyObjectAbstractFactory component is added next to the
        /// GameObjectAbstractFactory on the service object, given the name, and registered with
        /// OnCompleted. Nothing happens when the service object has no GameObjectAbstractFactory.
        /// </summary>
        public static void GetStaticDestroyObject(string nameObject, Action<GameObject> OnCompleted)
        {
            var goFact = Context.ServiceGO.GetComponent<IFactory.GameObjectAbstractFactory>();
            if (goFact == null)
                return;

            var staticDestroyObjectFact =
                goFact.gameObject.AddComponent<IFactory.StaticDestroyObjectAbstractFactory>();
            if (staticDestroyObjectFact == null)
                return;
            staticDestroyObjectFact.Create(nameObject);
            goFact.AddNewObject(staticDestroyObjectFact, OnCompleted);
        }

        /// <summary>
        /// Builds an object from the static-object XML entry with this name: one empty child per
        /// module, each holding its models. Modules with positive mass get a box collider sized to
        /// their largest model extents and a rigidbody with that mass; massless modules get
        /// neither. Returns null when the name has no entry.
        /// </summary>
        public static GameObject GetStaticWarbot(string nameBot)
        {
            var modelsInfo = CreateStaticObjectXML.Get(nameBot);
            if (modelsInfo == null)
            {
                Debug.LogError("Not found model := " + nameBot);
                return null;
            }
            var warbot = new GameObject(nameBot);

            foreach (var module in modelsInfo.module)
            {
                var moduleGO = new GameObject();
                moduleGO.transform.parent = warbot.transform;
                moduleGO.transform.localScale = new Vector3(1, 1, 1);
                moduleGO.transform.localPosition = new Vector3(module.OffsetX, module.OffsetY, module.OffsetZ);
                // eulerAngles is world-space, but the new root has no rotation at this point, so
                // this equals the module's local rotation.
                moduleGO.transform.eulerAngles = new Vector3(module.RotationX, module.RotationY, module.RotationZ);

                Vector3 sizeCollider = new Vector3(0, 0, 0);
                BoxCollider boxColider = null;
                if (module.Mass > 0)
                {
                     boxColider = moduleGO.AddComponent<BoxCollider>();
                } 
                foreach (var model in module.model)
                {
                    var modelGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(model.Path));
                    modelGO.transform.parent = moduleGO.transform;

                    modelGO.transform.localScale = new Vector3(1, 1, 1);
                    modelGO.transform.localPosition = new Vector3(model.OffsetX, model.OffsetY, model.OffsetZ);
                    // Because it is set through eulerAngles, the model's rotation is absolute in
                    // world space rather than added to its module's rotation.
                    modelGO.transform.eulerAngles = new Vector3(model.RotationX, model.RotationY, model.RotationZ);

                    var tex_UV = Resources.Load(model.PathTextureUV) as Texture;
                    var tex_Normal = Resources.Load(model.PathTextureNRM) as Texture;

                    // Missing textures are logged and the material keeps whatever texture it had.
                    if (tex_UV != null)
                    {
                        modelGO.renderer.sharedMaterial.SetTexture("_MainTex", tex_UV);
                    }
                    else Debug.LogError("Don't loading texture := " + model.PathTextureUV);

                    if (tex_Normal != null)
                    {
                        modelGO.renderer.sharedMaterial.SetTexture("_BumpMap", tex_Normal);
                    }
                    else Debug.LogError("Don't loading texture := " + model.PathTextureNRM);



                    // The collider takes, per axis, the largest world-space renderer size among
                    // the module's models, not their combined box; models of size (1,2,1) and
                    // (3,1,1) give (3,2,1).
                    Bounds bounds = new Bounds();
                    bounds = modelGO.renderer.bounds;
                    if (bounds.size.x > sizeCollider.x)
                    {
                        sizeCollider.x = bounds.size.x;
                    }
                    if (bounds.size.y > sizeCollider.y)
                    {
                        sizeCollider.y = bounds.size.y;
                    }
                    if (bounds.size.z > sizeCollider.z)
                    {
                        sizeCollider.z = bounds.size.z;
                    }
                }
                if (boxColider != null)
                    boxColider.size = sizeCollider;

                // The XML centre replaces the collider's default centre only when at least one of
                // its coordinates is non-zero.
                if (boxColider != null && (module.ColiderCenterZ != 0 || module.ColiderCenterY != 0 || module.ColiderCenterX != 0))
                {
                    boxColider.center = new Vector3(module.ColiderCenterX, module.ColiderCenterY, module.ColiderCenterZ);
                }
                
                // The centre of mass is the module origin, and continuous collision detection
                // checks the whole path a moving module takes between physics steps.
                if (module.Mass > 0)
                {
                    var rigidBody = moduleGO.AddComponent<Rigidbody>();
                    rigidBody.mass = module.Mass;
                    rigidBody.centerOfMass = new Vector3(0, 0, 0);
                    rigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                }
            }
            return warbot;
        }

        public static void SetImpulsToDestroy(GameObject obj)
        {
            if (obj == null)
            {
                return;
            } 
            var modelsInfo = CreateStaticObjectXML.Get(obj.name);
            if (modelsInfo == null)
            {
                Debug.LogError("Not found model := " + obj.name);
                return;
            }
        }
        #region New PSC-Laser
        
        /// <summary>
        /// Looks up the design object by name to get its numeric id and builds it with
        /// GetDesignObjectRaw; an unknown name gives null.
        /// </summary>
        public static GameObject GetDesignObject(string name, MapRegionType region) //name - DesignObject id
        {
            DesignObjectInfo info = DesignObjectInformation.GetObject(name);
            if (info != null)
            {
                return GetDesignObjectRaw(info.Id, region);
            }
            return null;
        }

        /// <summary>
        /// Builds a placed scenery piece. GetDesignObjectRaw makes it, then it is moved to the
        /// record's shift, ShiftX on x and ShiftY on z, at the info's floor height, and turned
        /// about y by RotateAngle, which is in radians.
        /// </summary>
        public static GameObject GetDesignObject(DesignedObject designedObject, MapRegionType region) //name - DesignObject id
        {
            GameObject designObject = GetDesignObjectRaw(designedObject.ObjectId, region);
            if (designObject != null)
            {
                DesignObjectInfo info = DesignObjectInformation.GetObject(designedObject.ObjectId);
                designObject.transform.localPosition = new Vector3(designedObject.ShiftX, info.FloorHeight, designedObject.ShiftY);
                // Converts radians to degrees, so a RotateAngle of π/2 gives a 90° yaw.
                designObject.transform.localRotation = Quaternion.Euler(new Vector3(0, designedObject.RotateAngle * Mathf.Rad2Deg, 0));
                if (info != null)
                {
                    // Pieces flagged CalcBorder are passed to the scene's GetCoorDB2 after
                    // placement, so it receives their final position and rotation.
                    if (info.CalcBorder)
                    {
                        CreateScene.Instance.GetCoorDB2(designObject.transform);
                    }
                }
                
                
                
                return designObject;
            }
            return null;
        }

        #endregion
        #region intergender function
        /// <summary>
        /// Asynchronous warbot build. It adds a WarbotAbstarctFactory component next to the service
        /// object's GameObjectAbstractFactory, hands it the warbot and the icon flag, and registers
        /// onCompleted. Returns without doing anything when the service object lacks that factory.
        /// </summary>
        public static void GetWarbotAsync(Model.Warbot warbot, bool isIcon, Action<GameObject> onCompleted)
        {
            var goFact = Context.ServiceGO.GetComponent<IFactory.GameObjectAbstractFactory>();
            if (goFact == null)
                return;

            var warbotFact = goFact.gameObject.AddComponent<IFactory.WarbotAbstarctFactory>();
            if (warbotFact == null)
                return;
            warbotFact.Create(warbot, isIcon);
            goFact.AddNewObject(warbotFact, onCompleted);
        }
        /// <summary>
        /// Assembles a warbot synchronously. The chassis is the root, the body hangs on its
        /// "base_root" (or "root") joint, the arms and scanner on joints of the body, and the guns
        /// on "weapon_&lt;letter&gt;_root" joints of the arms. Every part is recorded in a new
        /// WarbotStructureControl, and surface parts get a ModuleCallback naming their slot. Icons
        /// (isIcon or isBigIcon) get no shield, HUD or sphere collider.
        /// </summary>
        public static GameObject GetWarbot(Warbot warbot, bool isIcon = false, bool isLowPoly = false, bool isBigIcon = false)
        {
            // Without a chassis nothing can be built, so null is returned.
            if (warbot.ChasisModuleInstance == null) return null;


            // isIcon forces the low-poly flag too. GetLowPolyModule swaps in low-poly meshes only
            // for guns and sends every other slot to the full model loader, so in icon mode only
            // the guns change.
            var modInfo = GetModule(GetModelIdByModuleId(warbot.ChasisModuleInstance.ModuleId), TargetModule.Chasis, isLowPoly || isIcon);
            var root = modInfo.Obj;
            var body = modInfo.Surf;
            if (root == null)
            {
                Log.Debug("BOT = NULL id=" + GetModelIdByModuleId(warbot.ChasisModuleInstance.ModuleId));
                return null;
            }

            var rootTrans = root.transform;

            // The structure control and WarbotControl sit on the chassis root, which is what the
            // caller receives.
            _warbotStructureControl = root.AddComponent<WarbotStructureControl>();
            _warbotStructureControl.SurfChasis = body.gameObject;
            _warbotStructureControl.Chasis = root;
            body.gameObject.AddComponent<ModuleCallback>().Own = TargetModule.Chasis;

            // WarbotControl gets the chassis track material, a random Pitch in [0.75, 1.25] per
            // bot, the model data, the structure control and a fresh destroy system, which is
            // initialised only at the end once all parts exist.
            WarbotControl wbctrl = root.AddComponent<WarbotControl>();
            wbctrl.CashTrans = root.transform;
            wbctrl.Track = modInfo.Track;
            wbctrl.Pitch = UnityEngine.Random.Range(0.75f, 1.25f);
            wbctrl.StructureWarbot = warbot;
            wbctrl.StructureControl = _warbotStructureControl;
            wbctrl.DestroySystem = root.AddComponent<ControllerDestroySystem>();
            
            // A marker plane under the bot, scaled by 2 and raised 0.1 off the ground, hidden for
            // now and handed to WarbotControl as Marker.
            var marker = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Models/WarbotMarkerPlane"));
            marker.transform.parent = rootTrans;                 
            marker.transform.localScale = new Vector3(2, 2, 2);
            marker.transform.localPosition = new Vector3(0, 0.1f, 0);
            marker.renderer.sharedMaterial.SetTexture("_MainTex", Resources.Load("Objects/Textures/round_robot") as Texture);
            marker.SetActive(false);
            wbctrl.Marker = marker;

            if (!isIcon && !isBigIcon)
            {
                // The shield sphere hangs on the chassis surface 1.5 units up.
                GameObject shield = (GameObject)GameObject.Instantiate(Resources.Load("Objects/Shield/Prefab/SphereShield"));
                Transform goTransform = shield.transform;
                goTransform.parent = body;
                goTransform.localPosition = Vector3.zero + (Vector3.up * 1.5f);

                wbctrl.ShieldControl = shield.GetComponent<ShieldController>();

                if (shield.renderer != null)
                {
                    shield.renderer.castShadows = false;
                }
            }


            // Returning here leaves out the remaining parts and the DestroySystem.Init call at the
            // end.
            if (warbot.BodyModuleInstance == null) { return root; }
            modInfo = GetModule(GetModelIdByModuleId(warbot.BodyModuleInstance.ModuleId), TargetModule.Body, isLowPoly || isIcon);
            if (modInfo.Obj == null) return root;
            var bodySurf = modInfo.Surf;
            var base_warbot = modInfo.Obj.transform;
            // The body hangs on the chassis joint "base_root", with "root" tried next. Its local
            // transform is then reset so it sits exactly on the joint.
            base_warbot.parent = FindChildLowercase(rootTrans, "base_root");
            if (base_warbot.parent == null)//for multiheirarchy warbot
            {
                base_warbot.parent = FindChildLowercase(rootTrans, "root");
            }
                        base_warbot.localScale = new Vector3(1, 1, 1);
                        base_warbot.localPosition = Vector3.zero;
                        base_warbot.localRotation = Quaternion.identity;
            wbctrl.TransBase = base_warbot;

            _warbotStructureControl.SurfBase = bodySurf.gameObject;
            _warbotStructureControl.Base = modInfo.Obj;
            // Non-icon bots get a HUD text object under the shared HUD root that follows the
            // body's "head_root" joint using both cameras, plus a sphere collider of radius 1.5
            // centred one unit up on the root.
            if (!isIcon && !isBigIcon)
            {
                var robot_hud = NGUITools.AddChild(HUDRoot.go, (GameObject)Resources.Load("WBHUDText"));
                var hud_follow = robot_hud.GetComponent<UIFollowTarget>();
                hud_follow.target = FindChildLowercase(rootTrans, "head_root");
                hud_follow.gameCamera = GameCamera;
                hud_follow.uiCamera = UiCamera;
                wbctrl.HUDFollow = hud_follow;
                SphereCollider coll2 = root.AddComponent<SphereCollider>();
                coll2.radius = 1.5f;
                coll2.center = new Vector3(0, 1.0f, 0);
                wbctrl.HUD = hud_follow.HudGo.GetComponent<HUDTextWarbot>();
            }
            bodySurf.gameObject.AddComponent<ModuleCallback>().Own = TargetModule.Body;

            #region ArmRight
            Transform rarm = null;
            // The arm block, guns included, runs only when the bot has a right arm. If the arm
            // fails to load, rarm stays null, every gun lookup below finds no joint, and those
            // guns are skipped.
            if (warbot.RightHandModuleInstance != null)
            {
                modInfo =
                    GetModule(GetModelIdByModuleId(warbot.RightHandModuleInstance.ModuleId), TargetModule.RightHand, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    rarm = modInfo.Obj.transform;
                    // Arms hang on joints of the body, not the chassis, so they follow the body's
                    // rotation.
                    rarm.parent = FindChildLowercase(base_warbot, "right_arm_root");
                    rarm.localScale = new Vector3(1, 1, 1);
                    rarm.localPosition = Vector3.zero;
                    rarm.localRotation = Quaternion.identity;
                    _warbotStructureControl.SurfArmRight = modInfo.Surf.gameObject;
                    _warbotStructureControl.ArmRight = modInfo.Obj;
                    modInfo.Surf.gameObject.AddComponent<ModuleCallback>().Own = TargetModule.RightHand;
                }

                // The right arm carries guns H, F, D, I, G and E; each one is looked up by the
                // joint "weapon_<letter>_root" inside the arm. A slot with no gun, no joint or no
                // gun model returns an empty ModuleOut and is skipped.
                modInfo = AddWeapon("H", warbot.GunH, rarm, wbctrl, isLowPoly || isIcon);
                // Each attached gun is recorded under its letter, both the gun root and its
                // surface; GetBounds, SetColorModule and RemoveTexWarbot read these fields.
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponH = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponH = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("F", warbot.GunF, rarm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponF = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponF = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("D", warbot.GunD, rarm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponD = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponD = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("I", warbot.GunI, rarm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponI = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponI = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("G", warbot.GunG, rarm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponG = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponG = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("E", warbot.GunE, rarm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponE = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponE = modInfo.Surf.gameObject;
                }
            }

            #endregion

            #region ArmLeft
            Transform larm = null;
            if (warbot.LeftHandModuleInstance != null)
            {
                // Same pattern as the right arm, on the body's "left_arm_root"; GetModule appends
                // "_left" to this arm's prefab path, where the right arm got "_right".
                modInfo = GetModule(GetModelIdByModuleId(warbot.LeftHandModuleInstance.ModuleId), TargetModule.LeftHand, isLowPoly || isIcon);
                
                if (modInfo.Obj != null)
                {
                    larm = modInfo.Obj.transform;
                    larm.parent = FindChildLowercase(base_warbot, "left_arm_root");
                    larm.localScale = new Vector3(1, 1, 1);
                    larm.localPosition = Vector3.zero;
                    larm.localRotation = Quaternion.identity;

                    _warbotStructureControl.SurfArmLeft = modInfo.Surf.gameObject;
                    _warbotStructureControl.ArmLeft = modInfo.Obj;
                    modInfo.Surf.gameObject.AddComponent<ModuleCallback>().Own = TargetModule.LeftHand;
                }

                // The left arm carries guns O, M, K, P, N and Q on its "weapon_<letter>_root"
                // joints.
                modInfo = AddWeapon("O", warbot.GunO, larm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponO = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponO = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("M", warbot.GunM, larm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponM = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponM = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("K", warbot.GunK, larm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponK = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponK = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("P", warbot.GunP, larm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponP = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponP = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("N", warbot.GunN, larm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponN = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponN = modInfo.Surf.gameObject;
                }

                modInfo = AddWeapon("Q", warbot.GunQ, larm, wbctrl, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    _warbotStructureControl.WeaponQ = modInfo.Obj;
                    _warbotStructureControl.SurfWeaponQ = modInfo.Surf.gameObject;
                }
            }
            #endregion
            #region Scanner
            Transform scan = null;
            if (warbot.ScannerModuleInstance != null)
            {
                modInfo = GetModule(GetModelIdByModuleId(warbot.ScannerModuleInstance.ModuleId), TargetModule.Scanner, isLowPoly || isIcon);
                if (modInfo.Obj != null)
                {
                    scan = modInfo.Obj.transform;
                    // The scanner hangs on the body's "head_root", the same joint the HUD follows.
                    scan.parent = FindChildLowercase(base_warbot, "head_root");
                    scan.localScale = new Vector3(1, 1, 1);
                    scan.localPosition = Vector3.zero;
                    scan.localRotation = Quaternion.identity;

                    _warbotStructureControl.SurfScan = modInfo.Surf.gameObject;
                    _warbotStructureControl.Scan = modInfo.Obj;
                    modInfo.Surf.gameObject.AddComponent<ModuleCallback>().Own = TargetModule.Scanner;
                }

            }

            #endregion
            // Initialised last, after every part has been written into the structure control.
            wbctrl.DestroySystem.Init(wbctrl.StructureControl);  

            return root;
        }
        #endregion
        #region Import Module
        /// <summary>
        /// Maps a server module type to the slot used for model loading. HAND always becomes
        /// LeftHand, so a hand loaded through this mapping uses the "_left" prefab. GUN and MINE
        /// both become Guns, SHIELD becomes InternalModule, and any other type throws.
        /// </summary>
        public static TargetModule ConvertMovuleTypeToTargetModule(ModuleType moduleType)
        {
            switch (moduleType)
            {
                case ModuleType.CHASIS:
                    return TargetModule.Chasis;
                case ModuleType.BODY:
                    return TargetModule.Body;
                case ModuleType.SCANNER:
                    return TargetModule.Scanner;
                case ModuleType.HAND:
                    return TargetModule.LeftHand;
                case ModuleType.GUN:
                    return TargetModule.Guns;
                case ModuleType.MINE:
                    return TargetModule.Guns;
                case ModuleType.SHIELD:
                    return TargetModule.InternalModule;
                default:
                    throw new ArgumentOutOfRangeException("moduleType");
            }
        }

        /// <summary>
        /// Loads a module directly by model id rather than module id and returns its root, or null
        /// when the load fails.
        /// </summary>
        public static GameObject GetModuleTest(string idp, TargetModule? type)
        {
            return GetModule(ModelInformation.GetModelById(idp), type).Obj;
        }

        /// <summary>
        /// Same as GetModuleTest but returns the renderer-bearing surface object.
        /// </summary>
        public static GameObject GetModuleTestInner(string idp, TargetModule? type)
        {
            return GetModule(ModelInformation.GetModelById(idp), type).Surf.gameObject;
        }

        /// <summary>
        /// Loads a module and returns a new object named after the slot, carrying a
        /// WarbotModuleData with the module root, surface and track; the module itself is not
        /// parented under it. type must have a value, since type.Value is read.
        /// </summary>
        public static GameObject GetModuleGameObject(ModelInfo modelInfo, TargetModule? type)
        {
            var moduleObject = GetModule(modelInfo, type);
            var outObject = new GameObject(type.Value.ToString());
            var moduleData = outObject.AddComponent<WarbotModuleData>();
            moduleData.Module = moduleObject.Obj;
            moduleData.Surf = moduleObject.Surf;
            moduleData.Track = moduleObject.Track;
            return outObject;
        }

        /// <summary>
        /// Low-poly loader. Only guns, or a null slot, take this path; any other slot is forwarded
        /// to the full loader. The low-poly mesh gets a plain diffuse shader and only its diffuse
        /// texture, with no normal map or explosion texture.
        /// </summary>
        private static ModuleOut GetLowPolyModule(ModelInfo modelInfo, TargetModule? type)
        {
            if (type.HasValue && type.Value != TargetModule.Guns)
            {
                return GetModule(modelInfo, type);
            }
            if (WarbotDeffuseShader == null)
            {
                WarbotDeffuseShader = UnityEngine.Shader.Find("Diffuse");
            }
            var outObject = new ModuleOut
                                {
                                    Obj = null,
                                };

            // Unknown model data yields the empty result.
            if (modelInfo == null) return outObject;

            string path = modelInfo.LowPolyPath;
            string pathDiffuse = modelInfo.LowPolyPathDiffuse;

            var load_object = Resources.Load(path);
            if (load_object == null)
            {
                if (Context.ServiceGO != null)
                {
                    Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Don't load modele =" + path + " modelId=" + modelInfo.Id);
                }
                return outObject;
            }
            var wModel = (GameObject)UnityEngine.Object.Instantiate(load_object);
            if (wModel == null)
            {
                if (Context.ServiceGO != null)
                {
                    Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't have warbot model path=" + path + " modelId=" + modelInfo.Id);
                }
                return outObject;
            }

            wModel.name = modelInfo.Name;
            Texture2D tex = null;
            Transform trans = wModel.transform;

            tex = Resources.Load(pathDiffuse) as Texture2D;
            if (tex == null && Context.ServiceGO != null)
            {
                Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't have warbot texture model path=" + pathDiffuse + " modelId=" + modelInfo.Id);
            }
            // Surf is whatever FindFirstChildRenderer finds first, which is the root itself when
            // it has a renderer.
            Transform surf = FindFirstChildRenderer(trans);
            outObject.Surf = surf;
            outObject.Obj = wModel;
            wModel.transform.localScale = Vector3.one;
            wModel.transform.localPosition = Vector3.zero;
            // A missing texture was only logged above, so SetTexture then receives null.
            surf.renderer.sharedMaterial.shader = WarbotDeffuseShader;
            surf.renderer.material.SetTexture("_MainTex", tex);
            return outObject;
        }

        /// <summary>
        /// Full module loader. It picks the prefab path, instantiates it, loads diffuse and normal
        /// textures, and puts the destructible module shader on the surface with an explosion
        /// texture: the weapon checker for guns, the plain checker for everything else. A chassis
        /// also gets its track material set up and its animation stopped. The root is reset to unit
        /// scale at local origin before returning.
        /// </summary>
        private static ModuleOut GetModule(ModelInfo modelInfo, TargetModule? type, bool isLowPoly = false)
        {
            // The low-poly flag diverts everything to GetLowPolyModule, which sends non-gun slots
            // back here with the flag off.
            if (isLowPoly)
            {
                return GetLowPolyModule(modelInfo, type);
            }
            if (WarbotModuleShader == null)
            {
                WarbotModuleShader = UnityEngine.Shader.Find("Custom/DiffuseSpecularDestroy");
            }
            if (WarbotDeffuseShader == null)
            {
                WarbotDeffuseShader = UnityEngine.Shader.Find("Diffuse");
            }
            var outObject = new ModuleOut
            {
                Obj = null,
            };

            if (modelInfo == null) return outObject;

            string path = modelInfo.Path;
            // Hand prefabs come in two sided variants, so a model path "P" loads "P_left" or
            // "P_right"; other slots use the path as given. A null slot compares false on both
            // tests.
            if (type == TargetModule.LeftHand && type != null)
            {
                path = modelInfo.Path + "_left";
            }else if (type == TargetModule.RightHand && type != null)
            {
                path = modelInfo.Path + "_right";
            }
           
            var load_object = Resources.Load(path);
            if (load_object == null)
            {
                if (Context.ServiceGO != null)
                {
                    Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Don't load modele =" + path + " modelId=" + modelInfo.Id);
                }
                return outObject;
            }
            var wModel = (GameObject)UnityEngine.Object.Instantiate(load_object);
            if (wModel == null)
            {
                if (Context.ServiceGO != null)
                {
                    Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't have warbot model path=" + path + " modelId=" + modelInfo.Id);
                }
                return outObject;
            }

            wModel.name = modelInfo.Name;
            Texture2D tex = null;
            Texture2D Normal = null;
            Transform trans = wModel.transform;

            // Missing diffuse or normal textures are only logged to the server; the material setup
            // below runs anyway.
            tex = Resources.Load(modelInfo.PathDiffuse) as Texture2D;
            Normal = Resources.Load(modelInfo.PathNormals) as Texture2D;
            if (tex == null && Context.ServiceGO != null)
            {
                Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't have warbot texture model path=" + modelInfo.PathDiffuse + " modelId=" + modelInfo.Id);
            }
            if (Normal == null && Context.ServiceGO != null)
            {
                Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't have warbot texture model path=" + modelInfo.PathNormals + " modelId=" + modelInfo.Id);
            }
            // The explosion textures are shared paint resources, the same for every model.
            Texture2D texExp = Resources.Load("Textures/Paint/checker") as Texture2D;
            Texture2D texWExp = Resources.Load("Textures/Paint/checker_weapon") as Texture2D;
            Transform surf = FindFirstChildRenderer(trans);
            outObject.Surf = surf;
            outObject.Obj = wModel;
            // A chassis with several materials is set up material by material. Each one whose name
            // contains "track" becomes the track material with the character shader and the
            // model's track textures, and the rest get the module shader. With several track
            // materials, the last one is returned as Track.
            if (type == TargetModule.Chasis && type != null)
            {
                if (surf.renderer.materials.Length > 1)
                {
                    foreach (var mat in surf.renderer.materials)
                    {
                        if (mat.name.Contains("track"))
                        {
                            // The track's diffuse path supplies _MainTex and its normals path
                            // supplies _BumpMap.
                            var tex_Normal = Resources.Load(modelInfo.PathDiffuseTrack) as Texture2D;
                            var tex_UV = Resources.Load(modelInfo.PathNormalsTrack) as Texture2D;
                            mat.shader = CharacterShader;
                            mat.SetTexture("_MainTex", tex_Normal);
                            mat.SetTexture("_BumpMap", tex_UV);
                            // The track also gets specular colour, shininess, a white tint and
                            // zero texture offset.
                            mat.SetFloat("_Shininess", Shininess);
                            mat.SetColor("_SpecColor", SpecColor);
                            mat.SetColor("_Color", Color.white);
                            mat.mainTextureOffset = Vector2.zero;
                            outObject.Track = mat;
                        }
                        else
                        {
                            mat.shader = WarbotModuleShader;
                            mat.SetTexture("_MainTex", tex);
                            mat.SetTexture("_BumpMap", Normal);

                            mat.SetTexture("_TextureExplosion", texExp);
                            mat.SetFloat("_SpecPower", Shininess);
                            mat.mainTextureOffset = Vector2.zero;
                        }
                    }
                }
                else
                {
                    surf.renderer.sharedMaterial.shader = WarbotModuleShader;
                    surf.renderer.material.SetTexture("_MainTex", tex);
                    surf.renderer.sharedMaterial.SetTexture("_BumpMap", Normal);

                    surf.renderer.sharedMaterial.SetFloat("_SpecPower", Shininess);
                    surf.renderer.sharedMaterial.mainTextureOffset = Vector2.zero;

                    surf.renderer.sharedMaterial.SetTexture("_TextureExplosion", texExp);
                }
                // A chassis prefab's animation is stopped right after loading.
                var animation = outObject.Obj.GetComponent<UnityEngine.Animation>();
                if (animation != null)
                    animation.Stop();
            }
            else if (type == TargetModule.Guns && type != null)
            {
                // Guns use the weapon explosion texture and set shininess through _Shininess,
                // while other slots use _SpecPower.
                surf.renderer.sharedMaterial.shader = WarbotModuleShader;
                surf.renderer.material.SetTexture("_MainTex", tex);
                surf.renderer.sharedMaterial.SetTexture("_BumpMap", Normal);
                surf.renderer.sharedMaterial.SetFloat("_Shininess", Shininess);
                surf.renderer.sharedMaterial.SetTexture("_TextureExplosion", texWExp);
            }
            else
            {
                surf.renderer.sharedMaterial.shader = WarbotModuleShader;

                surf.renderer.material.SetTexture("_MainTex", tex);
                surf.renderer.sharedMaterial.SetTexture("_BumpMap", Normal);
                surf.renderer.sharedMaterial.SetFloat("_SpecPower", Shininess);

                surf.renderer.sharedMaterial.SetTexture("_TextureExplosion", texExp);
            }
            // Reset so the caller can parent the module and zero its local transform without
            // leftovers from the prefab.
            wModel.transform.localScale = Vector3.one;
            wModel.transform.localPosition = Vector3.zero;
            return outObject;
        }

        /// <summary>
        /// Attaches one gun to the joint "weapon_&lt;nameJoint&gt;_root" found anywhere under
        /// parent, for example "weapon_H_root" for slot H, with case ignored. Returns an empty
        /// ModuleOut when the slot has no gun, the joint is missing (also when parent is null) or
        /// the model fails to load. Otherwise the gun sits on the joint with a reset local
        /// transform and is registered in wbctrl.Weapons under the letter.
        /// </summary>
        private static ModuleOut AddWeapon(string nameJoint, Model.GunModuleInstance gun, Transform parent, WarbotControl wbctrl, bool isLowPoly)
        {
            if (gun == null) return new ModuleOut();
            Transform joint = FindChildLowercase(parent, "weapon_" + nameJoint + "_root");
            if (joint == null)
            {
                UnityEngine.Debug.Log("Parent Joint : " + nameJoint + " = NULL");
                return new ModuleOut();
            }
            var modInfo = GetModule(GetModelIdByModuleId(gun.ModuleId), TargetModule.Guns, isLowPoly);
            var guns = modInfo.Obj;
            if (guns == null) return new ModuleOut();
            var guns_trans = guns.transform;

            guns_trans.parent = joint;
            guns_trans.localPosition = Vector3.zero;
            guns_trans.localScale = new Vector3(1f, 1f, 1f);
            guns_trans.localEulerAngles = new Vector3(0, 0, 0);
            wbctrl.Weapons[nameJoint] = guns_trans;
            return modInfo;
        }

        /// <summary>
        /// Builds a spinning preview of one module, fitted into a cube of edge size. An empty child
        /// named "offset" is created under parent first and is always returned; the module is added
        /// under it only when its static properties exist and its model loads. modelId is looked up
        /// as a module id, and the slot comes from the module type, so hands load their left
        /// variant.
        /// </summary>
        public static GameObject GetIconModule(string modelId, float size, Transform parent, bool isScheme = false)
        {
            GameObject icon = new GameObject();
            icon.name = "offset";
            icon.transform.parent = parent;
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero; 
            var moduleStaticProperties = StaticPropertiesItem.GetModule(modelId);
            // Without static properties for the id, the empty holder is returned.
            if (moduleStaticProperties == null) return icon;
            var modInfo = GetModule(GetModelIdByModuleId(modelId), ConvertMovuleTypeToTargetModule(moduleStaticProperties.ModuleType), false);
            var module = modInfo.Obj;
            if (module == null) return icon;
            modInfo.Obj.transform.parent = parent;

            // Scheme previews drop every texture and show the bare mesh in white with a mobile
            // bumped shader.
            if (isScheme)
            {
                foreach (var material in modInfo.Surf.renderer.materials)
                {
                    material.mainTexture = null;
                    material.SetColor("_Color", Color.white);
                    material.shader = Shader.Find("Mobile/Bumped Diffuse");
                }
            }
            // A plain mesh is measured by its renderer's world bounds. A skinned mesh has its
            // animation removed and its current pose baked into a temporary mesh, whose bounds are
            // in the mesh's own space.
            var meshFilter = modInfo.Surf.GetComponent<MeshFilter>();
            var skinnedMesh = modInfo.Surf.GetComponent<SkinnedMeshRenderer>();
            Bounds objBounds = new Bounds();
            if (meshFilter != null)
            {
                objBounds = modInfo.Surf.renderer.bounds;
            }
            if (skinnedMesh != null)
            {
                UnityEngine.Object.Destroy(module.GetComponent<Animation>());
                Mesh mesh = new Mesh();
                skinnedMesh.BakeMesh(mesh);
                objBounds = mesh.bounds;
            }
            // The uniform scale size divided by the longest side fits the model into the cube;
            // size 100 and bounds 2×4×1 give a scale of 25.
            var maxSide = Mathf.Max(new float[] { objBounds.size.x, objBounds.size.y, objBounds.size.z });


            module.transform.parent = icon.transform;
            module.transform.localScale = new Vector3(size / maxSide, size / maxSide, size / maxSide);
            // Shifting back by centre × scale puts the model's middle on the holder's origin; with
            // the scale of 25, bounds centred at (0,2,0) put the model at (0,-50,0).
            module.transform.localPosition = -new Vector3(objBounds.center.x * module.transform.localScale.x, objBounds.center.y * module.transform.localScale.y, objBounds.center.z * module.transform.localScale.z);
            // The spin sits on the holder, so the model turns about the holder's origin, where the
            // centring put its middle.
            var spin = icon.AddComponent<Spin>();
            spin.rotationsPerSecond = SpinIconPerSecond;
            // NGUI sets the layer recursively, so the preview and its holder share the parent's
            // layer and cameras that cull by layer treat them like the parent.
            NGUITools.SetLayer(module, parent.gameObject.layer);
            NGUITools.SetLayer(icon, parent.gameObject.layer);
            return icon;
        }
        /// <summary>
        /// Builds a preview of a whole warbot under a new "offset" holder. The bot is built in icon
        /// mode (low-poly guns, no shield or HUD), loses its WarbotControl, is measured with
        /// GetBounds, and is placed under the holder. Afterwards every box collider on it is
        /// removed, so the preview carries no physics colliders. The holder is returned even when
        /// the bot could not be built.
        /// </summary>
        public static GameObject GetIconWarbot(Warbot warbot, float size, Transform parent, bool isBig = false)
        {
            // Reference height for fitting; the fitted scale is 0.3 × 150 / height, that is 45
            // divided by the bot's measured height.
            int sizeIcon = 150;
            
            var warbotObject = GetWarbot(warbot, true);
            GameObject icon = new GameObject();
            icon.transform.parent = parent;
            icon.name = "offset";
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero;


            if (warbotObject == null)
            {
                return icon;
            }
            // Destroy is deferred to the end of the frame, so the control is still present during
            // the rest of this call.
            UnityEngine.Object.Destroy(warbotObject.GetComponent<WarbotControl>());
            var bounds = GetBounds(warbotObject);


            warbotObject.transform.parent = icon.transform;
            // GetBounds always returns a collider, so this branch is taken whenever the structure
            // control exists, which GetWarbot adds.
            if (bounds != null && warbotObject.GetComponent<WarbotStructureControl>() != null)
            {
                #region ReSize
                float maxMesh = Mathf.Max(bounds.size.y, 0);

                if (isBig)
                {
                    warbotObject.transform.localScale = new Vector3(0.3f * sizeIcon / maxMesh, 0.3f * sizeIcon / maxMesh, 0.3f * sizeIcon / maxMesh);
                    warbotObject.transform.localPosition = Vector3.zero;
                }
                else
                {
                    warbotObject.transform.localScale = new Vector3(0.3f * sizeIcon / maxMesh, 0.3f * sizeIcon / maxMesh, 0.3f * sizeIcon / maxMesh);
                    // Normal icons are shifted down by (centre.y + size.y) × scale; height 3 and
                    // centre 1.5 give scale 15 and y = -67.5. Big icons stay at the holder's
                    // origin.
                    warbotObject.transform.localPosition = -new Vector3(0, (bounds.center.y + bounds.size.y) * warbotObject.transform.localScale.y, 0);
                }
                #endregion
            }
            else
            {
                warbotObject.transform.localPosition = Vector3.zero;
                warbotObject.transform.localScale = (warbotObject.transform.localScale * 0.25f);
            }

            // The final scale is always size on every axis and replaces the fitted scale set
            // above; only the position offset keeps the fitted value.
            warbotObject.transform.localScale = new Vector3(size, size, size);

            // Removes the root collider GetBounds added. The loop below also removes the colliders
            // it put on each part surface, and inactive ones too, since inactive children are
            // included.
            UnityEngine.Object.Destroy(bounds);
            var colliders = warbotObject.GetComponentsInChildren<BoxCollider>(true);
            foreach (var co in colliders)
            {
                GameObject.Destroy(co);
            }
            // NGUI sets the layer on the whole bot, so it is drawn by whichever camera renders the
            // parent's layer.
            NGUITools.SetLayer(warbotObject, parent.gameObject.layer);
            return icon;
        }

        /// <summary>
        /// Guesses a slot from substrings of an id, tested in this order: "_chasis_", "_base_",
        /// "_arm_", "_scan_". The first match wins, arms always map to LeftHand, and an id
        /// containing none is treated as a gun.
        /// </summary>
        public static TargetModule GetType(string id)
        {
            if (id.Contains("_chasis_"))
            {
                return TargetModule.Chasis;
            }
            if (id.Contains("_base_"))
            {
                return TargetModule.Body;
            }
            if (id.Contains("_arm_"))
            {
                return TargetModule.LeftHand;
            }
            if (id.Contains("_scan_"))
            {
                return TargetModule.Scanner;
            }
            return TargetModule.Guns;
        }
        #endregion
        #region Find

        /// <summary>
        /// Lowercased target name for the current search, kept in a static field so the recursive
        /// helper can read it; each FindChildLowercase call overwrites it.
        /// </summary>
        private static string _lowName = String.Empty;

        /// <summary>
        /// Case-insensitive search for a descendant by name; trans itself is never tested. A null
        /// start returns null, so callers can chain lookups on parts that may be missing.
        /// </summary>
        public static Transform FindChildLowercase(Transform trans, string name)
        {
            if (trans == null)
            {
                return null;
            }
            _lowName = name.ToLower();
            return FindChildLowercase_recursive(trans);
        }
        /// <summary>
        /// Searches depth-first: each child is compared, then its whole subtree is searched before
        /// the next sibling. With two matches, the one under the earlier child wins even if it sits
        /// deeper.
        /// </summary>
        private static Transform FindChildLowercase_recursive(Transform trans)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform child = trans.GetChild(i);
                if (child.name.ToLower().Equals(_lowName))
                {
                    return child;
                }
                child = FindChildLowercase_recursive(child);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns trans itself when it has a renderer. Otherwise it returns the first renderer
        /// found depth-first, each child checked before its subtree, or null when none exists or
        /// trans is null.
        /// </summary>
        public static Transform FindFirstChildRenderer(Transform trans)
        {
            if (trans == null)
            {
                return null;
            }
            if (trans.renderer != null)
            {
                return trans;
            }
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform child = trans.GetChild(i);
                if (child.renderer != null)
                {
                    return child;
                }
                child = FindFirstChildRenderer(child);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Destroys the first descendant with this name, ignoring case, and reports whether one was
        /// found. Destroy takes effect at the end of the frame, so the child can still be found
        /// until then.
        /// </summary>
        public static bool DestroyByName(Transform trans, string name)
        {
            Transform child = FindChildLowercase(trans, name);
            if (child != null)
            {
                UnityEngine.Object.Destroy(child.gameObject);
                return true;
            }
            return false;
        }
        #endregion

        #region NPC AI
        #region Intergender_function
        /// <summary>
        /// Asynchronous creature build. It adds an AborigineAbstractFactory next to the service
        /// object's GameObjectAbstractFactory, hands it the start state and registers OnCompleted;
        /// it does nothing without that factory.
        /// </summary>
        public static void CreateAborigine(AborigineStartState aborigine, Action<GameObject> OnCompleted)
        {
            var goFact = Context.ServiceGO.GetComponent<IFactory.GameObjectAbstractFactory>();
            if (goFact == null)
                return;
            IFactory.IAbstractFactory aborigineFact;
            aborigineFact = goFact.gameObject.AddComponent<IFactory.AborigineAbstractFactory>();
            if (aborigineFact == null)
                return;
            aborigineFact.Create(aborigine);
            goFact.AddNewObject(aborigineFact, OnCompleted);
        }
        
        /// <summary>
        /// Asynchronous load of any resource path. Here the callback goes to the loader's Create
        /// call, and the loader is registered with the factory without one.
        /// </summary>
        public static void AsyncLoadingObject(string path, Action<UnityEngine.Object> OnCompleted)
        {
            var goFact = Context.ServiceGO.GetComponent<IFactory.GameObjectAbstractFactory>();
            if (goFact == null)
                return;
            IFactory.IAbstractObject objectFact;
            objectFact = goFact.gameObject.AddComponent<IFactory.IAbstractObject>();
            if (objectFact == null)
                return;
            objectFact.Create(path, OnCompleted);
            goFact.AddNewObject(objectFact);
        }

        #endregion
        #region NewAbstract

        /// <summary>
        /// Builds a native creature synchronously. race and kind are cast to their enums and give
        /// the folder and file names "&lt;race&gt;_&lt;kind&gt;_1", and the prefab is instantiated
        /// and skinned with the character shader. Textures come per map region from XML or by
        /// naming convention. The creature then gets a behaviour component, an AborigineControl, a
        /// hidden marker, a sphere collider and, for three kinds, an extra model.
        /// </summary>
        public static GameObject GetAborigine(int race, int kind, int danger, AborigineLifePhase lifePhase)
        {

            AborigineRace abo_iRace = (AborigineRace)race;
            AborigineKind abo_iKind = (AborigineKind)kind;

            string abo_Race = String.Empty;
            Vector3 structOffset = Vector3.one;
            // Any race value outside these six throws ArgumentOutOfRangeException.
            switch (abo_iRace)
            {
                case AborigineRace.ШИСС:
                    {
                        abo_Race = "shiss";
                        break;
                    }
                case AborigineRace.ВАРАС:
                    {
                        abo_Race = "varas";
                        break;
                    }
                case AborigineRace.ЛОНАГ:
                    {
                        abo_Race = "lonag";
                        break;
                    }
                case AborigineRace.НАСЕКОМОЕ:
                    {
                        abo_Race = "insect";
                        break;
                    }
                case AborigineRace.ЖИВОТНЫЕ:
                    {
                        abo_Race = "animal";
                        break;
                    }
                case AborigineRace.ГУМАНОИД:
                    {
                        abo_Race = "humanoid";
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // The kind's enum name, lowercased, so HEAVY_BOT_INFECTION becomes
            // "heavy_bot_infection"; a number with no enum name gives its digits. With race ВАРАС
            // and kind SCOUT the prefab path is
            // "Characters/npc/race/varas/varas_scout_1/varas_scout_1", since the level suffix is
            // always "_1".
            string abo_Kind = abo_iKind.ToString().ToLower();
            string abo_level = "_1";

            GameObject abo;
            // A load or instantiate that throws is caught here; the full path is logged and null
            // is returned.
            try
            {
                abo =
                    (GameObject)
                    UnityEngine.Object.Instantiate(
                        Resources.Load("Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" +
                                       abo_Race + "_" + abo_Kind + abo_level));
            }
            catch (Exception)
            {
                Log.Error("id=Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" + abo_Race + "_" + abo_Kind + abo_level);
                return null;
            }
            if (abo == null)
            {
                Log.Debug("BOT = NULL id=npc/race/" + abo_Race + "/" + abo_Kind + abo_level);
            }
            
            Transform aboTrans = abo.transform;
            aboTrans.localScale = structOffset;

            // Texture paths come from the XML entry for this model and the current scene's region.
            // An empty path falls back to the model's own "textures" folder, using "<model>_uv"
            // and "<model>_nrm".
            AborigineTexture texInfo = AboriginesTextureXML.Get(abo_Race + "_" + abo_Kind + abo_level);
            String pathUV = String.Empty;
            String pathNRM = String.Empty;
            if (texInfo != null)
            {
                AborigineTexturesRegion reg = texInfo.GetTextures(CreateScene.Instance.MapRegionType.ToString());
                pathUV = reg.PathUV;
                pathNRM = reg.PathNRM;
            }
            if (String.IsNullOrEmpty(pathUV))
            {
                pathUV = "Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level +
                                 "/textures/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "uv";
            }
            if (String.IsNullOrEmpty(pathNRM))
            {
                pathNRM = "Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level +
                                 "/textures/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "nrm";
            }
            var tex_UV = (Texture2D)Resources.Load(pathUV);
            Texture2D tex_Normal = null; 
            // The normal map is loaded only when an XML entry exists and does not set UnUseNRM, so
            // a model without an entry gets no normal map even if the conventional file exists.
            if (texInfo != null && !texInfo.UnUseNRM)
                tex_Normal = (Texture2D)Resources.Load(pathNRM);
            
            if (tex_UV == null)
            {
                Debug.LogError("Can't loading texture := " + pathUV + " modelId := " + abo_Race + "_" + abo_Kind + abo_level);
            }
            // A missing normal map is reported only when one was expected.
            if (tex_Normal == null && texInfo != null && !texInfo.UnUseNRM)
            {
                Debug.LogError("Can't loading normal map texture := " + pathNRM + " modelId := " + abo_Race + "_" + abo_Kind + abo_level);
            }           
            // The skin must be a child named "body" (any case). The null is logged, and the lines
            // below that use it are skipped.
            Transform aboSurf = FindChildLowercase(aboTrans, "body");
            if (tex_UV == null || aboSurf == null)
            {
                Log.Debug("tex = NULL or surf = NULL id=Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/textures/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "uv");
            }
            
            if (aboSurf != null)
            {
                aboSurf.renderer.sharedMaterial.shader = CharacterShader;
                aboSurf.renderer.sharedMaterial.SetTexture("_MainTex", tex_UV);
            }
            if (tex_Normal != null && aboSurf != null)
            {
                aboSurf.renderer.sharedMaterial.SetTexture("_BumpMap", tex_Normal);
            }

            // The behaviour type comes from a map keyed by race and kind; pairs not in the map get
            // CommonAborigine.
            Type behaviourType;
            if (BehaviourFact.BahaviourMap.TryGetValue(GetKeyAnimationObject.Get(abo_iRace, abo_iKind), out behaviourType))
            {
                abo.AddComponent(behaviourType);
            }
            else
            {
                abo.AddComponent<CommonAborigine>();
            }
            // The same model id goes to the creature's BaseAborigineAnimation and to its control.
            abo.GetComponent<BaseAborigineAnimation>().ModelId = abo_Race + "_" + abo_Kind + abo_level;
            AborigineControl contro = abo.AddComponent<AborigineControl>();
            contro.ModelId = abo_Race + "_" + abo_Kind + abo_level;
            contro.CurrentLifePhase = lifePhase;
            contro.Danger = (DangerType) danger;
            contro.GameCamera = GameCamera;
            contro.UiCamera = UiCamera;
            contro.Race = abo_iRace;
            contro.Kind = abo_iKind;
            // Bosses get the boss ring texture and all others the enemy ring; the marker starts
            // hidden and is handed to the control.
            GameObject marker = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Models/AborigineMarkerPlane"));
            marker.transform.parent = aboTrans;
            marker.transform.localPosition = new Vector3(0, 0.1f, 0);
            marker.transform.localScale = Vector3.one * 2;
            if (contro.Danger == DangerType.BOSS)
            {
                marker.renderer.material.SetTexture("_MainTex", Resources.Load("Objects/Textures/round_boss") as Texture);
            }
            else
            {
                marker.renderer.material.SetTexture("_MainTex", Resources.Load("Objects/Textures/round_enemy") as Texture);              
            }
            contro.Marker = marker;
            marker.SetActive(false);         
            if (aboSurf != null)
            {
                // The render control and the surface list receive the body; extra parts added
                // below are appended to the same list.
                var renderObject = aboSurf.gameObject.AddComponent<AborigineRenderControl>();
                renderObject.Ctrl = contro;
                renderObject.gameCam = GameCamera;
                contro.SurfsAbo.Add(aboSurf);
            }
            // Same hit sphere as a warbot: radius 1.5, centred one unit up.
            SphereCollider coll = abo.AddComponent<SphereCollider>();
            coll.radius = 1.5f;
            coll.center = new Vector3(0, 1, 0);

            // Only TRANSPORT, TURRET and HEAVY_BOT_INFECTION add a second model, the "<model>_add"
            // prefab from the creature's folder; every other kind ends here unchanged.
            switch (abo_iKind)
            {
                case AborigineKind.SOLDIER:
                    break;
                case AborigineKind.SCOUT:
                    break;
                case AborigineKind.SUPPORT:
                    break;
                case AborigineKind.TUN:
                    break;
                case AborigineKind.BRAHUS:
                    break;
                case AborigineKind.MENOS:
                    break;
                case AborigineKind.KHENAD:
                    break;
                case AborigineKind.SINER:
                    break;
                case AborigineKind.COMMANDER:
                    break;
                case AborigineKind.TRANSPORT:
                    {
                        // For TRANSPORT, the extra model is named "egg", textured from
                        // "<model>_add_uv" and "_add_nrm", and sits at the creature's origin. Its
                        // renderer must be a child named "egg_mesh1".
                        GameObject egg = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "add"));
                        egg.name = "egg";
                        var egg_uv = (Texture2D)Resources.Load("Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" + "textures/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "add" + "_uv");
                        var egg_nrm = (Texture2D)Resources.Load("Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" + "textures/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "add" + "_nrm");
                        var egg_surf = FindChildLowercase(egg.transform, "egg_mesh1");
                        egg_surf.renderer.sharedMaterial.shader = CharacterShader;
                        if (egg_uv != null)
                        {
                            egg_surf.renderer.sharedMaterial.SetTexture("_MainTex", egg_uv);
                        }
                        if (egg_nrm != null)
                        {
                            egg_surf.renderer.sharedMaterial.SetTexture("_BumpMap", egg_nrm);
                        }
                        contro.SurfsAbo.Add(egg.transform);
                        egg.transform.parent = aboTrans;
                        egg.transform.localPosition = Vector3.zero;
                    }
                    break;
                case AborigineKind.TURRET:
                    {
                        // For TURRET, the extra "ground" model reuses the creature's own texture
                        // paths and the same normal-map rule, sits at the creature's origin, and
                        // has rotation frozen on all three axes.
                        GameObject ground = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "add"));

                        var ground_uv = (Texture2D)Resources.Load(pathUV);
                        Texture2D ground_nrm = null;
                        if (texInfo != null && !texInfo.UnUseNRM)
                            ground_nrm = (Texture2D)Resources.Load(pathNRM);
                        ground.name = "ground";

                        contro.SurfsAbo.Add(ground.transform);
                        Transform grnd_surf = FindFirstChildRenderer(ground.transform);
                        grnd_surf.renderer.sharedMaterial.shader = CharacterShader;
                        if (ground_uv != null)
                        {
                            grnd_surf.renderer.sharedMaterial.SetTexture("_MainTex", ground_uv);
                        }
                        if (ground_nrm != null)
                        {
                            grnd_surf.renderer.sharedMaterial.SetTexture("_BumpMap", ground_nrm);
                        }
                        ground.transform.parent = aboTrans;
                        ground.transform.localPosition = Vector3.zero;
                        ground.AddComponent<FreezeRotation>().SetFreeze(true, true, true);
                    }
                    break;
                case AborigineKind.GEKTOSHISS:
                    break;
                case AborigineKind.HEAVY_BOT_INFECTION:
                    {
                        // For HEAVY_BOT_INFECTION, the extra model hangs on the creature's "back"
                        // joint, 5.85 units below it, and is textured from "<model>_add_uv" and
                        // "_add_nrm".
                        GameObject bag = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "add"));
                        var infect_uv = (Texture2D)Resources.Load("Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" + "textures/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "add" + "_uv");
                        var infect_nrm = (Texture2D)Resources.Load("Characters/npc/race/" + abo_Race + "/" + abo_Race + "_" + abo_Kind + abo_level + "/" + "textures/" + abo_Race + "_" + abo_Kind + abo_level + "_" + "add" + "_nrm");

                        contro.SurfsAbo.Add(bag.transform);
                        Transform dischel_surf = FindFirstChildRenderer(bag.transform);
                        dischel_surf.renderer.sharedMaterial.shader = CharacterShader;
                        if (infect_uv != null)
                        {
                            dischel_surf.renderer.sharedMaterial.SetTexture("_MainTex", infect_uv);
                        }
                        if (infect_nrm != null)
                        {
                            dischel_surf.renderer.sharedMaterial.SetTexture("_BumpMap", infect_nrm);
                        }
                        Transform bagTransform = FindChildLowercase(contro.transform, "back");
                        bag.transform.parent = bagTransform;
                        bag.transform.localPosition = new Vector3(0, -5.85f, 0);

                    }
                    break;
                default:
                    break;
            }


            return abo;
        }

        /// <summary>
        /// Builds a rig from the "shaft" model entry. It gets a burn shader, diffuse, normal and
        /// burn textures, a RigControl holding transform, animation and material, a hidden marker,
        /// and a HUD text that follows the rig root.
        /// </summary>
        public static GameObject GetRig(string rigName)
        {
            ModelInfo modelInfo = ModelInformation.GetModelById("shaft");

            GameObject rig = (GameObject) UnityEngine.Object.Instantiate(Resources.Load(modelInfo.Path));
            var tex = Resources.Load(modelInfo.PathDiffuse) as Texture2D;
            var nrm = Resources.Load(modelInfo.PathNormals) as Texture2D;
            // The burn map is a file named "fbm" in the same folder as the diffuse texture, so
            // "a/b/rig_uv" gives "a/b/fbm"; a path without a slash gives just "fbm".
            var fbm = Resources.Load(modelInfo.PathDiffuse.Remove(modelInfo.PathDiffuse.LastIndexOf("/")+1) + "fbm") as Texture2D;
            Transform rig_trans = rig.transform;
            // The skinned surface is a child named "rig" or, failing that, "mining_tower".
            Transform rig_surf = FindChildLowercase(rig_trans, "rig");
            if (rig_surf == null)
            {
                rig_surf = FindChildLowercase(rig_trans, "mining_tower");
            }
            rig_surf.GetComponent<SkinnedMeshRenderer>().material.shader = Shader.Find("Warbot/Burn");
            rig_surf.renderer.material.SetTexture("_MainTex", tex);
            if (nrm != null)
            {
                rig_surf.renderer.sharedMaterial.SetTexture("_BumpMap", nrm);
            }
            if (fbm != null)
            {
                rig_surf.renderer.sharedMaterial.SetTexture("_BurnMap", fbm);
            }
            var control = rig.AddComponent<RigControl>();
            control.CashTrans = rig.transform;
            control.anim_control = rig.animation;
            control.Mat = rig_surf.renderer.material;
            control.IdModel = modelInfo.Id;

            var marker = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Models/WarbotMarkerPlane"));
            marker.transform.parent = rig_trans;
            marker.transform.localPosition = new Vector3(0, 0.1f, 0);
            marker.renderer.sharedMaterial.SetTexture("_MainTex", Resources.Load("Objects/Textures/round_robot") as Texture);
            marker.SetActive(false);
            control.Marker = marker;

            // The HUD is created under the shared HUD root from "RIGHUDText" and follows the rig
            // root with both cameras.
            var robot_hud = NGUITools.AddChild(HUDRoot.go, (GameObject)Resources.Load("RIGHUDText"));
            var hud_follow = robot_hud.GetComponent<UIFollowTarget>();
            hud_follow.target = rig_trans;
            hud_follow.gameCamera = GameCamera;
            hud_follow.uiCamera = UiCamera;
            control.HUD = hud_follow.HudGo.GetComponent<HUDText>();
            control.HUDFollow = hud_follow;
            return rig;
        }

        #endregion
        #endregion
        #region My

        /// <summary>
        /// Builds one terrain tile under a new object named after the file. Characters 4 and 5 of
        /// the file name are the tile number, which picks the mesh, the textures and an optional
        /// rock or pit overlay; the textures use the region's prefix. Returns null for a null tile,
        /// a non-numeric tile number, or a missing or material-less mesh.
        /// </summary>
        public static GameObject GetTile(Tile tile, MapRegionType region)
        {
            GameObject myObject;
            GameObject myPit;
            GameObject myTerrain;

            InitShader();

            if (tile == null) { return null; }
            myTerrain = new GameObject(tile.FileName);
            // Static flags are set only when optimisation is on.
            if (Context.IsOptimization)
            {
                myTerrain.isStatic = true;//for pre render planes
            }

            // Substring needs at least six characters, so a shorter file name throws here.
            // Characters "17" at index 4 give tile 17, and "07" gives 7.
            string tileSubStr = tile.FileName.Substring(4, 2);
            int NumberTile = 0;
            if (!int.TryParse(tileSubStr, out NumberTile))
            {
                return null;
            }

            bool IsMountainTile = mount_tile.Any(i => i == NumberTile);
            bool IsPitTile = pit_tile.Any(i => i == NumberTile);

            String NameMesh = String.Empty;
            String NamePit = String.Empty;
            String NameTexDif = String.Empty;
            String NameTexNormals = String.Empty;
            String NameTexMnDif = String.Empty;
            String NameTexMnDifNrm = String.Empty;
            // Name of the base mesh object; it stays "Horizontal" unless tile 15 (Rock) or tile 22
            // or 32 (Pit) changes it.
            string StaticMountanName = "Horizontal";
            bool IsTileNRM = true;
            #region IFMountanTile "Pit" "Rock"
            // A mountain tile such as 17 gets a flat "horizontal_tile" base plus the overlay
            // "mountain_tile17_" followed by tile.Rotate, with horizontal textures on the base and
            // mountain textures on the overlay.
            if (IsMountainTile)
            {
                NameMesh = "horizontal_tile";
                NamePit = "mountain_tile" + NumberTile.ToString("D2") + "_" + tile.Rotate;

                NameTexDif = GetTextureRegion(region) + "_horizontal_tile_uv";
                NameTexNormals = GetTextureRegion(region) + "_horizontal_tile_nrm";

                NameTexMnDif = GetTextureRegion(region) + "_mountain_tile_uv";
                NameTexMnDifNrm = GetTextureRegion(region) + "_mountain_tile_nrm";
            }
                #endregion
                #region IFPitTile "Pit"
            else if (IsPitTile)
            {
                // A pit tile such as 25 gets the base "tile25_" plus Rotate and the overlay
                // "pit_tile25_" plus Rotate, with horizontal textures on the base and pit textures
                // on the overlay. Rotate only chooses the prefab variant; pit tiles are not turned
                // here.
                NameMesh = "tile" + NumberTile.ToString("D2") + "_" + tile.Rotate;
                NamePit = "pit_tile" + NumberTile.ToString("D2") + "_" + tile.Rotate;

                NameTexDif = GetTextureRegion(region) + "_horizontal_tile_uv";
                NameTexNormals = GetTextureRegion(region) + "_horizontal_tile_nrm";

                NameTexMnDif = GetTextureRegion(region) + "_pit_tile_uv";
                NameTexMnDifNrm = GetTextureRegion(region) + "_pit_tile_nrm";
            }
                #endregion
                #region NewTile15|Patterns32
            else if ((NumberTile == 15) ||
                     (NumberTile == 22) ||
                     (NumberTile == 32))
            {
                // Tiles 15, 22 and 32 have one variant, "tileNN_0". Tile 15 uses mountain textures
                // with normals; 22 and 32 use only the pit diffuse texture and therefore the plain
                // diffuse shader.
                NameMesh = "tile" + NumberTile.ToString("D2") + "_0";
                if (NumberTile == 15)
                {
                    NameTexDif = GetTextureRegion(region) + "_mountain_tile_uv";
                    NameTexNormals = GetTextureRegion(region) + "_mountain_tile_nrm";
                    StaticMountanName = "Rock";
                }
                else
                {
                    NameTexDif = GetTextureRegion(region) + "_pit_tile_uv";
                    IsTileNRM = false;
                    StaticMountanName = "Pit";

                }
            }
                #endregion
                #region IFDifferentModels
            else
            {
                // Other tiles up to 12 share the flat mesh, while higher ones such as 33 load
                // "tile33_" plus Rotate. All of them use horizontal textures.
                if (NumberTile <= 12)
                {
                    NameMesh = "horizontal_tile";
                }
                else
                {
                    NameMesh = "tile" + NumberTile.ToString("D2") + "_" + tile.Rotate;
                }
                NameTexDif = GetTextureRegion(region) + "_horizontal_tile_uv";
                NameTexNormals = GetTextureRegion(region) + "_horizontal_tile_nrm";
            }
            #endregion

            // Meshes and overlays come from "Characters/Terrain/", textures from its "textures"
            // subfolder.
            UnityEngine.Object load_object = Resources.Load("Characters/Terrain/" + NameMesh);
            if (load_object == null)
            {
                return null;
            }
            myObject = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("Characters/Terrain/" + NameMesh));
            myObject.name = StaticMountanName;
            myPit = null;
            myObject.transform.parent = myTerrain.transform;
            myObject.transform.position = Vector3.zero;
            myObject.transform.localScale = Vector3.one;
            if (Context.IsOptimization)
            {
                myObject.isStatic = true;//for pre render planes
            }

            // The tile material is shared, so the shader, shininess and textures set here apply to
            // every object using that material.
            Transform myMesh = FindFirstChildRenderer(myObject.transform);
            if (myMesh != null)
            {
                var shader = BumpedDiffuseShader;
                if (!IsTileNRM)
                {
                    shader = DiffuseShader;
                }
                if (myMesh.renderer != null && myMesh.renderer.sharedMaterial != null)
                {
                    myMesh.renderer.sharedMaterial.shader = shader;
                }
                else
                {
                    UnityEngine.Debug.LogError("Tile is Null := " + NameMesh);
                    return null;
                }
                // Arctic tiles get _Shininess 0.6.
                if (region == MapRegionType.АРКТИКА)
                {
                    myMesh.renderer.sharedMaterial.SetFloat("_Shininess", 0.6f);
                }
                myMesh.renderer.sharedMaterial.mainTexture = Resources.Load("Characters/Terrain/textures/" + NameTexDif) as Texture2D;
                if (IsTileNRM)
                {
                    myMesh.renderer.sharedMaterial.SetTexture("_BumpMap", Resources.Load("Characters/Terrain/textures/" + NameTexNormals) as Texture2D);
                }
            }
            // The overlay always uses the bumped shader with both its mountain or pit textures,
            // and is named "Rock" or "Pit".
            if (IsMountainTile || IsPitTile)
            {
                myPit = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("Characters/Terrain/" + NamePit));
                myPit.transform.parent = myTerrain.transform;
                myPit.transform.position = Vector3.zero;
                myPit.transform.localScale = Vector3.one;
                if (Context.IsOptimization)
                {
                    myPit.isStatic = true;//for pre render planes
                }
                if (IsMountainTile)
                {
                    myPit.name = "Rock";
                }
                else
                {
                    myPit.name = "Pit";
                }
                myMesh = FindFirstChildRenderer(myPit.transform);
                if (myMesh != null)
                {
                    myMesh.renderer.sharedMaterial.shader = BumpedDiffuseShader;
                    if (region == MapRegionType.АРКТИКА)
                    {
                        myMesh.renderer.sharedMaterial.SetFloat("_Shininess", 0.6f);
                    }
                    myMesh.renderer.sharedMaterial.mainTexture = Resources.Load("Characters/Terrain/textures/" + NameTexMnDif) as Texture2D;
                    myMesh.renderer.sharedMaterial.SetTexture("_BumpMap", Resources.Load("Characters/Terrain/textures/" + NameTexMnDifNrm) as Texture2D);
                }
            }
            // For mountain tiles the root turns by Rotate and each mesh by -Rotate, so the meshes
            // keep their unturned orientation in the world; Rotate 90 gives 90 on the root and -90
            // on the children.
            if (IsMountainTile)
            {
                myTerrain.transform.localEulerAngles = new Vector3(0, (float)tile.Rotate, 0);
                myObject.transform.localEulerAngles = new Vector3(0, 0 - (float)tile.Rotate, 0);
                if (myPit != null)
                {
                    myPit.transform.localEulerAngles = new Vector3(0, 0 - (float)tile.Rotate, 0);
                }
            }
            return myTerrain;
        }

        /// <summary>
        /// Texture prefix for a region: ДЖУНГЛИ and ЛЕС share "jungle", АРКТИКА gives "arctic", and
        /// anything else gives "desert".
        /// </summary>
        public static string GetTextureRegion(MapRegionType type)
        {
            if (type == MapRegionType.ДЖУНГЛИ || type == MapRegionType.ЛЕС)
            {
                return "jungle";
            }
            if (type == MapRegionType.АРКТИКА)
            {
                return "arctic";
            }
            return "desert";
        }
        #endregion

        #region Boxes drop and spawn

        /// <summary>
        /// Spawns a drop box for a bonus and returns its DropBoxControl. Start-of-mission spawns
        /// pick a chest size by item count, while other boxes pick a model by bonus type, with
        /// resources showing gas or ore. The box is placed at the bonus position with a random yaw
        /// and parented under the scene's box container.
        /// </summary>
        public static DropBoxControl GetDropBox(BonusBox dropBox, int countItems)
        {
            GameObject dbox = null;

            if (dropBox.CreateType == BonusBoxCreateType.MISSION_START_SPAWN)
            {
                // Chest size is small for fewer than 4 items, medium for 4 to 6, and big for 7 or
                // more; 5 items give the medium chest.
                if (countItems < 4)
                    dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Models/Drop/smallchest") as GameObject);
                else if (countItems < 7)
                    dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Models/Drop/medchest") as GameObject);
                else
                    dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Models/Drop/bigchest") as GameObject);
            }
            else if (dropBox.Type.HasValue)
                switch (dropBox.Type.Value)
                {
                    case BonusBoxType.RESOURCES:
                        // The gas model appears only when gas strictly exceeds ore, so a tie shows
                        // the ore model. Resource drops also get the "ENERGY_SPHERE" sound.
                        bool isGas = dropBox.Ore < dropBox.Gas;
                        dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(isGas ? "IGSoft_Resources/Projects/1 Project/Drop/drop_01" : "IGSoft_Resources/Projects/1 Project/Drop/drop_01_ore") as GameObject);
                        NewSoundManager.SoundsManager.Instance.AddSound(dbox, "ENERGY_SPHERE", 0, 1);
                        break;
                    case BonusBoxType.MODULES:
                        dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("IGSoft_Resources/Projects/1 Project/Drop/bonusbox") as GameObject);
                        break;
                    case BonusBoxType.IMPACTS:
                        dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("IGSoft_Resources/Projects/1 Project/Drop/bonusbox") as GameObject);
                        break;
                    case BonusBoxType.PREMIUM_CONTENT:
                        dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("IGSoft_Resources/Projects/1 Project/Drop/bonusbox") as GameObject);
                        break;
                    default:
                        dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("IGSoft_Resources/Projects/1 Project/Drop/bonusbox") as GameObject);
                        break;
                }
            else
                dbox = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("IGSoft_Resources/Projects/1 Project/Drop/bonusbox") as GameObject);
            DropBoxControl control = dbox.AddComponent<DropBoxControl>();
            // The prefab's own height is passed on as y. Position and yaw are set before
            // parenting, and setting the parent keeps the world position, so the bonus position
            // ends up in world space.
            dbox.transform.localPosition = dropBox.Position.ToVector2().ToVector3(dbox.transform.localPosition.y);
            dbox.transform.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0);
            dbox.transform.parent = CreateScene.Instance.pBoxes;
             
            return control;
        }
        #endregion

        #region Impacts
        /// <summary>
        /// Like GetIconModule but for impact items. An "offset" holder under parent is always
        /// returned, and the impact model is added to it fitted to size, centred and spinning when
        /// it loads. Only the normal map is applied.
        /// </summary>
        public static GameObject GetIconImpact(string id, float size, Transform parent, bool isScheme = false)
        {
            Debug.Log("get impact model id=" + id);
            GameObject icon = new GameObject();
            icon.name = "offset";
            icon.transform.parent = parent;
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero; 

            var impactStaticProperties = StaticPropertiesItem.GetImpact(id);
            if (impactStaticProperties != null && impactStaticProperties.ModelInfo != null)
            {               
                    var load_object = Resources.Load(impactStaticProperties.ModelInfo.Path);
                    if (load_object != null)
                    {
                        var impactModel = (GameObject)UnityEngine.Object.Instantiate(load_object);

                        var surf = FindFirstChildRenderer(impactModel.transform);
                        if (surf != null)
                        {
                            Bounds objBounds = surf.renderer.bounds;
                            var maxSide = Mathf.Max(new float[] { objBounds.size.x, objBounds.size.y, objBounds.size.z });
                            impactModel.transform.parent = icon.transform;
                            // Same fit as for modules: scale is size divided by the longest side,
                            // shifted back by centre × scale.
                            impactModel.transform.localScale = new Vector3(size / maxSide, size / maxSide, size / maxSide);
                            impactModel.transform.localPosition = -new Vector3(objBounds.center.x * impactModel.transform.localScale.x, objBounds.center.y * impactModel.transform.localScale.y, objBounds.center.z * impactModel.transform.localScale.z);

                            var tex_Normal = Resources.Load(impactStaticProperties.ModelInfo.PathNormals) as Texture2D;
                            if (tex_Normal != null)
                            {
                                surf.renderer.sharedMaterial.SetTexture("_BumpMap", tex_Normal);
                            }
                            else if (Context.ServiceGO != null)
                            {
                                Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't have impact texture model path=" + impactStaticProperties.ModelInfo.PathNormals + " modelId=" + impactStaticProperties.ModelInfo.Id);
                            }
                        }

                        // The spin is added only when the model loaded, but the holder's layer is
                        // set in every case.
                        var spin = icon.AddComponent<Spin>();
                        spin.rotationsPerSecond = SpinIconPerSecond;
                        NGUITools.SetLayer(impactModel, parent.gameObject.layer);
                    } else
                    {
                        if (Context.ServiceGO != null)
                        {
                            Context.ServiceGO.GetComponent<SendLogFromServer>().SendLogToServer("Client don't have impact model path=" + impactStaticProperties.ModelInfo.Path + " modelId=" + impactStaticProperties.ModelInfo.Id);
                        }
                    }
            }
            NGUITools.SetLayer(icon, parent.gameObject.layer);
            return icon;
        }
        #endregion

        /// <summary>
        /// Adds a tiny box collider to the root and measures the warbot through its structure
        /// control. The chassis surface gets a box collider and grows the measured box, plain
        /// meshes by collider bounds and skinned ones by a baked mesh; the returned collider takes
        /// that root-plus-chassis box. Every other recorded part surface also receives a box
        /// collider while boundTemps grows, and GetIconWarbot later removes all of them.
        /// </summary>
        public static BoxCollider GetBounds(GameObject GO)
        {

            BoxCollider bounds;
            bounds = GO.AddComponent<BoxCollider>();
            Transform go_trans = GO.transform;

            // Starting with a near-zero box makes the measured box begin at the root's position.
            bounds.size = new Vector3(0.01f, 0.01f, 0.01f);

            Bounds boundTemps = bounds.bounds;
            Bounds boundTempsWithOutObject = bounds.bounds;

            WarbotStructureControl script = GO.GetComponent<WarbotStructureControl>();
            if (script != null)
            {

                if (script.SurfChasis != null)
                {
                    if (script.SurfChasis.gameObject.GetComponent<MeshFilter>() != null)
                    {
                        BoxCollider bounds1 = script.SurfChasis.gameObject.AddComponent<BoxCollider>();
                        boundTemps.Encapsulate(bounds1.bounds);
                    }
                    else
                    {
                        BoxCollider bounds1 = script.SurfChasis.gameObject.AddComponent<BoxCollider>();
                        Mesh mesh = new Mesh();
                        script.SurfChasis.gameObject.GetComponent<SkinnedMeshRenderer>().BakeMesh(mesh);
                        boundTemps.Encapsulate(mesh.bounds);
                    }
                }
                // Bounds is a struct, so this copies the root-plus-chassis box; the encapsulations
                // below change boundTemps only.
                boundTempsWithOutObject = boundTemps;

                if (script.SurfBase != null)
                {
                    BoxCollider bounds2 = script.SurfBase.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds2.bounds);
                }
                if (script.SurfArmLeft != null)
                {
                    BoxCollider bounds3 = script.SurfArmLeft.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds3.bounds);
                }
                if (script.SurfArmRight != null)
                {
                    BoxCollider bounds4 = script.SurfArmRight.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds4.bounds);

                }
                if (script.SurfScan != null)
                {
                    BoxCollider bounds5 = script.SurfScan.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds5.bounds);

                }
                if (script.SurfWeaponD != null)
                {
                    BoxCollider bounds6 = script.SurfWeaponD.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds6.bounds);
                }
                if (script.SurfWeaponE != null)
                {
                    BoxCollider bounds7 = script.SurfWeaponE.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds7.bounds);

                }
                if (script.SurfWeaponF != null)
                {
                    BoxCollider bounds8 = script.SurfWeaponF.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds8.bounds);
                }
                if (script.SurfWeaponG != null)
                {
                    BoxCollider bounds9 = script.SurfWeaponG.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds9.bounds);
                }
                if (script.SurfWeaponH != null)
                {
                    BoxCollider bounds10 = script.SurfWeaponH.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds10.bounds);
                }
                if (script.SurfWeaponI != null)
                {
                    BoxCollider bounds11 = script.SurfWeaponI.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds11.bounds);
                }
                if (script.SurfWeaponK != null)
                {
                    BoxCollider bounds12 = script.SurfWeaponK.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds12.bounds);
                }
                if (script.SurfWeaponM != null)
                {
                    BoxCollider bounds13 = script.SurfWeaponM.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds13.bounds);
                }
                if (script.SurfWeaponN != null)
                {
                    BoxCollider bounds14 = script.SurfWeaponN.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds14.bounds);
                }
                if (script.SurfWeaponO != null)
                {
                    BoxCollider bounds15 = script.SurfWeaponO.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds15.bounds);
                }
                if (script.SurfWeaponP != null)
                {
                    BoxCollider bounds16 = script.SurfWeaponP.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds16.bounds);
                }
                if (script.SurfWeaponQ != null)
                {
                    BoxCollider bounds17 = script.SurfWeaponQ.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds17.bounds);
                }
                if (script.SurfWeaponY != null)
                {
                    BoxCollider bounds18 = script.SurfWeaponY.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds18.bounds);
                }
                if (script.SurfWeaponZ != null)
                {
                    BoxCollider bounds19 = script.SurfWeaponZ.gameObject.AddComponent<BoxCollider>();
                    boundTemps.Encapsulate(bounds19.bounds);
                }
            }

            bounds.size = boundTempsWithOutObject.size;
            bounds.center = boundTempsWithOutObject.center;

            return bounds;
        }
        #region Перекрашивание частей робота, дебаг
        /// <summary>
        /// Debug recolour of one part. The structure control is searched on the given transform and
        /// its children. The chassis tints every material and other parts tint their main material.
        /// A missing part is ignored, and a value outside the listed cases throws.
        /// </summary>
        public static void SetColorModule(Transform transWarbot, Color color, Modules module)
        {
            WarbotStructureControl structCTRL = transWarbot.GetComponentInChildren<WarbotStructureControl>();
            if (structCTRL == null)
            {
                return;
            }
            switch (module)
            {
                case Modules.Chasis:
                    if (structCTRL.SurfChasis != null)
                    {
                        foreach (var materials in structCTRL.SurfChasis.renderer.materials)
                        {
                            materials.color = color;
                        }

                    }
                    break;
                case Modules.Body:
                    if (structCTRL.SurfBase != null)
                    {
                        structCTRL.SurfBase.renderer.material.color = color;

                    }
                    break;
                case Modules.LeftHand:
                    if (structCTRL.SurfArmLeft != null)
                    {
                        structCTRL.SurfArmLeft.renderer.material.color = color;
                    }
                    break;
                case Modules.RightHand:
                    if (structCTRL.SurfArmRight != null)
                    {
                        structCTRL.SurfArmRight.renderer.material.color = color;

                    }
                    break;
                case Modules.Scanner:
                    if (structCTRL.SurfScan != null)
                    {
                        structCTRL.SurfScan.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_K:
                    if (structCTRL.SurfWeaponK != null)
                    {
                        structCTRL.SurfWeaponK.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_M:
                    if (structCTRL.SurfWeaponM != null)
                    {
                        structCTRL.SurfWeaponM.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_O:
                    if (structCTRL.SurfWeaponO != null)
                    {
                        structCTRL.SurfWeaponO.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_Q:
                    if (structCTRL.SurfWeaponQ != null)
                    {
                        structCTRL.SurfWeaponQ.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_N:
                    if (structCTRL.SurfWeaponN != null)
                    {
                        structCTRL.SurfWeaponN.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_P:
                    if (structCTRL.SurfWeaponP != null)
                    {
                        structCTRL.SurfWeaponP.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_H:
                    if (structCTRL.SurfWeaponH != null)
                    {
                        structCTRL.SurfWeaponH.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_F:
                    if (structCTRL.SurfWeaponF != null)
                    {
                        structCTRL.SurfWeaponF.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_D:
                    if (structCTRL.SurfWeaponD != null)
                    {
                        structCTRL.SurfWeaponD.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_I:
                    if (structCTRL.SurfWeaponI != null)
                    {
                        structCTRL.SurfWeaponI.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_G:
                    if (structCTRL.SurfWeaponG != null)
                    {
                        structCTRL.SurfWeaponG.renderer.material.color = color;

                    }
                    break;
                case Modules.Guns_E:
                    if (structCTRL.SurfWeaponE != null)
                    {
                        structCTRL.SurfWeaponE.renderer.material.color = color;

                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("unknown module");
            }
        }
        /// <summary>
        /// Debug view without textures: clears the main texture and switches to "Mobile/Bumped
        /// Diffuse" on the chosen part. Hands covers both arms and Guns covers all twelve gun
        /// surfaces; any other slot, such as InternalModule, throws.
        /// </summary>
        public static void RemoveTexWarbot(Transform transWarbot, TargetModule module)
        {
            WarbotStructureControl structCTRL = transWarbot.GetComponentInChildren<WarbotStructureControl>();
            if (structCTRL == null)
            {
                return;
            }
            switch (module)
            {
                case TargetModule.Chasis:
                    if (structCTRL.SurfChasis != null)
                    {
                        foreach (var materials in structCTRL.SurfChasis.renderer.materials)
                        {
                            materials.mainTexture = null;
                            materials.shader = Shader.Find("Mobile/Bumped Diffuse");
                        }

                    }
                    break;
                case TargetModule.Body:
                    if (structCTRL.SurfBase != null)
                    {
                        structCTRL.SurfBase.renderer.material.mainTexture = null;
                        structCTRL.SurfBase.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    break;
                case TargetModule.LeftHand:
                    if (structCTRL.SurfArmLeft != null)
                    {
                        structCTRL.SurfArmLeft.renderer.material.mainTexture = null;
                        structCTRL.SurfArmLeft.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");
                    }
                    break;
                case TargetModule.RightHand:
                    if (structCTRL.SurfArmRight != null)
                    {
                        structCTRL.SurfArmRight.renderer.material.mainTexture = null;
                        structCTRL.SurfArmRight.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    break;
                case TargetModule.Hands:
                    if (structCTRL.SurfArmLeft != null)
                    {
                        structCTRL.SurfArmLeft.renderer.material.mainTexture = null;
                        structCTRL.SurfArmLeft.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfArmRight != null)
                    {
                        structCTRL.SurfArmRight.renderer.material.mainTexture = null;
                        structCTRL.SurfArmRight.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    break;
                case TargetModule.Scanner:
                    if (structCTRL.SurfScan != null)
                    {
                        structCTRL.SurfScan.renderer.material.mainTexture = null;
                        structCTRL.SurfScan.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    break;
                case TargetModule.Guns:
                    if (structCTRL.SurfWeaponK != null)
                    {
                        structCTRL.SurfWeaponK.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponK.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponM != null)
                    {
                        structCTRL.SurfWeaponM.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponM.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponO != null)
                    {
                        structCTRL.SurfWeaponO.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponO.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponQ != null)
                    {
                        structCTRL.SurfWeaponQ.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponQ.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponN != null)
                    {
                        structCTRL.SurfWeaponN.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponN.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponP != null)
                    {
                        structCTRL.SurfWeaponP.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponP.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponH != null)
                    {
                        structCTRL.SurfWeaponH.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponH.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponF != null)
                    {
                        structCTRL.SurfWeaponF.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponF.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponD != null)
                    {
                        structCTRL.SurfWeaponD.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponD.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponI != null)
                    {
                        structCTRL.SurfWeaponI.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponI.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponG != null)
                    {
                        structCTRL.SurfWeaponG.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponG.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    if (structCTRL.SurfWeaponE != null)
                    {
                        structCTRL.SurfWeaponE.renderer.material.mainTexture = null;
                        structCTRL.SurfWeaponE.renderer.material.shader = Shader.Find("Mobile/Bumped Diffuse");

                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("unknown module");
            }
        }
        #endregion 


        /// <summary>
        /// Returns the model data for a module id from the static properties, or null with a
        /// console note when the module or its model entry is missing. Callers pass the result
        /// straight to GetModule, which treats null as a failed load.
        /// </summary>
        public static ModelInfo GetModelIdByModuleId(string moduleId)
        {
            StaticPropertiesItem.ModuleStaticProperty module = StaticPropertiesItem.GetModule(moduleId);
            if (module == null)
            {
                Debug.Log("Client's StaticPropertiesItem (not send to client from server) is not full check ModuleId=" + moduleId);
                return null;
            }
            if (module.ModelInfo == null)
            {
                Debug.Log("Client's xml(Models) is not full check ModuleId=" + moduleId);
                return null;
            }


            return (module.ModelInfo);
        }

        /// <summary>
        /// Icon name for a module id, falling back to an impact with that id; empty when neither
        /// exists.
        /// </summary>
        public static string GetIconNameByModuleId(string moduleId)
        {
            var module = StaticPropertiesItem.GetModule(moduleId);
            if (module != null)
            {
                return module.ModelInfo.IconName;
            }
            var impact = StaticPropertiesItem.GetImpact(moduleId);
            if(impact != null && impact.ModelInfo != null)
            {
                return impact.ModelInfo.IconName;
            }
            return string.Empty;
        }
        #region "Fauna"
        /// <summary>
        /// Spawns a random fauna model under the scene's fauna container; the list must not be
        /// empty, since the drawn index is used directly. The first spawn of a kind builds its
        /// material (mobile bumped shader, textures, colour) and stores it in the fauna info, and
        /// later spawns of that kind reuse that same material. Returns null when the entry has no
        /// model path.
        /// </summary>
        public static GameObject GetFauna()
        {
            int countFauna = FaunaInformation.InformationXml.Information.Count;
            // Integer Random.Range excludes the upper bound, so the index runs from 0 to count -
            // 1.
            countFauna = UnityEngine.Random.Range(0, countFauna);

            FaunaInfoXml info = FaunaInformation.InformationXml.Information[countFauna];
            if (!String.IsNullOrEmpty(info.PathModel))
            {
                GameObject fauna = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(info.PathModel));
                fauna.transform.parent = CreateScene.Instance.pF;

                Transform surf = FindFirstChildRenderer(fauna.transform);
                if (surf != null)
                {
                    if (info.Material == null)
                    {
                        info.Material = surf.renderer.material;
                        info.Material.shader = Shader.Find("Mobile/Bumped Diffuse");
                        if (!String.IsNullOrEmpty(info.PathDiffuse))
                        {
                            info.Material.mainTexture = Resources.Load(info.PathDiffuse) as Texture;
                        }
                        if (!String.IsNullOrEmpty(info.PathNormal))
                        {
                            info.Material.SetTexture("_BumpMap", Resources.Load(info.PathNormal) as Texture);
                        }
                        info.Material.color = info.Color;
                    }
                    else
                    {
                        surf.renderer.material = info.Material;
                    }
                }

                return fauna;
            }
            return null;
        }
        #endregion
        #endregion

    }
}
