/*
 * Loads the scene named in NameScene as soon as the object starts.
 */
using UnityEngine;

public class WinStarterController : MonoBehaviour
{
    public string NameScene;

    void Start()
    {
		Application.LoadLevel(NameScene);
    }
}
