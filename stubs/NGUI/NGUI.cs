// Small replacement of the NGUI parts this game calls (NGUI is a Unity asset that cannot be had here).
// Nothing is drawn: widgets keep their sprite, text, alpha and size for the game and the host to read.
using UnityEngine;

public class UIAtlas : MonoBehaviour {
}

public class UISprite : MonoBehaviour {
	public string spriteName = string.Empty;
	public UIAtlas atlas;
	public float alpha = 1f;
	public int depth;
	public int width = 100;
	public int height = 100;

	// 位置を整数のピクセルに揃え、拡大を戻す
	public void MakePixelPerfect() {
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(position.x), (float)System.Math.Round(position.y), position.z);
		transform.localScale = new Vector3(1, 1, 1);
	}
}

public class UILabel : MonoBehaviour {
	public string text = string.Empty;
}

public class UIScrollView : MonoBehaviour {
	public void MoveRelative(Vector3 relative) {
		transform.localPosition = transform.localPosition + relative;
	}
}

public class UIDragScrollView : MonoBehaviour {
	public UIScrollView scrollView;
}

public class UIButtonMessage : MonoBehaviour {
	public enum Trigger {
		OnClick,
		OnPress,
	}
}

public static class NGUITools {
	public static UISprite AddSprite(GameObject parent, UIAtlas atlas, string spriteName) {
		GameObject child = new GameObject("Sprite");
		child.transform.parent = parent.transform;
		UISprite sprite = child.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}
}
