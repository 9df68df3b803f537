/*
 * Holds two NGUI labels for showing ore and gas costs.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class ResearchLeftWindowCost : MonoBehaviour
    {
        public UILabel CostOre;
        public UILabel CostGas;
    }
}
