/*
 * Loads Unity assets asynchronously, either from Resources or from asset bundles. Bundles are
 * first downloaded with WWW and stored in a cache folder under persistentDataPath, each named by
 * the MD5 of its URI. Each public request takes the next number from a static counter, starts a
 * coroutine and returns that number at once. The outcome arrives later through the load or caching
 * events with the same number, so callers should subscribe before requesting. A bundle is
 * downloaded only when IsBundleCached finds no file for its URI; it is then loaded from that file
 * and unloaded once the asset has been taken.
 */
using System;
using System.IO;

using UnityEngine;

using Extensions.System;

public class DynamicAssetManager : Singleton<DynamicAssetManager>
{
    public event Action<int, string> OnAssetLoadError = delegate { };
    public event Action<int, UnityEngine.Object> OnAssetLoadSuccess = delegate { };

    public event Action<int, string> OnBundleCachingError = delegate { };
    public event Action<int> OnBundleCachingSuccess = delegate { };

    private string CacheFolder
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "cache");
        }
    }

    /// <summary>
    /// Shared by requests of every kind, CacheBundle included, so ids never repeat across them. It
    /// starts at 0 and is never reset.
    /// </summary>
    private static int currentAssetId = 0;

    /// <summary>
    /// An unknown location throws, but by then the id has already been used up.
    /// </summary>
    public int LoadAssetAsync<T>(ResourcePath resource) where T : UnityEngine.Object
    {
        int resultAssetId = currentAssetId;
        currentAssetId++;

        switch (resource.location)
        {
            case ResourceLocation.AssetBundle:
                StartCoroutine(StartLoadingAssetFromBundleURLAsync<T>(resource.bundleUri, resource.assetName, resultAssetId));
                return resultAssetId;
            case ResourceLocation.Resources:
                StartCoroutine(StartLoadingResourceAsync<T>(resource.assetName, resultAssetId));
                return resultAssetId;
            default:
                throw new InvalidOperationException("Resource location is invalid.");
        }
    }

    public int LoadAssetFromBundleAsync<T>(string uri, string assetName) where T : UnityEngine.Object
    {
        int resultAssetId = currentAssetId;
        currentAssetId++;

        StartCoroutine(StartLoadingAssetFromBundleURLAsync<T>(uri, assetName, resultAssetId));
        return resultAssetId;
    }

    public int LoadAssetFromResourcesAsync<T>(string assetName) where T : UnityEngine.Object
    {
        int resultAssetId = currentAssetId;
        currentAssetId++;

        StartCoroutine(StartLoadingResourceAsync<T>(assetName, resultAssetId));
        return resultAssetId;
    }

    /// <summary>
    /// Only checks that a file with the hashed name exists, not that its content is a readable
    /// bundle.
    /// </summary>
    public bool IsBundleCached(string bundleUri)
    {
        return Directory.Exists(CacheFolder) &&
               File.Exists(Path.Combine(CacheFolder, bundleUri.MD5AsString()));
    }
    
    public int CacheBundle(string bundleUri)
    {
        int resultAssetId = currentAssetId;
        currentAssetId++;

        StartCoroutine(StartCachingBundle(bundleUri, resultAssetId));
        return resultAssetId;
    }


    /// <summary>
    /// Removes only the files directly inside the cache folder and keeps the folder itself, so
    /// later downloads write into it without creating it.
    /// </summary>
    public void DeleteCache()
    {
        if (Directory.Exists(CacheFolder))
        {
            string[] files = Directory.GetFiles(CacheFolder);

            foreach (string file in files)
            {
                File.Delete(file);
            }
        }
    }

    int cachingRequestCount;
    /// <summary>
    /// Downloads the bundle and writes it to the cache even when a file for this URI already
    /// exists, overwriting that file. cachingRequestCount only numbers the calls in the log.
    /// </summary>
    private System.Collections.IEnumerator StartCachingBundle(
        string bundleUri,
        int id
    )
    {
        Debug.Log("Test" + cachingRequestCount);
        cachingRequestCount++;
        if (!Directory.Exists(CacheFolder)) // Chequear si el directorio de caché existe.
        {
            Directory.CreateDirectory(CacheFolder); // Crear el directorio de caché.
        }

        string bundleFilePath = Path.Combine(CacheFolder, bundleUri.MD5AsString());
        
        using WWW www = new WWW(bundleUri);
        
        // Polls once a second in scaled time, so a Time.timeScale of 0 stalls this wait. The
        // bundle loader below waits in real time instead.
        while (!www.isDone)
        {
            Debug.Log("Waiting2...");
            yield return new WaitForSeconds (1f);
        }

		if (string.IsNullOrEmpty(www.error)) // Si fue descargado correctamente, agregarlo al cache.
		{ 
            Debug.Log("fail");
            File.WriteAllBytes(bundleFilePath, www.bytes);
			// Raised only after the file has been written, so a handler can load the bundle from
			// the cache straight away.
			OnBundleCachingSuccess(id);
		}
		else // Si la descarga falló, mostrar error.
		{
			string errorMessage = string.Format(
				"[DynamicAssetManager] The bundle at uri '{0}' was not cached. Error message: {1}",
				bundleUri,
				www.error
			);

			OnBundleCachingError(id, errorMessage);
			Debug.LogWarning(errorMessage);

			yield break;
		}

        yield return null;
    }

    private System.Collections.IEnumerator StartLoadingAssetFromBundleURLAsync<T>(
        string bundleUri,
        string assetName,
        int id
    ) where T : UnityEngine.Object
    {
        if (!IsBundleCached(bundleUri)) // Chequear si el bundle no está en el cache y descargarlo, si es que no lo está.
        {
            if (!Directory.Exists(CacheFolder)) // Chequear si el directorio de caché existe.
            {
                Directory.CreateDirectory(CacheFolder); // Crear el directorio de caché.
            }

            // Same hashed name that IsBundleCached and the load below compute, so all three must
            // stay in agreement.
            string bundleFilePath = Path.Combine(CacheFolder, bundleUri.MD5AsString());

            using WWW www = new WWW(bundleUri);
            while (!www.isDone)
            {
                // Real-time wait, so the download is still polled while Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(0.6666f);
            }
            if (string.IsNullOrEmpty(www.error)) // Si fue descargado correctamente, agregarlo al cache.
            {
                File.WriteAllBytes(bundleFilePath, www.bytes);
            }
            else // Si la descarga falló, mostrar error.
            {
                string errorMessage = string.Format(
                    "[DynamicAssetManager] The asset '{1}' from bundle at uri '{0}' was not loaded. Error message: {2}",
                    bundleUri,
                    assetName,
                    www.error
                );

                OnAssetLoadError(id, errorMessage);
                Debug.LogWarning(errorMessage);

                // Nothing is written when a download fails, so the next request for this URI tries
                // to download it again.
                yield break;
            }

        }

        AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(Path.Combine(CacheFolder, bundleUri.MD5AsString())); // Cargar el AssetBundle desde la ruta del caché.

        // Resumes once the bundle file has been read from disk.
        yield return bundleLoadRequest;

        AssetBundle assetBundle = bundleLoadRequest.assetBundle;

        if (assetBundle != null) // Si pudo cargar el AssetBundle, proceder con la descarga del recurso.
        {
            T asset = assetBundle.LoadAsset<T>(assetName);

            if (asset != null)
            {
                OnAssetLoadSuccess(id, asset);
                Debug.LogFormat(
                    "[DynamicAssetManager] The asset '{1}' from bundle at uri '{0}' was loaded successfully.",
                    bundleUri,
                    assetName
                );
            }
            else
            {
                string errorMessage = string.Format(
                    "[DynamicAssetManager] The asset '{1}' from bundle at uri '{0}' was not loaded. Error message: {2}",
                    bundleUri,
                    assetName,
                    "The asset was not found inside the bundle."
                );

                OnAssetLoadError(id, errorMessage);
                Debug.LogWarning(errorMessage);
            }

            // Passing false unloads the bundle but keeps objects already loaded from it, so the
            // asset handed to OnAssetLoadSuccess stays usable. The next request loads the bundle
            // from the file again.
            assetBundle.Unload(false);
        }
        else
        {
            // A cached file that cannot be read stays in the cache, so later requests for this URI
            // end here again without downloading, until DeleteCache removes the file.
            string errorMessage = string.Format(
                "[DynamicAssetManager] The asset '{1}' from bundle at uri '{0}' was not loaded. Error message: {2}",
                bundleUri,
                assetName,
                "The asset bundle cannot be readed."
            );

            OnAssetLoadError(id, errorMessage);
            Debug.LogWarning(errorMessage);
        }
    }

    private System.Collections.IEnumerator StartLoadingResourceAsync<T>(
        string assetName,
        int id
    ) where T : UnityEngine.Object
    {
        ResourceRequest request = Resources.LoadAsync<T>(assetName);

        // StartCoroutine runs this body up to its first yield inside the call, so this error is
        // raised before LoadAssetFromResourcesAsync returns the id.
        if (request == null)
        {
            OnAssetLoadError(id, string.Format("[DynamicAssetManager] The asset '{0}' from resources was not requested.", assetName));
            yield break;
        }

        yield return request;

        // The as cast gives null both when nothing exists at the path and when the asset is of
        // another type, and both cases take the error branch.
        T asset = request.asset as T;

        if (asset != null)
        {
            OnAssetLoadSuccess(id, asset);
            Debug.LogFormat("[DynamicAssetManager] The asset '{0}' from resources was loaded successfully.", assetName);
        }
        else
        {
            string errorMessage = string.Format("[DynamicAssetManager] The asset '{0}' from resources was not loaded.", assetName);

            OnAssetLoadError(id, errorMessage);
            Debug.LogWarning(errorMessage);
        }
    }  
}
