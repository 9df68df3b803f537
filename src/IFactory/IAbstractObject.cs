using System;
using UnityEngine;

namespace IFactory
{
    /// <summary>
    /// This object will be deleted automatically after callback OnCompleted.
    /// Order: Create() -> OnLoading() -> OnCompleted(){deleted = true}
    /// </summary>
    public class IAbstractObject : IAbstractFactory
    {
        Action<UnityEngine.Object> OnLoading;

        public IAbstractObject()
        {
        }

        /// <summary>
        /// Only one load is tracked per instance. A second Create replaces the callback of the
        /// first.
        /// </summary>
        public void Create(string path, Action<UnityEngine.Object> onCompleted)
        {
            OnLoading = onCompleted;
            StartCoroutine(LoadAsync(path, OnCompleted));
        }

        /// <summary>
        /// The callback runs before IsDeleted is set, so the caller gets the asset before the
        /// object is marked deleted.
        /// </summary>
        private void OnCompleted(UnityEngine.Object obj)
        {
            if (OnLoading != null)
                OnLoading(obj);

            IsDeleted = true;
        }
    }
}
