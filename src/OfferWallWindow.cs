/*
 * Shows loaded offer-wall banners in a window. Init sorts them, lays them out, sends one view
 * event, and sends a show event for each banner whose StatsSendShow is set. DisplayBanners places
 * banners left to right and wraps to a new row when the next step would pass the window width. It
 * then stretches the background to the total height of the rows and shifts the root up to keep the
 * window centred.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfferWallWindow : WindowWithClose
{
	[SerializeField] 
	private GameObject[] _bannerPrefabs;
	[SerializeField] private Vector2 _bannerOffset = new Vector2(10, 36);

	[SerializeField]
	private Transform _bannersParent;
	[SerializeField] 
	private tk2dSlicedSprite _background;
	[SerializeField]
	private float _windowWidth = 520;
	[SerializeField] 
	private Transform _root;

	/// <summary>
	/// Next free slot. It starts at the origin and moves down one row height on each wrap.
	/// </summary>
	private Vector3 _currentBannerPosition;
	/// <summary>
	/// Base background height, grown by each row's height.
	/// </summary>
	private float _verticalBackgroundSize = 100f;
	private float _defaultBackgroundSize;

	public void Init(List<OfferWallBannerCompleteInfo> banners)
	{
		banners.Sort();
		DisplayBanners(banners);
		CrossPromoAnalytics.SendOfferWallView(banners.Count);
		foreach (OfferWallBannerCompleteInfo banner in banners)
		{
			if (banner.BannerInfo.StatsSendShow)
			{
				CrossPromoAnalytics.SendEvent(CrossPromoAnalytics.GetEventJson("show", AppController.GetInstance().OfferWallLoader.ClientInfo, banner.BannerInfo));
			}
		}
	}

	private void DisplayBanners(List<OfferWallBannerCompleteInfo> banners)
	{
		_defaultBackgroundSize = _background.dimensions.y;
		float maxHeightInRow = 0;
		foreach (OfferWallBannerCompleteInfo bannersInfo in banners)
		{
			OfferWallBannerFormat.Size type = bannersInfo.BannerInfo.Format.GetBannerType();
			// The prefab array is indexed by the numeric value of the size enum, so its order must
			// follow that enum.
			GameObject banner = (GameObject) Instantiate(_bannerPrefabs[(int) type]);
			OfferWallBanner cachedBanner = banner.GetComponent<OfferWallBanner>();
			cachedBanner.Init(bannersInfo, banners.Count);
			banner.name = banner.name + " " + banners.IndexOf(bannersInfo);
			Transform bannerTransform = banner.transform;
			bannerTransform.parent = _bannersParent;
			float xOffsetNextBanner = bannersInfo.BannerInfo.Format.Width + _bannerOffset.x;
			Vector3 tempNewBannerPosition = _currentBannerPosition + new Vector3(xOffsetNextBanner, 0);
			// Example with width 520 and an x offset of 10: 250-wide banners step by 260. A second
			// banner fits at 260, because reaching exactly 520 is not past the limit, and a third
			// wraps.
			if (tempNewBannerPosition.x > _windowWidth)
			{
				_currentBannerPosition = new Vector3(0, _currentBannerPosition.y - maxHeightInRow, 0);
				_verticalBackgroundSize += maxHeightInRow;
				maxHeightInRow = 0;
			}
			Vector3 autowrapVector = new Vector3();
			// A small banner that is last and starts a row is shifted right by half its width.
			if (banners.IndexOf(bannersInfo) == banners.Count - 1 && type ==  OfferWallBannerFormat.Size.Small250
				&& _currentBannerPosition.x == 0)
			{
				autowrapVector = new Vector3(bannersInfo.BannerInfo.Format.Width / 2, 0, 0);
			}
			bannerTransform.localPosition = _currentBannerPosition + autowrapVector;
			_currentBannerPosition += new Vector3(xOffsetNextBanner, 0, 0);
			// Row height is the tallest banner plus the vertical gap, for example 137 + 36 = 173.
			maxHeightInRow = Mathf.Max(maxHeightInRow, _bannerOffset.y + bannersInfo.BannerInfo.Format.Height);

			if (banners.IndexOf(bannersInfo) == banners.Count - 1)
			{
				_verticalBackgroundSize += maxHeightInRow;
			}
		}
		_background.dimensions = 
			new Vector2(_background.dimensions.x, _verticalBackgroundSize);
		// Lifting the root by half the growth keeps the window centred. Two 173-high rows give 100
		// + 346 = 446.
		_root.localPosition = new Vector3(0, (_verticalBackgroundSize - _defaultBackgroundSize) / 2, 0);	
	}
}
