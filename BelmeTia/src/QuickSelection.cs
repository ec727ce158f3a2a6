/*
 * Base for up/down carousels. Init wraps a list in a QuickSelectionPool and shows the arrow
 * buttons only when there are at least two items. Each arrow press moves the pool one step and
 * passes the new model to the overridable OnSelection. It also loads preview images from asset
 * bundles through Unity's cache, handing each bundle to OnAssetDownloadSuccess before unloading
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuickSelection : MonoBehaviour
{
	private QuickSelectionPool pool;
	public GameObject buttonUp;
	public GameObject buttonDown;

	public int CurrentIndex {
		get {
			// Reports 0 before Init, the same index the first item has once a pool exists.
			if (pool == null)
				return 0;
			return pool.Index;
		}
	}

	void Awake ()
	{
		buttonUp.SetActive (false);
		buttonDown.SetActive (false);
	}

	public void Init (IList list)
	{
		if (list == null || list.Count < 2) {
			buttonUp.SetActive (false);
			buttonDown.SetActive (false);
		}
		else {
			buttonUp.SetActive (true);
			buttonDown.SetActive (true);
		}
		
		pool = new QuickSelectionPool (list);
	}

	public void OnUpPressed ()
	{
		// Presses before Init are ignored.
		if (pool != null)
			OnSelection (pool.GetNext ());
	}

	public void OnDownPressed ()
	{
		if (pool != null)
			OnSelection (pool.GetPrevious ());
	}

	public virtual void OnSelection (EBModel selectedObject)
	{

	}

	public virtual void OnAssetDownloadSuccess (AssetBundle assetBundle, SpriteRenderer renderer)
	{		
		// The bundle's main asset must be a Texture2D; the sprite covers the whole texture with
		// its pivot at the bottom-left.
		Texture2D texture = assetBundle.mainAsset as Texture2D;
		renderer.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.zero);
	}


	public IEnumerator GetDownloadedImage (int version, string url, SpriteRenderer renderer)
	{
		// Waits until the cache is ready; a cached bundle with the same version is reused rather
		// than downloaded again.
		while (!Caching.ready)
			yield return null;

		// Start a download of the given URL
		using (WWW www = WWW.LoadFromCacheOrDownload (url, version)) {
			// Wait for download to complete
			yield return www;
			if (www.error != null)
				throw new System.Exception ("WWW download had an error:" + www.error);
            
			OnAssetDownloadSuccess (www.assetBundle, renderer);
			// Unload(false) frees the bundle while keeping assets already loaded from it, such as
			// the sprite's texture.
			www.assetBundle.Unload (false);
		}
	}			
}
