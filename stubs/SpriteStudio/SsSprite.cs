// Stand-in for SpriteStudio's Unity player (SsSprite and its animation type): nothing is rendered;
// a play of PlayCount > 0 ends after one frame and calls AnimationFinished.
using UnityEngine;

public class SsAnimation : Object {
}

public class SsSprite : MonoBehaviour {
	public delegate void AnimationCallback(SsSprite sprite);

	public SsAnimation Animation;
	public AnimationCallback AnimationFinished;
	private int playCount;
	private int playStartFrame = -1;

	public int PlayCount {
		get { return playCount; }
		set {
			playCount = value;
			playStartFrame = value > 0 ? Time.frameCount : -1;
		}
	}

	void Update() {
		if (playStartFrame < 0 || Time.frameCount <= playStartFrame) {
			return;
		}
		playStartFrame = -1;
		if (AnimationFinished != null) {
			AnimationFinished(this);
		}
	}
}
