using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Clase manejadora de carga dinámica de contenido <see cref="UnityEngine.AssetBundle"/>.
/// </summary>
public class DynamicAssetManager : MonoBehaviour
{
	/// <summary>
	/// Identificador autoincrementable de los activos creados
	/// </summary>
	private static int currentAssetId = 0;

	/// <summary>
	/// Evento llamado cuando ocurre un error de un activo cargado desde un
	/// <see cref="UnityEngine.AssetBundle"/>.
	/// </summary>
	public event Action<int, string> OnAssetLoadError = (int a, string b) => { };

	/// <summary>
	/// Evento llamado cuando un activo ha sido cargado con éxito desde un
	/// <see cref="UnityEngine.AssetBundle"/>.
	/// </summary>
	public event Action<int, UnityEngine.Object> OnAssetLoadSuccess = (int a, UnityEngine.Object b) => { };

	/// <summary>
	/// Evento llamado cuando ocurre un error al recuperar un <see cref="UnityEngine.AssetBundle"/>
	/// </summary>
	public event Action<int, string> OnBundleCachingError = (int a, string b) => { };

	/// <summary>
	/// Evento llamado cuando un <see cref="UnityEngine.AssetBundle"/> fue cacheado con éxito.
	/// </summary>
	public event Action<int> OnBundleCachingSuccess = (int a) => { };

	/// <summary>
	/// Ruta absoluta de la carpeta donde se guardan los <see cref="UnityEngine.AssetBundle"/> cacheados.
	/// </summary>
	private string CacheFolder
	{
		// Cached bundle files live here, each named by the MD5 string of its URI, so one URI
		// always maps to one file.
		get { return Path.Combine(Application.persistentDataPath, "cache"); }
	}

	/// <summary>
	/// Carga de manera asíncrona un activo.
	/// </summary>
	/// <typeparam name="T">Tipo del activo</typeparam>
	/// <param name="resource">Información contenedora de la ruta y nombre del activo</param>
	/// <returns>Devuelve un <see cref="System.Int32"/> como identificador del activo a cargar</returns>
	public int LoadAssetAsync<T>(ResourcePath resource) where T : UnityEngine.Object
	{
		// Ids come from a static counter shared by every load and cache request, so an id is
		// unique across all instances for the process lifetime; the caller must subscribe to the
		// events before the coroutine reports, matching on this id.
		int assetId = DynamicAssetManager.currentAssetId;
		DynamicAssetManager.currentAssetId++;

		switch(resource.location)
		{
			case ResourceLocation.AssetBundle:
				StartCoroutine(this.StartLoadingAssetFromBundleURLAsync<T>(resource.bundleUri, resource.assetName, assetId));
				return assetId;

			case ResourceLocation.Resources:
				StartCoroutine(this.StartLoadingResourceAsync<T>(resource.assetName, assetId));
				return assetId;

			default:
				// Only AssetBundle and Resources are handled; any other location throws here,
				// before an id is handed out to a coroutine.
				throw new System.InvalidOperationException("Resource location is invalid.");
		}
	}

	/// <summary>
	/// Carga de manera asíncrona un activo de un <see cref="UnityEngine.AssetBundle"/> desde una URI.
	/// </summary>
	/// <typeparam name="T">Tipo del activo</typeparam>
	/// <param name="uri">URI que apunta al <see cref="UnityEngine.AssetBundle"/> que contiene al activo a cargar</param>
	/// <param name="assetName">Nombre del activo</param>
	/// <returns>Devuelve un <see cref="System.Int32"/> como identificador del activo a cargar</returns>
	public int LoadAssetFromBundleAsync<T>(string uri, string assetName) where T : UnityEngine.Object
	{
		int assetId = DynamicAssetManager.currentAssetId;
		DynamicAssetManager.currentAssetId++;

		StartCoroutine(this.StartLoadingAssetFromBundleURLAsync<T>(uri, assetName, assetId));
		return assetId;
	}

	/// <summary>
	/// Carga de manera asíncrona un activo de un recurso.
	/// </summary>
	/// <typeparam name="T">Tipo del activo</typeparam>
	/// <param name="assetName">Nombre del activo</param>
	/// <returns>Devuelve un <see cref="System.Int32"/> como identificador del activo a cargar</returns>
	public int LoadAssetFromResourcesAsync<T>(string assetName) where T : UnityEngine.Object
	{
		int assetId = DynamicAssetManager.currentAssetId;
		DynamicAssetManager.currentAssetId++;

		StartCoroutine(this.StartLoadingResourceAsync<T>(assetName, assetId));
		return assetId;
	}

	/// <summary>
	/// Indica si el <see cref="UnityEngine.AssetBundle"/> en la uri indicada está cacheado en el
	/// dispositivo.
	/// </summary>
	/// <param name="bundleUri">URI que apunta hacia el <see cref="UnityEngine.AssetBundle"/> </param>
	/// <returns>Devuelve <c>true</c> o <c>false</c></returns>
	public bool IsBundleCached(string bundleUri)
	{
		// A missing cache folder means nothing has been cached yet, so this returns false without
		// touching the file system further.
		if(Directory.Exists(CacheFolder))
			return File.Exists(Path.Combine(CacheFolder, Extensions.System.StringExtensions.MD5AsString(bundleUri)));

		return false;
	}

	/// <summary>
	/// Guarda en la cache del dispositivo el <see cref="UnityEngine.AssetBundle"/> en la uri indicada.
	/// </summary>
	/// <param name="bundleUri">URI que apunta hacia el <see cref="UnityEngine.AssetBundle"/> </param>
	/// <returns>Devuelve un <see cref="System.Int32"/> como identificador del activo a cachear</returns>
	public int CacheBundle(string bundleUri)
	{
		int assetId = DynamicAssetManager.currentAssetId;
		DynamicAssetManager.currentAssetId++;

		StartCoroutine(this.StartCachingBundle(bundleUri, assetId));
		return assetId;
	}

