/*
 * Holds an NGUI table container and prefab references, assigned in the Unity inspector, for a
 * research dialog's name, model, specification, time and workhouse-button parts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class ResearchRightDialog : MonoBehaviour
    {
        public UITable Container;

        public GameObject PrefabResearchName;
        public GameObject _PrefabResearchModel;
        public GameObject _PrefabResearchSpecifacation;
        public GameObject _PrefabResearchTime;
        public GameObject _PrefabButtonToWorkHouse;

        private List<GameObject> mvObjectToScene;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void InitWarBot(ResearchInfoModule module)
        {
        }
    }
}
