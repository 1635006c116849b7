/*
 * Unity test screen whose three button handlers drive a shared adapter: login, friends list and
 * online ping. Each callback appends either the response's error text or the returned data as new
 * lines in one shared Text field. Friend and ping requests are ignored until the adapter reports
 * being logged in, so connect must run first.
 */
#pragma warning disable 0169
#pragma warning restore 0168

using System;
using UnityEngine;
using UnityEngine.UI;

public class LanmezaTest : MonoBehaviour
{
	public Text outputText;
	public LanmezaMobileAdapter adapter;
    public RawImage avatar;

	public void OnConnectButton()
	{
		// Once logged in, a repeated press neither re-initialises the adapter nor logs in again.
		if (adapter.IsLogined) return;
        adapter.Init(new SocialNetworkAppData(), 50);

		adapter.Login((LoginResponse responce) =>
		{
			if (responce.Code != FatumResponseCode.OK)
			{
				outputText.text += Environment.NewLine + responce.Text;
				return;
			}

			outputText.text += Environment.NewLine + adapter.GetUserProfile().Name;
			outputText.text += Environment.NewLine + responce.AccessToken;
			outputText.text += Environment.NewLine + responce.UserId;
            // The avatar texture is looked up from the shared image loader using the profile's
            // picture URL.
            avatar.texture = ImagesLoader.Instance.GetImage(adapter.GetUserProfile().PictureUrl);

            Debug.Log("LANMEZA: " + adapter.GetUserProfile().PictureUrl);
        });
	}

	public void OnFriendsButton()
	{
		if (!adapter.IsLogined) return;
		adapter.GetFriends(new GetFriendsOptions() { InApp = false }, (FriendsListResponse responce) =>
        {
			if (responce.Code != FatumResponseCode.OK)
			{
				outputText.text += Environment.NewLine + responce.Text;
				return;
			}

			for (int i = 0; i < responce.FriendsList.Count; i++)
			{
				// The label counts from one, so index 0 prints "Friend №1".
				outputText.text += Environment.NewLine + "Friend №" + (i + 1);
				outputText.text += Environment.NewLine + responce.FriendsList[i].Uid;
				outputText.text += Environment.NewLine + responce.FriendsList[i].Name;
				outputText.text += Environment.NewLine + responce.FriendsList[i].PictureUrl;
			}
        });
	}

	public void OnOnlineButton()
	{
		if (!adapter.IsLogined) return;
		adapter.PingOnline((BaseResponse responce) =>
        {
			if (responce.Code != FatumResponseCode.OK)
			{
				outputText.text += Environment.NewLine + responce.Text;
				return;
			}

			outputText.text += Environment.NewLine + "Ping success";
        });
	}
}
