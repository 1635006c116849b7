/*
 * Loads cross-promo offer-wall banners. Init restores the cache record from player prefs and
 * deletes expired files. The LoadOfferWall coroutine then requests the banner list for this
 * platform and language, trims it with CutBanners and passes it to PreloadBanners. Each banner
 * comes from the disk cache when both its record and its file exist; otherwise it is downloaded
 * and written to disk. Only a banner that ends up with a texture is wrapped in a hidden persistent
 * sprite and added to LoadedBanners. IsOfferWallReady compares that list with the planned count,
 * so a failed banner keeps the wall unready. Init must run before LoadOfferWall, because
 * LoadOfferWall uses LoadedBanners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class OfferWallLoader : MonoBehaviour
{
	private const int CLIENT_ID_ANDROID = 235;
	private const int CLIENT_ID_IOS = 239;
	/// <summary>
	/// Cache lifetime of 30 days, renewed each time a banner is reported loaded.
	/// </summary>
	readonly TimeSpan EXPIRATION_SPAN = new TimeSpan(30,0,0,0);

	private bool _testMode;
	/// <summary>
	/// Number of banners the current load aims for. IsOfferWallReady treats zero as not ready.
	/// </summary>
	private int _bannersToLoadCount;
	private OfferWallCacheData _cacheData;
	private string _cacheBannerPath;
	/// <summary>
	/// Set once and never cleared, so LoadOfferWall does its work only on its first call per
	/// instance.
	/// </summary>
	private bool _isLoadingStarted;

	public List<OfferWallBannerCompleteInfo> LoadedBanners { get; private set; }
	public OfferWallClientInfo ClientInfo { get; private set; }

	public void Init()
	{
		LoadedBanners = new List<OfferWallBannerCompleteInfo>();
		_cacheBannerPath = Application.persistentDataPath + @"/offerwall/";
		_cacheData = PlayerPrefsSaver.ReadOfferWallCacheData();
		CleanCache();
	}

	private string GetUrl()
	{
		StringBuilder sb = new StringBuilder();
		// iPhone players send the iOS client ID; every other platform sends the Android one.
		int clientId = Application.platform == RuntimePlatform.IPhonePlayer ? CLIENT_ID_IOS : CLIENT_ID_ANDROID;
		sb.Append("http://crosspromo.example/v1");
		sb.AppendFormat("?clientId={0}&", clientId);
		sb.AppendFormat("targetLocale={0}", LangManager.GetCurrentLanguageISO());
		return sb.ToString();
	}

	/// <summary>
	/// Coroutine, to be run with StartCoroutine. A network error leaves bannersInfo null, so
	/// nothing is loaded and the wall stays unready.
	/// </summary>
	public IEnumerator LoadOfferWall()
	{
		if (!_isLoadingStarted)
		{
			_isLoadingStarted = true;
			LoadedBanners.Clear();
			List<OfferWallBannerInfo> bannersInfo = null;

			if (_testMode)
			{
				bannersInfo = new List<OfferWallBannerInfo>();
				PrepareTestBanners(bannersInfo);

				_bannersToLoadCount = bannersInfo.Count;

				foreach (var banner in bannersInfo)
				{
					PrepareBannerTexture(null, banner);
				}
			}
			else
			{
				WWW www = new WWW(GetUrl());
				yield return www;

				if (string.IsNullOrEmpty(www.error))
				{
					OfferWallServerResponce response = new OfferWallServerResponce();
					response.ReadFromJson(new JsonObject.JSON(www.text));
					bannersInfo = response.Banners;
					ClientInfo = response.ClientInfo;
				}
			}

			if (bannersInfo != null)
			{
				// CutBanners sorts the list in place before trimming it. The count is set before
				// the preload so that IsOfferWallReady can compare against it while banners
				// arrive.
				List<OfferWallBannerInfo> bannersToLoad = CutBanners(bannersInfo);
				_bannersToLoadCount = bannersToLoad.Count;
				// Waiting on the nested coroutine keeps LoadOfferWall running until every banner
				// has been tried.
				yield return StartCoroutine(PreloadBanners(bannersToLoad));
			}
		}
	}

	/// <summary>
	/// Banners load one after another, not in parallel. A banner whose texture is still null after
	/// loading is skipped, so LoadedBanners ends up shorter than _bannersToLoadCount.
	/// </summary>
	private IEnumerator PreloadBanners(List<OfferWallBannerInfo> bannersToLoad)
	{
		foreach (var banner in bannersToLoad)
		{
			Texture2D tex = null;
			string cachedPath = GetCachedBannerPath(banner);
			bool isBannerCachedBefore = _cacheData.IsBannerCached(banner);
			bool isBannerExists = File.Exists(cachedPath);

			if (isBannerCachedBefore && isBannerExists)
			{
				tex = TryLoadBannerFromDisk(cachedPath, banner);
				yield return new WaitForSeconds(0.5f); // emulate load
			}
			else
			{
				WWW www = new WWW(banner.DisplayInfo.remotePath);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					tex = www.texture;
				}
			}

			if (tex != null)
			{
				PrepareBannerTexture(tex, banner);
				bool readyToReport = true;
				// if the banner was loaded from disk, there's no need to write it back to local cache
				if (!isBannerCachedBefore || !isBannerExists)
				{
					// if we failed to write image to disk, the banner should not be counted as loaded, 
					// since we can't count on it being available after next app restart
					readyToReport = TryWriteBannerToDisk(tex, banner, cachedPath);
				}
				if (readyToReport)
				{
					// Reporting a disk-loaded banner again pushes its expiry 30 days past now. The
					// record is saved after every banner rather than once at the end.
					_cacheData.ReportBannerLoaded(banner.ID, DateTime.Now + EXPIRATION_SPAN, cachedPath);
					WriteCacheData();
				}
			}
		}
	}

	/// <summary>
	/// Returns null when opening or reading throws. When LoadImage decodes the image, it replaces
	/// the size taken from the banner format with the image's own size.
	/// </summary>
	private Texture2D TryLoadBannerFromDisk(string cachedPath, OfferWallBannerInfo banner)
	{
		Texture2D tex = null;
		try
		{
			using (FileStream stream = File.OpenRead(cachedPath))
			{
				byte[] buffer = new byte[stream.Length];
				stream.Read(buffer, 0, buffer.Length);
				tex = new Texture2D(banner.Format.Width, banner.Format.Height, TextureFormat.RGB24, false);
				tex.LoadImage(buffer);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			// whatever, continue without cache
		}
		return tex;
	}

	/// <summary>
	/// Returns true when the file is written or already exists, and false only when an exception is
	/// caught. The cache directory is created on first use.
	/// </summary>
	private bool TryWriteBannerToDisk(Texture2D tex, OfferWallBannerInfo banner, string path)
	{
		try
		{
			if (!Directory.Exists(_cacheBannerPath))
			{
				Directory.CreateDirectory(_cacheBannerPath);
			}
			if (!File.Exists(path))
			{
				// Encoded as JPEG at quality 85 to match the .jpg name built by
				// GetCachedBannerPath.
				byte[] pngData = tex.EncodeToJPG(85);
				using (FileStream stream = new FileStream(path, FileMode.Create))
				{
					stream.Write(pngData, 0, pngData.Length);
				}
				return true;
			}
			return true;
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			// whatever, continue without cache
		}
		return false;
	}

	/// <summary>
	/// Wraps the texture in a tk2d sprite at one pixel per meter, hidden and named after the banner
	/// ID. DontDestroyOnLoad keeps the sprite and its collection across scene loads. In test mode
	/// no sprite is made and the entry holds null.
	/// </summary>
	private void PrepareBannerTexture(Texture2D tex, OfferWallBannerInfo banner)
	{
		tk2dSprite offerWallBannerSprite = null;
		if (!_testMode)
		{
			tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.PixelsPerMeter(1);
			Rect bounds = new Rect(0, 0, tex.width, tex.height);
			Vector2 pivot = new Vector2(0, 0);

			GameObject bannerObject = tk2dSprite.CreateFromTexture(tex, size, bounds, pivot);
			bannerObject.SetActive(false);
			bannerObject.name = "offerwall-" + banner.ID.ToString();
			offerWallBannerSprite = bannerObject.GetComponent<tk2dSprite>();
			DontDestroyOnLoad(offerWallBannerSprite);
			DontDestroyOnLoad(offerWallBannerSprite.Collection);
		}
		OfferWallBannerCompleteInfo completeInfo = new OfferWallBannerCompleteInfo(banner, offerWallBannerSprite);
		LoadedBanners.Add(completeInfo);
	}

	private string GetCachedBannerPath(OfferWallBannerInfo info)
	{
		return _cacheBannerPath + info.ID.ToString() + ".jpg";
	}

	/// <summary>
	/// Example: 3 planned and 2 loaded gives false, and 3 of 3 gives true.
	/// </summary>
	public bool IsOfferWallReady()
	{
		if (_bannersToLoadCount > 0)
		{
			return (_bannersToLoadCount == LoadedBanners.Count);
		}
		return false;
	}

	/// <summary>
	/// With exactly one big banner, it keeps that banner plus up to four small ones. With two or
	/// more big banners, it keeps up to three of them and no small ones. With no big banner, it
	/// keeps up to four small ones. Banners of any other size are dropped. Example: 1 big and 6
	/// small gives 5 banners; 2 big and 6 small gives 2.
	/// </summary>
	private List<OfferWallBannerInfo> CutBanners(List<OfferWallBannerInfo> banners)
	{
		banners.Sort();
		List<OfferWallBannerInfo> result = new List<OfferWallBannerInfo>();
		List<OfferWallBannerInfo> smallBanners = new List<OfferWallBannerInfo>();
		List<OfferWallBannerInfo> bigBanners = new List<OfferWallBannerInfo>();

		SplitBanners(banners, smallBanners, bigBanners);

		int oldSmall = Mathf.Min(smallBanners.Count, 4);
		int oldBig = Mathf.Min(bigBanners.Count, 3);

		if (bigBanners.Count > 0)
		{
			if (bigBanners.Count == 1)
			{
				result.Add(bigBanners[0]);
				AddBanners(result, oldSmall, smallBanners);
			}
			else
			{
				AddBanners(result, oldBig, bigBanners);
			}
		}
		else
		{
			AddBanners(result, oldSmall, smallBanners);
		}
		return result;
	}

	/// <summary>
	/// Takes the first maxCount items. Callers pass a count already clamped to source.Count, so the
	/// index stays in range.
	/// </summary>
	private void AddBanners(List<OfferWallBannerInfo> result, int maxCount, List<OfferWallBannerInfo> source)
	{
		for (int i = 0; i < maxCount; ++i)
		{
			result.Add(source[i]);
		}
	}

	/// <summary>
	/// Sizes other than Big510 and Small250 match no case and go into neither list.
	/// </summary>
	private void SplitBanners(List<OfferWallBannerInfo> source, List<OfferWallBannerInfo> small, List<OfferWallBannerInfo> big)
	{
		foreach (var banner in source)
		{
			switch (banner.Format.GetBannerType())
			{
				case OfferWallBannerFormat.Size.Big510:
					big.Add(banner);
					break;
				case OfferWallBannerFormat.Size.Small250:
					small.Add(banner);
					break;
			}
		}
	}

	private void WriteCacheData()
	{
		PlayerPrefsSaver.WriteOfferWallCacheData(_cacheData);
	}

	/// <summary>
	/// Deletes the files of the records GetExpiredBanners returns for the current time. A failed
	/// delete is logged and the loop continues.
	/// </summary>
	private void CleanCache()
	{
		List<OfferWallCacheItem> availableForDeletion = _cacheData.GetExpiredBanners(DateTime.Now);
		foreach (var cacheRecord in availableForDeletion)
		{
			try
			{
				File.Delete(cacheRecord.Path);
				Debug.Log("delecte cahce");
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	/// <summary>
	/// Builds four small-format entries of 250 by 137 with weight 50. Their ID and remote path are
	/// not set here.
	/// </summary>
	private void PrepareTestBanners(List<OfferWallBannerInfo> source)
	{
		for (int i = 0; i < 4; ++i)
		{
			OfferWallBannerInfo info = new OfferWallBannerInfo();
			info.Format.Code = "mobile-offerwall-250";
			info.Format.Height = 137;
			info.Format.Width = 250;
			info.Weight = 50;
			source.Add(info);
		}
	}
}
