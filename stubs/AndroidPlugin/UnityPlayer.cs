// Stand-in for Unity's Java class com.unity3d.player.UnityPlayer on the Android side: holds the current activity.
using UnityEngine;

namespace com.unity3d.player {
	public static class UnityPlayer {
		/// <summary>
		/// This field is fixed to a new object here, whereas on Android it holds the running
		/// activity.
		/// </summary>
		public static AndroidJavaObject currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
	}
}
