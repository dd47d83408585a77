/*
 * Places ad views on screen in base-layout units and drives them through the plugin. AdManager
 * builds one Ad per parameter set in Add, numbering each by the count of ads already stored, and
 * later shows, hides or returns them by key. Each Ad subclass turns its centre-based position into
 * a pixel rectangle through the shared Pixel properties and passes its number and rectangle to the
 * plugin. The icon kind hides by moving off screen; the web-view kind hides with a plugin call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.dornetro.unityLibraries {
	public static partial class LS {
		public interface IAdParamSet {
			string key { get; }
		}

		//広告。位置は基準レイアウトの単位（中心が原点、上が正）で、広告の中心を指す
		public abstract class Ad {
			/// <summary>
			/// Index passed to each plugin call for this ad. AdManager.Add sets it to the
			/// dictionary count at insertion, so the first ad is 0 and the second is 1.
			/// </summary>
			protected readonly int number;
			protected readonly int width;
			protected readonly int height;
			/// <summary>
			/// Neither constructor sets x, so it stays 0 until Move and a new ad starts centred
			/// horizontally.
			/// </summary>
			protected float x;
			protected float y;

			protected Ad(int number, int width, int height, float y) {
				this.number = number;
				this.width = width;
				this.height = height;
				this.y = y;
			}

			public abstract void Show();
			public abstract void Hide();
			public abstract void Move(float x, float y);

			/// <summary>
			/// The left edge in layout units is the centre x minus half the width; it is scaled and
			/// offset from the screen's horizontal centre. x is truncated to int before the
			/// subtraction.
			/// </summary>
			protected int PixelX {
				get { return Screen.width / 2 + dornetroUnityPlugin2.getRatioCalculatedSize((int)x - width / 2); }
			}

			/// <summary>
			/// Top edge in pixels, measured downward. Layout y grows upward, so y plus half the
			/// height is subtracted from the screen's vertical centre: for y = 100 and height = 50
			/// the top is 125 units up, giving Screen.height / 2 minus the scaled 125.
			/// </summary>
			protected int PixelY {
				get { return Screen.height / 2 - dornetroUnityPlugin2.getRatioCalculatedSize((int)y + height / 2); }
			}

			protected int PixelWidth {
				get { return dornetroUnityPlugin2.getRatioCalculatedSize(width); }
			}

			protected int PixelHeight {
				get { return dornetroUnityPlugin2.getRatioCalculatedSize(height); }
			}
		}

		public class AdManager {
			private static AdManager instance;
			internal int publisherId;
			private readonly Dictionary<string, Ad> ads = new Dictionary<string, Ad>();

			public static AdManager GetInstance() {
				if (instance == null) {
					instance = new AdManager();
				}
				return instance;
			}

			public void Init(int publisherId) {
				this.publisherId = publisherId;
				dornetroUnityPlugin2.setIMobilePublisherId(publisherId);
			}

			/// <summary>
			/// Each ad is stored under its key, and a key already present is replaced by a new ad.
			/// Any set other than the icon ParamSet is cast to the web-view ParamSet, so another
			/// IAdParamSet type throws InvalidCastException.
			/// </summary>
			public void Add(IAdParamSet[] paramSets) {
				foreach (IAdParamSet paramSet in paramSets) {
					if (paramSet is IMobileIconAd.ParamSet) {
						ads[paramSet.key] = new IMobileIconAd(ads.Count, (IMobileIconAd.ParamSet)paramSet);
					} else {
						ads[paramSet.key] = new DornetroWebViewAd(ads.Count, (DornetroWebViewAd.ParamSet)paramSet);
					}
				}
			}

			public void HideAll() {
				foreach (Ad ad in ads.Values) {
					ad.Hide();
				}
			}

			//指定したものだけ表示し、ほかは隠す
			public void ShowSelect(params string[] keys) {
				foreach (KeyValuePair<string, Ad> pair in ads) {
					// Keys that match no stored ad are ignored, and each stored ad gets exactly
					// one Show or Hide call.
					if (System.Array.IndexOf(keys, pair.Key) >= 0) {
						pair.Value.Show();
					} else {
						pair.Value.Hide();
					}
				}
			}

			public Ad Get(string key) {
				// Throws KeyNotFoundException for a key that was never added.
				return ads[key];
			}
		}

		//i-mobileのアイコン広告。プラグインに隠す機能がないので画面外へ動かす
		public class IMobileIconAd : Ad {
			public class ParamSet : IAdParamSet {
				public string key { get; set; }
				public int android_mediaId;
				public int android_spotId;
				public int iOS_mediaId;
				public int iOS_spotId;
				public float y;
				public int height;
				public int iconNums;
				public int size;
				public bool titleEnable;
			}

			/// <summary>
			/// Starts true because the constructor places the icon on screen. Move reads it so that
			/// a hidden icon stays off screen.
			/// </summary>
			private bool shown = true;

			/// <summary>
			/// The width is the full base width, so with x = 0 the icon strip spans the layout. The
			/// Pixel properties are read only after the base constructor has set height and y.
			/// </summary>
			public IMobileIconAd(int number, ParamSet paramSet) : base(number, (int)dornetroUnityPlugin2.BASE_WIDTH, paramSet.height, paramSet.y) {
				dornetroUnityPlugin2.setIMobileIconBanner(number, paramSet.android_mediaId, paramSet.android_spotId, paramSet.iOS_mediaId, paramSet.iOS_spotId, PixelX, PixelY, PixelWidth, PixelHeight);
				dornetroUnityPlugin2.setIMobileIconBanner_Number(number, paramSet.iconNums);
				dornetroUnityPlugin2.setIMobileIconBanner_Size(number, paramSet.size);
				dornetroUnityPlugin2.setIMobileIconBanner_TitleEnable(number, paramSet.titleEnable);
			}

			public override void Show() {
				shown = true;
				dornetroUnityPlugin2.moveIMobileIconBanner(number, PixelX, PixelY, PixelWidth, PixelHeight);
			}

			public override void Hide() {
				shown = false;
				// Moves the rectangle one screen width left of the origin, out of view, and keeps
				// its size.
				dornetroUnityPlugin2.moveIMobileIconBanner(number, -Screen.width, Screen.height, PixelWidth, PixelHeight);
			}

			/// <summary>
			/// New coordinates are kept even while hidden, so the next Show places the icon there.
			/// </summary>
			public override void Move(float x, float y) {
				this.x = x;
				this.y = y;
				if (shown) {
					Show();
				}
			}
		}

		//dornetroのWebView広告
		public class DornetroWebViewAd : Ad {
			public class ParamSet : IAdParamSet {
				public string key { get; set; }
				public int iconXCount;
				public int height;
				public int width;
				public string background;
			}

			/// <summary>
			/// y is fixed at 0. The URL reads Globals.dornetroAppId and
			/// Globals.dornetroAppCategory, so those must be set before this runs or empty values
			/// are sent.
			/// </summary>
			public DornetroWebViewAd(int number, ParamSet paramSet) : base(number, paramSet.width, paramSet.height, 0) {
				string url = "http://ad.dornetro.example/webview/?app_id=" + Globals.dornetroAppId + "&category=" + Globals.dornetroAppCategory
					+ "&icon_x=" + paramSet.iconXCount + "&bg=" + paramSet.background;
				dornetroUnityPlugin2.setWebview(number, url, PixelX, PixelY, PixelWidth, PixelHeight);
			}

			public override void Show() {
				dornetroUnityPlugin2.showWebview(number);
			}

			public override void Hide() {
				dornetroUnityPlugin2.hideWebview(number);
			}

			/// <summary>
			/// The plugin is given the new rectangle whether or not the view is shown.
			/// </summary>
			public override void Move(float x, float y) {
				this.x = x;
				this.y = y;
				dornetroUnityPlugin2.moveWebview(number, PixelX, PixelY, PixelWidth, PixelHeight);
			}
		}
	}
}
