/*
 * Loads a Resources asset without blocking and passes it to a callback. Load stores the callback
 * in the shared OnLoading field, so a second call made before the first finishes sends both
 * results to the newer callback.
 */
using System;
using UnityEngine;
using System.Collections;
public class AsyncLoading : MonoBehaviour
{
    public Action<UnityEngine.Object> OnLoading;
    void Start()
    {

    }

    void Update()
    {

    }

    public void Load(String path, Action<UnityEngine.Object> onLoading)
    {
        OnLoading = onLoading;
        StartCoroutine(LoadAsync(path));
    }

    public IEnumerator LoadAsync(String path)
    {
        var request = Resources.LoadAsync(path);
        yield return request;

        if (OnLoading != null)
        {
            OnLoading(request.asset);
        }
    }
}
