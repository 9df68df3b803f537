/*
 * Holds a table of stat rows; each AddNewStats call adds one StatControll row named by a counter
 * starting at 1, fills it, then forces the table to reposition.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class StatsControll : MonoBehaviour {

        public StatControll StatControll;
        public UITable Container;
        int index = 0;

        public void AddNewStats(string nameSprite, string text)
        {
            Container.Reposition();
            
            index++;
            var _go = NGUITools.AddChild(Container.gameObject, StatControll.gameObject);
            _go.name = index.ToString();
            _go.GetComponent<StatControll>().Init(nameSprite, text);

            Container.repositionNow = true;
            Container.Reposition();
        }
    }
}
