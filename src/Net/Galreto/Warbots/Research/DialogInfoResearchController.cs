/*
 * Empty MonoBehaviour with no fields or methods; attaching it adds no behavior.
 */
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class DialogInfoResearchController : MonoBehaviour
    {
    }
}
