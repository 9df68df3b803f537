using UnityEngine;

namespace Net.Galreto.Warbots.Core
{
    /// <summary>
    /// Editor aid of the explosion tool: shows the model's mesh as wires. ShowWire toggles it.
    /// </summary>
    public class wireframe : MonoBehaviour
    {
        public bool IsWireShown;

        public void ShowWire()
        {
            IsWireShown = !IsWireShown;
        }
    }
}
