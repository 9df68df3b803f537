/*
 * Shows a label beside an attached object: Init sets the text, moves the object under BaseObject
 * with zeroed local position and rotation and unit scale, then re-lays out the table.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class OneElementAndStringController : MonoBehaviour
    {
        public UILabel uiLabel;
        public GameObject BaseObject;
        public UITable Table;

        public void Init(string text, GameObject prefab)
        {
            uiLabel.text = text;
            Transform t = prefab.transform;
            t.parent = BaseObject.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;

            Table.Reposition();
        }
        void Start()
        {
			
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
