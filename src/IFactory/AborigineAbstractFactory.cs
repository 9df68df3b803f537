/*
 * Builds an aborigine game object from a mission start state by loading five assets asynchronously
 * and assembling them once the last one arrives. Create turns race and kind into folder and model
 * names, picks texture paths from animation information or a naming convention, and starts one
 * load coroutine per asset. Each load callback stores its asset and sets a flag; whichever
 * callback completes the set runs CreateAborigine. That method instantiates the model, applies
 * materials, and adds animation, control, marker, collider and kind-specific parts. It then hands
 * the bot to OnComplete and sets IsDeleted so GameObjectAbstractFactory can destroy this factory.
 */
using UnityEngine;


namespace IFactory
{
    public class AborigineAbstractFactory : IAbstractFactory
    {

        // мой класс строитель для миссии
        private Net.Galreto.Warbots.Mission.AborigineStartState aborigineStartState;
        /// <summary>
        /// Lowercase race folder name set in Create, for example "insect"; it is also the prefix of
        /// every asset path.
        /// </summary>
        public string StrRace;

        /// <summary>
        /// Kind name in lowercase with "_1" appended, for example "turret_1".
        /// </summary>
        public string StrModel;

        private Net.Galreto.Warbots.Model.AborigineRace ERace;

        private Net.Galreto.Warbots.Model.AborigineKind EKind;

        private GameObject Model;

        private Texture2D TextureUV;

        private Texture2D TextureNRM;

        private GameObject ModelMarker;

        private Texture TextureMarker;


        /// <summary>
        /// One flag per asynchronous asset; all five must be true before CreateAborigine runs. A
        /// callback sets its flag even when the loaded object casts to null.
        /// </summary>
        private bool IsLoadingModel;
        private bool IsLoadingTextureUV;
        private bool IsLoadingTextureNRM;
        private bool IsLoadingMarkerModel;
        private bool IsLoadingMarkerTexture;

