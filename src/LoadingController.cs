/*
 * Provides a single loading overlay. Instance returns the registered component, or builds one from
 * the prefab at Resources "Prefab/Loading". Setting IsLoading shows or hides the panel and
 * restarts the spinner coroutine, which also clears the flag itself after a bounded time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
public class LoadingController : MonoBehaviour
{
    public GameObject PanelLoading, iconLoading;
    private bool isLoading = false;
    static LoadingController instance;
    public static LoadingController Instance

    {
        get
        {
            if (instance != null)
                return instance;
            // Awake on the new copy also assigns instance; this returns null if the prefab or its
            // component is absent.
            GameObject loading = Instantiate(Resources.Load("Prefab/Loading", typeof(GameObject))) as GameObject;
            instance = loading != null ? loading.GetComponent<LoadingController>() : null;
            if (instance == null)
                Debug.Log("null");
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    IEnumerator IELoadScene(string nameLevel)
    {
        IsLoading = true;
        AsyncOperation async = SceneManager.LoadSceneAsync(nameLevel);
        yield return async;
        IsLoading = false;
    }

    public void LoadScene(string nameLevel)
    {
        Debug.Log(nameLevel);
        IsLoading = true;
        // SceneManager.LoadScene completes on the next frame, so the overlay is switched on and
        // off within this one call.
        SceneManager.LoadScene(nameLevel);
        IsLoading = false;
    }

    public bool IsLoading
    {
        get
        {
            return isLoading;
        }
        set
        {
            isLoading = value;
            PanelLoading.SetActive(value);
            // This also stops a running IELoadScene, because it belongs to the same component.
            StopAllCoroutines();
			if (value)
			{
				StartCoroutine(IELoading());
			}
        }
    }

    IEnumerator IELoading()
    {
        int rotation = 20;
        // Each step turns the icon 20 degrees and waits at least 0.01 s, so 1000 steps give a
        // timeout of roughly 10 seconds or more, after which the overlay hides itself.
        for (int count = 0; isLoading && count < 1000; count++)
        {
            iconLoading.transform.Rotate(Vector3.back * rotation);
            yield return new WaitForSeconds(0.01f);
        }
        IsLoading = false;
    }
}
