/*
 * Keeps a list of pending asset factories and, once one reports IsDeleted, destroys it and drops
 * it from the list.
 */
using IFactory;
using UnityEngine;
using System.Collections.Generic;

namespace IFactory
{
    public class GameObjectAbstractFactory : MonoBehaviour
    {
        private List<IAbstractFactory> mvAbstractFactory;

        /// <summary>
        /// Creates the list lazily and hands the completion callback to the factory, which invokes
        /// it with the finished object.
        /// </summary>
        public void AddNewObject(IAbstractFactory loadingObject, System.Action<GameObject> onComplete)
        {
            if (mvAbstractFactory == null)
                mvAbstractFactory = new List<IAbstractFactory>();

            loadingObject.OnComplete = onComplete;
            mvAbstractFactory.Add(loadingObject);
        }

        public void AddNewObject(IAbstractFactory loadingObject)
        {
            if (mvAbstractFactory == null)
                mvAbstractFactory = new List<IAbstractFactory>();

            mvAbstractFactory.Add(loadingObject);
        }

        public void FixedUpdate()
        {
            if (mvAbstractFactory != null && mvAbstractFactory.Count > 0)
            {
                foreach (IAbstractFactory loadingObject in mvAbstractFactory)
                {
                    if (loadingObject.IsDeleted)
                    {
                        Destroy(loadingObject);
                        // Only one finished factory is removed per physics step; the break leaves
                        // the foreach at once, since the list has just changed under its
                        // enumerator.
                        mvAbstractFactory.Remove(loadingObject);
                        break;
                    }
                }
            }
        }
    }
}
