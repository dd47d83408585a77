/*
 * Stores pre-battle dialogue lines by stage key in a static table that Initialize fills and
 * GetEvent reads.
 */
using System.Collections.Generic;

//==============================================
// バトル前のイベント台詞
// 1行は「台詞 表情画像 ボイス」を半角スペースで区切る
//==============================================
public class EventSetting {
	private static Dictionary<string, string[]> events = new Dictionary<string, string[]>();

	public static void Initialize() {
		events["1-1"] = new string[] {
			"世界征服の第一歩よ！ event_face_kyouka_ikari s1",
			"まずはこの街から…。 event_face_charlotte_normal y3",
			"さあ、行くわよ！ event_face_kyouka_warai s8",
		};
	}

	//そのステージのイベント。なければnull
	public static string[] GetEvent(int stage, int subStage) {
		string[] lines;
		// The key is the stage and sub-stage joined by a hyphen, so (1, 1) looks up "1-1".
		// Initialize must run first.
		return events.TryGetValue(stage + "-" + subStage, out lines) ? lines : null;
	}
}