	/// <summary>
	/// An already-cached bundle raises the success event without being downloaded again.
	/// </summary>
	private IEnumerator StartCachingBundle(string bundleUri, int id)
	{
		if(!IsBundleCached(bundleUri))
		{
			if(!Directory.Exists(CacheFolder))
				Directory.CreateDirectory(CacheFolder);

			string bundleFilePath = Path.Combine(CacheFolder, Extensions.System.StringExtensions.MD5AsString(bundleUri));
			WWW www = new WWW(bundleUri);

			// Polls every 0.1 s rather than yielding the request itself; the download keeps
			// running between polls.
			while(!www.isDone)
				yield return new WaitForSeconds(0.1f);

			if(string.IsNullOrEmpty(www.error))
			{
				// The file is written only on a download without error, so a cache file only ever
				// holds a complete response body.
				File.WriteAllBytes(bundleFilePath, www.bytes);
				this.OnBundleCachingSuccess(id);
			}
			else
			{
				string errorText = string.Format
				(
					"[DynamicAssetManager] The bundle at uri '{0}' was not cached. Error message: {1}",
					bundleUri,
					www.error
				);

				this.OnBundleCachingError(id, errorText);
				Debug.LogWarning(errorText);

				// Stops here so a failed download never leaves a file that IsBundleCached would
				// later report as cached.
				yield break;
			}
		}
		else
		{
			this.OnBundleCachingSuccess(id);
		}

		yield return null;
	}

	/// <summary>
	/// Downloads the bundle into the cache when absent, then always loads it from the cached file,
	/// so every bundle asset goes through disk.
	/// </summary>
	private IEnumerator StartLoadingAssetFromBundleURLAsync<T>(string bundleUri, string assetName, int id) where T : UnityEngine.Object
	{
		if(!IsBundleCached(bundleUri))
		{
			if(!Directory.Exists(CacheFolder))
				Directory.CreateDirectory(CacheFolder);

			string bundleFilePath = Path.Combine(CacheFolder, Extensions.System.StringExtensions.MD5AsString(bundleUri));
			WWW www = new WWW(bundleUri);

			while(!www.isDone)
				yield return new WaitForSeconds(0.5f);

			if(string.IsNullOrEmpty(www.error))
			{
				File.WriteAllBytes(bundleFilePath, www.bytes);
			}
			else
			{
				string errorText = string.Format
				(
					"[DynamicAssetManager] The asset '{1}' from bundle at uri '{0}' was not loaded. Error message: {2}",
					bundleUri,
					assetName,
					www.error
				);

				this.OnAssetLoadError(id, errorText);
				Debug.LogWarning(errorText);

				// On a failed download the load error is raised and no bundle read is attempted.
				yield break;
			}
		}

		// The path must be built the same way as in IsBundleCached and StartCachingBundle, or
		// cached files would not be found.
		AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(Path.Combine(CacheFolder, Extensions.System.StringExtensions.MD5AsString(bundleUri)));
		yield return bundleLoadRequest;

		// A null bundle here means the cached file exists but could not be read as a bundle.
		AssetBundle assetBundle = bundleLoadRequest.assetBundle;

		if(assetBundle != null)
		{
			T asset = assetBundle.LoadAsset<T>(assetName);

			if(asset != null)
			{
				OnAssetLoadSuccess(id, asset);
				Debug.LogFormat("[DynamicAssetManager] The asset '{1}' from bundle at uri '{0}' was loaded successfully.", bundleUri, assetName);
			}
			else
			{
				string errorText = string.Format
				(
					"[DynamicAssetManager] The asset '{1}' from bundle at uri '{0}' was not loaded. Error message: {2}",
					bundleUri,
					assetName,
					"The asset was not found inside the bundle."
				);

				this.OnAssetLoadError(id, errorText);
				// Not finding the asset still falls through to unloading the bundle below.
				Debug.LogWarning(errorText);
			}

			// Descargar el bundle para ahorrar memoria una vez cargado el activo.
			assetBundle.Unload(false);
		}
		else
		{
			string errorText = string.Format
			(
				"[DynamicAssetManager] The asset '{1}' from bundle at uri '{0}' was not loaded. Error message: {2}",
				bundleUri,
				assetName,
				"The asset bundle cannot be readed."
			);

			this.OnAssetLoadError(id, errorText);
			Debug.LogWarning(errorText);
		}
	}

	private IEnumerator StartLoadingResourceAsync<T>(string assetName, int id) where T : UnityEngine.Object
	{
		ResourceRequest request = Resources.LoadAsync<T>(assetName);

		// With a null request the error event is raised but nothing is logged, unlike the other
		// failure paths.
		if(request == null)
		{
			this.OnAssetLoadError(id, string.Format("[DynamicAssetManager] The asset '{0}' from resources was not requested.", assetName));
			yield break;
		}

		yield return request;

		// The "as T" cast turns a resource of the wrong type into null, which is reported as a
		// load error.
		T asset = request.asset as T;

		if(asset != null)
		{
			OnAssetLoadSuccess(id, asset);
			Debug.LogFormat("[DynamicAssetManager] The asset '{0}' from resources was loaded successfully.", assetName);
		}
		else
		{
			string errorText = string.Format("[DynamicAssetManager] The asset '{0}' from resources was not loaded.", assetName);
			this.OnAssetLoadError(id, errorText);
			Debug.LogWarning(errorText);
		}
	}
}
