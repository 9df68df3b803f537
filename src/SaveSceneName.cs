using UnityEngine;

/// <summary>
/// Script сохраняет сцену, что бы потом ее скрыть или показать.
///  
/// </summary>
public class SaveSceneName : MonoBehaviour
{
    /// <summary>
    /// Сохранить
    /// </summary>
    /// <param name="scene"></param>
    public void SaveScene(GameObject scene)
    {
        // The stored object is not checked; ShowScene and HideScene throw if SaveScene was never
        // called.
        saveScene = scene;
    }

    private GameObject saveScene;

    /// <summary>
    /// Показать сценц
    /// </summary>
    public void ShowScene()
    {
        saveScene.SetActive(true);
    }

    /// <summary>
    /// Скрыть сцену
    /// </summary>
    public void HideScene()
    {
        saveScene.SetActive(false);
    }
}