        /// <summary>
        /// Stores the start state that CreateAborigine reads later, then fires all loads; no asset
        /// is requested before this call.
        /// </summary>
        public override void Create(Net.Galreto.Warbots.Mission.AborigineStartState aborigine)
        {
            this.aborigineStartState = aborigine;
            // Race and Kind arrive as numbers and are cast to enums; the kind's enum name later
            // becomes part of the model name.
            this.ERace = (Net.Galreto.Warbots.Model.AborigineRace)aborigine.Race;
            this.EKind = (Net.Galreto.Warbots.Model.AborigineKind)aborigine.Kind;
            // A race without a mapping throws ArgumentOutOfRangeException before any load starts.
            switch (this.ERace)
            {
                case Net.Galreto.Warbots.Model.AborigineRace.ШИСС:
                    StrRace = "shiss";
                    break;
                case Net.Galreto.Warbots.Model.AborigineRace.ВАРАС:
                    StrRace = "varas";
                    break;
                case Net.Galreto.Warbots.Model.AborigineRace.ЛОНАГ:
                    StrRace = "lonag";
                    break;
                case Net.Galreto.Warbots.Model.AborigineRace.НАСЕКОМОЕ:
                    StrRace = "insect";
                    break;
                case Net.Galreto.Warbots.Model.AborigineRace.ЖИВОТНЫЕ:
                    StrRace = "animal";
                    break;
                case Net.Galreto.Warbots.Model.AborigineRace.ГУМАНОИД:
                    StrRace = "humanoid";
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
            StrModel = this.EKind.ToString().ToLower();
            StrModel += "_1";

            // For race insect and kind TURRET this gives
            // "Characters/npc/race/insect/insect_turret_1/insect_turret_1".
            string pathModelResource = "Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/" +
                                       StrRace + "_" + StrModel;

            // Animation info keyed by "race_model" may name its own textures; an empty or missing
            // name falls back to the "/textures/<race>_<model>_uv" and "_nrm" convention below.
            Net.Galreto.Warbots.Information.ModelAnimation modelAnimation = Net.Galreto.Warbots.Information.AnimationClipModel.GetModelAnimationInformationByModel(StrRace + "_" + StrModel);
            string textureUV = string.Empty;
            string textureNRM = string.Empty;
            if (modelAnimation != null)
            {
                textureUV = modelAnimation.Texture_uv;
                textureNRM = modelAnimation.Texture_nrm;
            }

            if (string.IsNullOrEmpty(textureUV))
            {
                textureUV = "Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/textures/" +
                                           StrRace + "_" + StrModel + "_uv";
            }

            if (string.IsNullOrEmpty(textureNRM))
            {
                textureNRM = "Characters/npc/race/" + StrRace + "/" + StrRace + "_" +
                                            StrModel + "/textures/" + StrRace + "_" + StrModel + "_nrm";
            }            

            // The marker model path is the same for every race and kind.
            string textureMarker = "Objects/Models/AborigineMarkerPlane";

            string pathTextureMarker = string.Empty;

            // A Danger value of exactly 1 selects the boss marker texture; every other value uses
            // the enemy one.
            if (aborigineStartState.Danger == 1)
            {
                pathTextureMarker = "Objects/Textures/round_boss";
            }
            else
            {
                pathTextureMarker = "Objects/Textures/round_enemy";
            }
            
            //--asinc
            StartCoroutine(LoadAsync(pathModelResource, OnLoadModel));
            // Together with the model load above, five loads run concurrently and may finish in
            // any order, so nothing here waits on them.
            StartCoroutine(LoadAsync(textureUV, OnLoadUVTexture));
            StartCoroutine(LoadAsync(textureNRM, OnLoadNRMTexture));

            StartCoroutine(LoadAsync(textureMarker, OnLoadAborigineMarker));
            StartCoroutine(LoadAsync(pathTextureMarker, OnLoadAborigineMarkerTexture));
        }

        #region Event AsycLoad

        /// <summary>
        /// Each callback follows the same pattern: store the asset cast to its expected type, mark
        /// it loaded, and build only if this was the last outstanding asset.
        /// </summary>
        private void OnLoadAborigineMarkerTexture(Object obj)
        {
            IsLoadingMarkerTexture = true;
            TextureMarker = obj as Texture;
            if (IsLoading())
            {
                CreateAborigine();
            }
        }

        private void OnLoadAborigineMarker(Object obj)
        {
            ModelMarker = obj as GameObject;
            IsLoadingMarkerModel = true;
            if (IsLoading())
            {
                CreateAborigine();
            }
        }

        private void OnLoadNRMTexture(Object obj)
        {
            TextureNRM = obj as Texture2D;
            IsLoadingTextureNRM = true;
            if (IsLoading())
            {
                CreateAborigine();
            }
        }

        private void OnLoadUVTexture(Object obj)
        {
            TextureUV = obj as Texture2D;
            IsLoadingTextureUV = true;
            if (IsLoading())
            {
                CreateAborigine();
            }
        }

        private void OnLoadModel(Object obj)
        {
            Model = obj as GameObject;
            IsLoadingModel = true;
            if (IsLoading())
            {
                CreateAborigine();
            }
        }

        #endregion



        /// <summary>
        /// Returns true only once all five flags are set, that is, when loading is complete.
        /// </summary>
        private bool IsLoading()
        {
            return IsLoadingModel &&
            IsLoadingTextureUV &&
            IsLoadingTextureNRM &&
            IsLoadingMarkerModel && IsLoadingMarkerTexture;
        }

        private void CreateAborigine()
        {
            GameObject robot = null;
            // If instantiating the loaded model throws, the model path is logged and the method
            // returns before any component is attached.
            try
            {
                robot = (GameObject)Instantiate(Model);
            }
            catch (System.Exception)
            {
                Debug.LogError("id=" + "Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/" +
                               StrRace + "_" + StrModel);
                return;
            }

            if (robot == null)
            {
                Debug.LogError("BOT = NULL id=npc/race/" + StrRace + "/" + StrModel);
            }

            Transform root = robot.transform;
            root.localScale = Vector3.one;
            // The surface is the child named "body"; materials, the render control and the body
            // entry in SurfsAbo all depend on it being found.
            Transform surf = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindChildLowercase(root, "body");
            // A missing UV texture or body is only logged; the steps below skip the body's
            // material when surf is null.
            if (TextureUV == null || surf == null)
            {
                Debug.Log("tex = NULL or surf = NULL id=" + "Characters/npc/race/" + StrRace + "/" + StrRace + "_" +
                          StrModel + "/textures/" + StrRace + "_" + StrModel + "_uv");
            }

            if (surf != null)
            {
                // Setting sharedMaterial changes the material asset itself, so every instance
                // sharing it gets the character shader and these textures.
                surf.renderer.sharedMaterial.shader = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.CharacterShader;
                surf.renderer.sharedMaterial.SetTexture("_MainTex", TextureUV);
            }

            if (TextureNRM != null && surf != null)
            {
                // The normal map is applied only when both it and the body exist, whereas the UV
                // texture is set even if it is null.
                surf.renderer.sharedMaterial.SetTexture("_BumpMap", TextureNRM);
            }

            // The animation class is chosen from BahaviourFact.BahaviourMap by a key built from
            // race and kind; a missing key adds CommonAborigine instead.
            System.Type classType;
            // add class for race & kind
            if (AnimationManager.BehaviourFact.BahaviourMap.TryGetValue(GetKeyAnimationObject.Get(this.ERace, this.EKind), out classType))
            {
                robot.AddComponent(classType);
            }
            else
            {
                robot.AddComponent<AnimationManager.CommonAborigine>();
            }
			
            // Reads the animation component added just above through BaseAborigineAnimation and
            // gives it the same "race_model" id that the control gets.
            robot.GetComponent<AnimationManager.BaseAborigineAnimation>().ModelId = StrRace + "_" + StrModel;

            //THE UNITY COMPONENTS

            //BOT CONTROL
            AborigineControl BotControl = robot.AddComponent<AborigineControl>();
            // The control copies id, type, model id, life phase and danger from the start state;
            // Danger is cast straight to DangerType.
            BotControl.AborigineID = this.aborigineStartState.Id;
            BotControl.TypeId = this.aborigineStartState.TypeId;
            BotControl.ModelId = StrRace + "_" + StrModel;
            BotControl.CurrentLifePhase = this.aborigineStartState.LifePhase;
            BotControl.Danger = (Net.Galreto.Warbots.Model.DangerType)this.aborigineStartState.Danger;

            //CAMERA
            BotControl.GameCamera = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.GameCamera;
            // Cameras are read from static GameObjectFactory fields at build time, not when Create
            // was called.
            BotControl.UiCamera = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.UiCamera;
            BotControl.Race = (Net.Galreto.Warbots.Model.AborigineRace)this.aborigineStartState.Race;
            BotControl.Kind = (Net.Galreto.Warbots.Model.AborigineKind)this.aborigineStartState.Kind;

            //SET MARKER
            GameObject marker = (GameObject)Instantiate(ModelMarker);
            // The marker becomes a child of the bot root, 0.1 units above its origin and at twice
            // its own scale. Accessing renderer.material gives this marker its own material copy,
            // so the texture does not change other markers.
            marker.transform.parent = root;
            marker.transform.localPosition = new Vector3(0f, 0.1f, 0f);
            marker.transform.localScale = Vector3.one* 2f;
            marker.renderer.material.SetTexture("_MainTex", TextureMarker);
            BotControl.Marker = marker;
            // The marker starts inactive; BotControl holds the reference.
            marker.SetActive(false);

            //SET RENDER CONTROL
            if (surf != null)
            {
                // The render control is attached to the body surface and linked to the bot control
                // and game camera; without a body none is added, and SurfsAbo gets no body entry.
                AborigineRenderControl robRenderControl = surf.gameObject.AddComponent<AborigineRenderControl>();
                robRenderControl.Ctrl = BotControl;
                robRenderControl.gameCam = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.GameCamera;

                //ADD TO LIST
                BotControl.SurfsAbo.Add(surf);
            }

            //ADD COLLISION
            SphereCollider collider = robot.AddComponent<SphereCollider>();
            // A sphere of radius 1.5 centred one unit above the root spans heights -0.5 to 2.5 at
            // unit scale.
            collider.radius = 1.5f;
            collider.center = new Vector3(0f, 1f, 0f);

            // Three kinds get an extra "_add" prefab loaded synchronously with Resources.Load,
            // outside the asynchronous set; any other kind gets no extra part.
            switch (EKind)
            {
                case Net.Galreto.Warbots.Model.AborigineKind.TRANSPORT:
                    //--SET EGG
                    GameObject egg =
                        (GameObject)
                            Instantiate(
                                Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/" +
                                               StrRace + "_" + StrModel + "_add"));
                    // The transport part is named "egg", textured from the "_add_uv" and
                    // "_add_nrm" files on its "egg_mesh1" child, added to SurfsAbo and placed at
                    // the root origin.
                    egg.name = "egg";
                    Texture2D textureEggUV =
                        Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/textures/" +
                                       StrRace + "_" + StrModel + "_add_uv") as Texture2D;
                    Texture2D textureEggNRM =
                        Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/textures/" +
                                       StrRace + "_" + StrModel + "_add_nrm") as Texture2D;
                    Transform eggMesh = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindChildLowercase(egg.transform, "egg_mesh1");

