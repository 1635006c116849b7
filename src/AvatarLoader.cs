/*
 * Loads avatar textures in a coroutine, first from a PNG cache under persistentDataPath/avatars
 * and otherwise by downloading the URL. A finished attempt raises the base event tagged with the
 * request id, carrying the texture or null when there is no network, a timeout or a download
 * error. Empty and .gif URLs end with no event. Downloaded images are re-encoded as PNG and cached
 * when data.Write is set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;

public class AvatarLoader : AbstractAvatarLoader
{
	private const float DOWNLOADING_TIMEOUT = 15f;

	private IEnumerator LoadAvatarIEnumerator(LoadAvatarData data)
	{
		if (string.IsNullOrEmpty(data.Url))
		{
			yield break;
		}
		if (IsGif(data.Url))
		{
			yield break;
		}
		// The cache path depends only on network type and id, so a changed picture URL still hits
		// the old cached file.
		string path = GetAvatarPath(data);
		string directory = GetAvatarDirectory();
		if (!Directory.Exists(directory))
		{
			Directory.CreateDirectory(directory);
		}
		if (File.Exists(path))
		{
			byte[] sdata;
			using (FileStream file = new FileStream(path, FileMode.Open))
			{
				sdata = new byte[file.Length];
				file.Read(sdata, 0, (int)file.Length);
			}
			// The 64x64 size is only initial; LoadImage resizes the texture to the decoded image.
			Texture2D tmptex = new Texture2D(64, 64, TextureFormat.RGBA32, false);
			tmptex.LoadImage(sdata);
			FireOnAvatarLoadedEvent(tmptex, data.Id);
			yield break;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			FireOnAvatarLoadedEvent(null, data.Id);
			yield break;
		}
		WWW www = new WWW(data.Url);
		float timer = 0f;
		// The download is polled once a second. If it completes during the last wait, timer has
		// already reached 15 and the result is still reported as a timeout.
		while (timer < DOWNLOADING_TIMEOUT && !www.isDone)
		{
			yield return new WaitForSeconds(1f);
			timer += 1f;
		}
		if (timer >= DOWNLOADING_TIMEOUT)
		{
			FireOnAvatarLoadedEvent(null, data.Id);
			yield break;
		}
		if (string.IsNullOrEmpty(www.error) && www.texture != null)
		{
			if (data.Write)
			{
				// Caching failures are only logged; the texture is still delivered below.
				byte[] bdata = www.texture.EncodeToPNG();
				try
				{
					using (FileStream file = new FileStream(path, FileMode.Create))
					{
						file.Write(bdata, 0, bdata.Length);
					}
				}
				catch (Exception ex)
				{
					Debug.Log("[AvatarLoader] -> LoadAvatarIEnumerator: exception = " + ex);
				}
			}
			FireOnAvatarLoadedEvent(www.texture, data.Id);
		}
		else
		{
			FireOnAvatarLoadedEvent(null, data.Id);
		}
	}

	public override void LoadAvatar(LoadAvatarData data)
	{
		StartCoroutine(LoadAvatarIEnumerator(data));
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException for URLs shorter than four characters. The comparison is
	/// case-sensitive, so ".GIF" does not match.
	/// </summary>
	public static bool IsGif(string url)
	{
		string last4 = url.Substring(url.Length - 4, 4);
		if (last4 == ".gif")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false for every request.
	/// </summary>
	public override bool IsAvatarCached(LoadAvatarData data)
	{
		return false;
	}

	/// <summary>
	/// Builds {persistentDataPath}/avatars/{NetworkType}{escaped id}.png; the network prefix keeps
	/// equal ids from different networks apart, and escaping strips path-unsafe characters from the
	/// id.
	/// </summary>
	private string GetAvatarPath(LoadAvatarData data)
	{
		StringBuilder dataBuilder = GetDirectoryStringBuilder();
		dataBuilder.Append("/");
		dataBuilder.Append(data.NetworkType);
		dataBuilder.Append(WWW.EscapeURL(data.Id));
		dataBuilder.Append(".png");
		return dataBuilder.ToString();
	}

	private string GetAvatarDirectory()
	{
		return GetDirectoryStringBuilder().ToString();
	}

	private StringBuilder GetDirectoryStringBuilder()
	{
		StringBuilder directory = new StringBuilder();
		directory.Append(Application.persistentDataPath);
		directory.Append("/avatars");
		return directory;
	}

	/// <summary>
	/// Removes the whole avatar folder recursively; errors are logged, not thrown.
	/// </summary>
	public void DeleteCache()
	{
		try
		{
			if (Directory.Exists(GetAvatarDirectory()))
			{
				Directory.Delete(GetAvatarDirectory(), true);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}
}
