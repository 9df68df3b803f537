using UnityEngine;

/// <summary>
/// Holds the label for a robot's number on its button.
/// </summary>
public class PreparationWarbotButton : MonoBehaviour
{
    public UILabel Number;

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    }
}
