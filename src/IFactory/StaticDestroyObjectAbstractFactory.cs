/*
 * Builds one composite GameObject from a named static-object description. Each module becomes a
 * child of a new root, and that module's models are loaded, placed and textured into the child one
 * at a time. Control passes through callbacks: Create starts the first module through CreateRoot,
 * and Loading fetches a model prefab. OnLoadModel instantiates it, OnLoadTextureUV and
 * OnLoadTextureNRM apply optional textures, and FinishLoading moves to the next model.
 * FinalRecalculationSizeBoundsAndColider closes the module and starts the next one. The two index
 * fields are the shared cursor for this chain, and after the last module the root goes to
 * OnComplete and IsDeleted is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IFactory
{
    public class StaticDestroyObjectAbstractFactory : IAbstractFactory
    {
        private GameObject             staticObject;
        private List<StaticObjectModulesXml> mvStaticObjects;
        /// <summary>
        /// Starts at zero and is only incremented, so one instance builds one object.
        /// </summary>
        private int                    IndexStaticObject;

        /// <summary>
        /// Hides the inherited mvLoadingObject dictionary; here the name means the current module's
        /// model list, and this class does not call the keyed batch loader.
        /// </summary>
        private List<StaticObjectModelXml> mvLoadingObject;
        private int                        IndexLoadingObject;

        private GameObject CreateObjects;
        private GameObject LoadingObject;

        public StaticDestroyObjectAbstractFactory()
        {
        }

        public override void Create(string nameObject)
        {
            StaticObjectXml _staticObject = CreateStaticObjectXML.Get(nameObject);
            if (_staticObject == null)
            {
                Debug.LogError("Not found model := " + nameObject);
                return;
            }

            staticObject = new GameObject(nameObject);
            mvStaticObjects = new List<StaticObjectModulesXml>();
            mvStaticObjects.AddRange(_staticObject.module);
            // A description with no modules leaves an empty root, and OnComplete is not called for
            // it.
            if (mvStaticObjects.Count > IndexStaticObject)
            {
                CreateRoot();
            }
        }

        public void CreateRoot()
        {
            var par = mvStaticObjects[IndexStaticObject];
            CreateObjects = new GameObject();
            CreateObjects.transform.parent = staticObject.transform;
            CreateObjects.transform.localScale = new Vector3(1, 1, 1);
            CreateObjects.transform.localPosition = new Vector3(par.OffsetX, par.OffsetY, par.OffsetZ);
            CreateObjects.transform.eulerAngles = new Vector3(par.RotationX, par.RotationY, par.RotationZ);
            // Only modules with positive Mass get a collider; the Rigidbody is added under the
            // same condition once the module's models are loaded.
            if (par.Mass > 0)
            {
                CreateObjects.AddComponent<BoxCollider>();
            }
            IndexLoadingObject = 0;
            mvLoadingObject = new List<StaticObjectModelXml>();
            // Loading reads element zero at once, so every module needs at least one model.
            mvLoadingObject.AddRange(par.model);
            Loading();            
        }

        /// <summary>
        /// Устанавливает позицию, размер и коллдер для анимированной стены
        /// </summary>
        public void FinalRecalculationSizeBoundsAndColider()
        {
            Transform[] lst = CreateObjects.GetComponentsInChildren<Transform>();
            Vector3 size = Vector3.zero;
            foreach (Transform t in lst)
            {
                if (t.gameObject.renderer == null)
                    continue;
                var bounds = t.gameObject.renderer.bounds;
                if (bounds.size.x > size.x)
                    size.x = bounds.size.x;
                if (bounds.size.y > size.y)
                    size.y = bounds.size.y;
                if (bounds.size.z > size.z)
                    size.z = bounds.size.z;
            }
            var par = mvStaticObjects[IndexStaticObject];

            BoxCollider box = CreateObjects.GetComponent<BoxCollider>();
            if (box != null)
                box.size = new Vector3(1, 1, 1);

            if (par.Mass > 0)
            {
                Rigidbody r = CreateObjects.AddComponent<Rigidbody>();
                r.mass = par.Mass;
                r.centerOfMass = new Vector3(0, 0, 0);
                r.collisionDetectionMode = CollisionDetectionMode.Continuous;
            }

            // With three modules the index goes 0, 1, 2, 3; at 3 the count check fails and the
            // finished root is delivered.
            IndexStaticObject++;

            if (mvStaticObjects.Count > IndexStaticObject)
            {
                CreateRoot();
                return;
            }

            if (OnComplete != null)
                OnComplete(staticObject);

            IsDeleted = true;
        }

        private void Loading()
        {
            StaticObjectModelXml model = mvLoadingObject[IndexLoadingObject];
            if (!string.IsNullOrEmpty(model.Path))
                StartCoroutine(LoadAsync(model.Path, OnLoadModel));
        }

        private void OnLoadModel(UnityEngine.Object obj)
        {
            StaticObjectModelXml model = mvLoadingObject[IndexLoadingObject];
            try
            {
                LoadingObject = (GameObject)GameObject.Instantiate(obj as GameObject);
            }
            catch (System.Exception)
            {
                Debug.LogError("id=" +  obj.name);
                return;
            }
            LoadingObject.transform.parent = CreateObjects.transform;
            LoadingObject.transform.localScale = new Vector3(1, 1, 1);

            LoadingObject.transform.localPosition = new Vector3(model.OffsetX, model.OffsetY, model.OffsetZ);
            // eulerAngles is a world-space rotation, so the model's rotation replaces its module's
            // rotation instead of adding to it, while the position stays local to the module.
            LoadingObject.transform.eulerAngles = new Vector3(model.RotationX, model.RotationY, model.RotationZ);

            // The UV texture and then the normal map are each skipped when their path is empty;
            // each branch ends in FinishLoading.
            if (!string.IsNullOrEmpty(model.PathTextureUV))
                StartCoroutine(LoadAsync(model.PathTextureUV, OnLoadTextureUV));
            else
                FinishLoading();
        }

        private void OnLoadTextureUV(UnityEngine.Object obj)
        {
            StaticObjectModelXml model = mvLoadingObject[IndexLoadingObject];
            if (LoadingObject.renderer != null && obj != null)
                LoadingObject.renderer.material.SetTexture("_MainTex", obj as Texture);

            if (!string.IsNullOrEmpty(model.PathTextureNRM))
                StartCoroutine(LoadAsync(model.PathTextureNRM, OnLoadTextureNRM));
            else
                FinishLoading();
        }

        private void OnLoadTextureNRM(UnityEngine.Object obj)
        {
            if (LoadingObject.renderer != null && obj != null)
                LoadingObject.renderer.material.SetTexture("_BumpMap", obj as Texture);

            FinishLoading();
        }

        private void FinishLoading()
        {
            // For a module with two models: after the first the index is 1 and the next load
            // starts; after the second it is 2 and the module is finalized.
            IndexLoadingObject++;
            if (IndexLoadingObject < mvLoadingObject.Count)
            {
                Loading();
                return;
            }

            FinalRecalculationSizeBoundsAndColider();
        }
    }
}
