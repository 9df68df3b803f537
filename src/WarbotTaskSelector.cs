/*
 * Declares an empty component with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

public class WarbotTaskSelector : MonoBehaviour
{

}
