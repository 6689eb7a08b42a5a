using UnityEngine;
using System.Collections;
using RenviRel.World.Streaming;

/*
TESTS

-- Scene loading / unloading -- 
Long loading times due to lightmaps

-- Mesh Renderer instantiation change --
MeshRenderer test, add variable to object that doesn't do anything fixed lightmapping issue

-- AssetBundle approach
When instantiating an AssetBundle twice, it will throw an error. (Loading it multiple times is not an option due to RAM).
According to online sources you are *supposed* to unload AssetBundles after you've instantiated the object however this proved ineffecient and throws a missing references error.
The only downside of AssetBundles over SceneLoading is that no lightmapping bugs occur. 

*/

public class AsyncSceneLoadTest : MonoBehaviour
{
    public string sceneName;
    public GameObject test;

    AssetBundle bundle;

    public string assetBundleName = "test.unity3d";

    [ContextMenu("Test")]
    public void Test()
    {
        StartCoroutine(Test2());        
    }

    IEnumerator Test2()
    {
        yield return new WaitForSeconds(2);

        AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
        yield return async;

        Debug.Log("Loading complete");
    }

    [ContextMenu("Cleanup")]
    void TestCleanup()
    {
        StartCoroutine(UpdateCleanup());
    }

    IEnumerator UpdateCleanup()
    {
        while (true)
        {
            Debug.Log("Loading scene...");

            yield return new WaitForSeconds(2);

            AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
            yield return async;

            yield return new WaitForSeconds(2);

            Debug.Log("Destroying...");

            GameObject root = GameObject.Find("Root");
            Destroy(root);

            yield return new WaitForSeconds(2);

            Debug.Log("Unloading...");

            SceneInfoTest info = GameObject.Find("Info").GetComponent<SceneInfoTest>();
            Destroy(info.gameObject);

            Resources.UnloadUnusedAssets();
        }
    }

    [ContextMenu("AssetBundle download")]
    void TestAssetBundle()
    {
        StartCoroutine(DownloadFromStreamingAssetsFolder(assetBundleName));
    }

    public IEnumerator DownloadFromStreamingAssetsFolder(string assetBundleName)
    {
        yield return new WaitForSeconds(2);

        //Load with WWW, Uri file:// as the string "weburl".
        WWW file = new WWW("file://" + Application.streamingAssetsPath + "/" + assetBundleName);

        yield return file;

        //Access assetBundle as bundle.
        bundle = file.assetBundle;
        file.Dispose();

        Debug.Log("AssetBundle ready.");
    }

    [ContextMenu("AssetBundle instantiate")]
    void InstantiateChunk()
    {
        Instantiate(bundle.mainAsset);
    }

    [ContextMenu("AssetBundle unload")]
    void UnloadBundle()
    {
        bundle.Unload(true);
    }
}
