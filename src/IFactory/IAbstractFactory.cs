/*
 * Base MonoBehaviour for asset factories, wrapping Resources.LoadAsync in coroutines. One
 * LoadAsync overload hands the asset to a callback. AddObject registers a pending key and starts
 * the keyed LoadAsync, which stores the asset, marks the key done and calls CheckProgress. When
 * nothing is pending, the batch goes to OnCompleteLoading and the dictionary is dropped, so the
 * next AddObject starts a new batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// базовый класс для фабрик
namespace IFactory
{
    public class IAbstractFactory : MonoBehaviour
    {
        public bool IsDeleted;
        public Action<GameObject> OnComplete;
        public Action<Dictionary<string, KeyValuePair<bool, UnityEngine.Object>>> OnCompleteLoading;

        /// <summary>
        /// Each value pairs a loaded flag with the asset; it stays false/null until that key's load
        /// finishes.
        /// </summary>
        public Dictionary<string, KeyValuePair<bool, UnityEngine.Object>> mvLoadingObject;

        public IAbstractFactory()
        {
        }

        public virtual void Create(string nameObject)
        {
        }

        public virtual void Create(Net.Galreto.Warbots.Mission.AborigineStartState aborigine)
        {
        }

        public IEnumerator LoadAsync(string path, Action<UnityEngine.Object> onAction)
        {
            ResourceRequest request = Resources.LoadAsync(path);
            yield return request;
            if (onAction != null)
                onAction(request.asset);
        }

        public IEnumerator LoadAsync(string key, string path)
        {
            ResourceRequest request = Resources.LoadAsync(path);
            yield return request;
            mvLoadingObject[key] = new KeyValuePair<bool, UnityEngine.Object>(true, request.asset);
            CheckProgress();
        }

        public void AddObject(string key, string path)
        {
            if (mvLoadingObject == null)
                mvLoadingObject = new Dictionary<string, KeyValuePair<bool, UnityEngine.Object>>();
            // Dictionary.Add throws if the key is already pending in the current batch.
            mvLoadingObject.Add(key, new KeyValuePair<bool, UnityEngine.Object>(false, null));
            StartCoroutine(LoadAsync(key, path));
        }

        public void CheckProgress()
        {
            foreach (KeyValuePair<string, KeyValuePair<bool, UnityEngine.Object>> d in this.mvLoadingObject)
                if (!d.Value.Key)
                    return;

            // Handlers must copy what they need, because the same dictionary is cleared right
            // after they return.
            if (OnCompleteLoading != null)
                OnCompleteLoading(mvLoadingObject);

            this.mvLoadingObject.Clear();
            this.mvLoadingObject = null;
        }

        public void Delete()
        {
            this.IsDeleted = true;
        }
    }
}