                    eggMesh.renderer.sharedMaterial.shader =
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.CharacterShader;

                    if (textureEggUV != null)
                    {
                        eggMesh.renderer.sharedMaterial.SetTexture("_MainTex", textureEggUV);
                    }
                    if (textureEggNRM != null)
                    {
                        eggMesh.renderer.sharedMaterial.SetTexture("_BumpMap", textureEggNRM);
                    }

                    BotControl.SurfsAbo.Add(egg.transform);
                    egg.transform.parent = root;
                    egg.transform.localPosition = Vector3.zero;
                    break;
                case Net.Galreto.Warbots.Model.AborigineKind.TURRET:
                    //--SET turret
                    GameObject turrent =
                        (GameObject)
                            Instantiate(
                                Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/" +
                                               StrRace + "_" + StrModel + "_add"));
                    // Unlike the other extras, the turret part reuses the main model's "_uv" and
                    // "_nrm" textures rather than "_add" ones.
                    Texture2D textureTurrentUV =
                        Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/textures/" +
                                       StrRace + "_" + StrModel + "_uv") as Texture2D;
                    Texture2D textureTurrentNRM =
                        Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/textures/" +
                                       StrRace + "_" + StrModel + "_nrm") as Texture2D;

                    turrent.name = "ground";
                    BotControl.SurfsAbo.Add(turrent.transform);
                    // The first child with a renderer receives the shader and textures, since no
                    // named mesh is looked up here.
                    Transform turrentMesh = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindFirstChildRenderer(turrent.transform);

                    turrentMesh.renderer.sharedMaterial.shader =
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.CharacterShader;

                    if (textureTurrentUV != null)
                    {
                        turrentMesh.renderer.sharedMaterial.SetTexture("_MainTex", textureTurrentUV);
                    }
                    if (textureTurrentNRM != null)
                    {
                        turrentMesh.renderer.sharedMaterial.SetTexture("_BumpMap", textureTurrentNRM);
                    }

                    turrent.transform.parent = root;
                    turrent.transform.localPosition = Vector3.zero;
                    turrent.AddComponent<FreezeRotation>().SetFreeze(true, true, true);
                    break;
                case Net.Galreto.Warbots.Model.AborigineKind.HEAVY_BOT_INFECTION:
                    //--SET container for bots
                    GameObject container =
                        (GameObject)
                            Instantiate(
                                Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/" +
                                               StrRace + "_" + StrModel + "_add"));
                    Texture2D textureContainerUV =
                        Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/textures/" +
                                       StrRace + "_" + StrModel + "_add_uv") as Texture2D;
                    Texture2D textureContainerNRM =
                        Resources.Load("Characters/npc/race/" + StrRace + "/" + StrRace + "_" + StrModel + "/textures/" +
                                       StrRace + "_" + StrModel + "_add_nrm") as Texture2D;

                    BotControl.SurfsAbo.Add(container.transform);
                    Transform containerMesh = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindFirstChildRenderer(container.transform);
                    containerMesh.renderer.sharedMaterial.shader =
                        Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.CharacterShader;

                    if (textureContainerUV != null)
                    {
                        containerMesh.renderer.sharedMaterial.SetTexture("_MainTex", textureContainerUV);
                    }
                    if (textureContainerNRM != null)
                    {
                        containerMesh.renderer.sharedMaterial.SetTexture("_BumpMap", textureContainerNRM);
                    }

                    // The container hangs from the bot's "back" child rather than the root, 5.85
                    // units below it in that child's local space.
                    Transform back = Net.Galreto.Warbots.GameObjectFactory.GameObjectFactory.FindChildLowercase(BotControl.transform, "back");
                    container.transform.parent = back;
                    container.transform.localPosition = new Vector3(0f, -5.85f, 0f);
                    break;
                default:
                    break;
            }

            //SET START INFORMATION
            BotControl.SetStart(this.aborigineStartState);

            // The finished bot goes to the callback only after SetStart, so the receiver gets a
            // fully configured object; a null callback is skipped.
            if (OnComplete != null)
                OnComplete(robot);

            // IsDeleted lets GameObjectAbstractFactory destroy this factory on a later
            // FixedUpdate, while the built bot stays in the scene.
            IsDeleted = true;
        }
    }
}
