/*
 * Drives game rules directly rather than through sceneries: the point-per-second recalculation
 * with its boss boost and ceiling, the sprite number writers, the keyed easing tweens and the
 * PlayerPrefs-backed savable collections. Every test except the number-writer one begins with
 * Play.Start, so the fresh-start values it relies on, such as girl 1 being scouted, hold only
 * after that reset.
 */
using com.dornetro.unityLibraries;
using UnityEngine;
using Xunit;

public class RuleTests {
	/// <summary>
	/// Builds count UISprites in slots 1 to count and leaves index 0 null, because the number
	/// writers index digits and commas from 1, with slot 1 as the units.
	/// </summary>
	static UISprite[] Sprites(int count) {
		UISprite[] sprites = new UISprite[count + 1];
		for (int i = 1; i <= count; i++) {
			sprites[i] = new GameObject("s" + i).AddComponent<UISprite>();
		}
		return sprites;
	}

	[Fact]
	public void PpsAddsVersionsBossBoostAndHoldsAtTheMaximum() {
		Play.Start();
		Globals.itemLv[1] = 150;
		Counter.ReCalculationPps();
		Assert.Equal(600UL, Globals.pps);
		// Clearing these two stages gives a ppsBoost of 150, and the expected 1500 equals 600 ×
		// (100 + 150) / 100.
		Globals.stageClear["3-1"] = true;
		Globals.stageClear["6-3"] = true;
		Counter.ReCalculationPps();
		Assert.Equal(150, Globals.userData["ppsBoost"]);
		Assert.Equal(1500UL, Globals.pps);

		string[] bosses = { "4-1", "5-1", "5-3", "5-5", "6-5", "7-1", "7-5", "8-1", "8-5", "9-1", "9-5", "10-1", "10-3", "11-3", "11-5",
			"12-3", "12-5", "13-3", "13-5", "14-3", "14-5", "15-3", "15-5", "16-3", "16-5", "17-3", "17-5", "18-3", "18-5", "19-3", "19-5", "20-3", "20-5" };
		foreach (string boss in bosses) {
			Globals.stageClear[boss] = true;
		}
		for (int i = 1; i <= 41; i++) {
			Globals.itemLv[i] = 999;
		}
		Counter.ReCalculationPps();
		// With every item at 999 and all the listed bosses cleared, pps stops at
		// 9,999,999,999,999,999,999, a ceiling below ulong.MaxValue.
		Assert.Equal(9999999999999999999UL, Globals.pps);
	}

	[Fact]
	public void NumbersWithCommasFillDigitsFromTheUnits() {
		UISprite[] digits = Sprites(7);
		UISprite[] commas = Sprites(2);
		// 1234567 fills all seven digits from the units, so digits[1] is 7 and digits[7] is 1, and
		// comma 2 shows the plain prefix.
		Utils.SetImageNumbersWithComma(1234567UL, digits, "n", 7, commas, "c", 2);
		Assert.Equal("n_7", digits[1].spriteName);
		Assert.Equal("n_1", digits[7].spriteName);
		Assert.Equal("c", commas[2].spriteName);
		// For 12, the places above the tens and the unused commas take the prefix plus _dummy.
		Utils.SetImageNumbersWithComma(12, digits, "n", 7, commas, "c", 2);
		Assert.Equal("n_1", digits[2].spriteName);
		Assert.Equal("n_dummy", digits[3].spriteName);
		Assert.Equal("c_dummy", commas[1].spriteName);
		// 123456789 does not fit in seven digits, so the units and the seventh digit both show 9.
		Utils.SetImageNumbersWithComma(123456789UL, digits, "n", 7, commas, "c", 2, "_1x1");
		Assert.Equal("n_9", digits[1].spriteName);
		Assert.Equal("n_9", digits[7].spriteName);
		// With the last argument given, unused digits and commas take "_1x1" itself, with no
		// prefix.
		Utils.SetImageNumbersWithComma(5UL, digits, "n", 7, commas, "c", 2, "_1x1");
		Assert.Equal("_1x1", digits[2].spriteName);
		Assert.Equal("_1x1", commas[1].spriteName);
	}

	[Fact]
	public void ReadableAirNumbersHideOrKeepTheUnusedParts() {
		Play.Start();
		Transform parent = new GameObject("Number").transform;
		// Number_1 and Comma_1 are given prefixed names first. Afterwards each keeps its own
		// prefix before the new character, while Number_4, which has none, shows only the digit.
		parent.Find("Number_1").GetComponent<UISprite>().spriteName = "x_dummy";
		parent.Find("Comma_1").GetComponent<UISprite>().spriteName = "c_dummy";
		LS.ImageUtils.SetImageNumbersReadableAir(1234, parent);
		Assert.Equal("x_4", parent.Find("Number_1").GetComponent<UISprite>().spriteName);
		Assert.Equal("1", parent.Find("Number_4").GetComponent<UISprite>().spriteName);
		Assert.False(parent.Find("Number_5").gameObject.activeSelf);
		Assert.Equal("c_,", parent.Find("Comma_1").GetComponent<UISprite>().spriteName);
		Assert.False(parent.Find("Comma_2").gameObject.activeSelf);
		// With alignment disabled, unused places stay active and show a dummy name instead of
		// being hidden, and Comma_1 goes back to c_dummy.
		LS.ImageUtils.SetImageNumbersReadableAir(7UL, parent, LS.ImageUtils.ImageNumbersAlign.Disable);
		Assert.True(parent.Find("Number_5").gameObject.activeSelf);
		Assert.Equal("dummy", parent.Find("Number_5").GetComponent<UISprite>().spriteName);
		Assert.Equal("c_dummy", parent.Find("Comma_1").GetComponent<UISprite>().spriteName);
		Assert.True(parent.Find("Comma_1").gameObject.activeSelf);
	}

	[Fact]
	public void EasingEndsOnItsFinalValueAndAKeyReplacesItsTween() {
		Play.Start();
		float linear = -1, jump = -1, highest = 0;
		string finished = string.Empty;
		LS.Easing.EasyStart("a", LS.Easing.Type.Linear, 0.5f, 0, 10, v => linear = v, () => finished += "a");
		LS.Easing.EasyStart("b", LS.Easing.Type.QuinticJump, 0.5f, 0, 10, v => { jump = v; highest = System.Math.Max(highest, v); }, () => finished += "b");
		LS.Easing.EasyStart("c", LS.Easing.Type.OutBounce, 0.5f, 0, 10, v => { }, () => finished += "c");
		// Reusing key c replaces the 0.5 s OutBounce tween, so that tween's callback never runs
		// and only the 0.2 s QuarticIn tween adds C.
		LS.Easing.EasyStart("c", LS.Easing.Type.QuarticIn, 0.2f, 0, 10, v => { }, () => finished += "C");
		Play.Seconds(0.25f);
		Assert.InRange(linear, 4, 6);
		Assert.Equal("C", finished);
		// By 0.6 s both 0.5 s tweens have ended in start order. Linear lands exactly on 10, while
		// QuinticJump peaks between 9 and 10 and comes back to 0.
		Play.Seconds(0.35f);
		Assert.Equal(10, linear);
		Assert.Equal(0, jump);
		Assert.InRange(highest, 9, 10);
		Assert.Equal("Cab", finished);
	}

	[Fact]
	public void SavableValuesGoStraightToPlayerPrefs() {
		Play.Start();
		// GetInstance returns the same object for the same name, and unset keys read as 0 or
		// false.
		LS.Globals.SavableInt ints = LS.Globals.SavableInt.GetInstance("test");
		LS.Globals.SavableBool bools = LS.Globals.SavableBool.GetInstance("testFlags");
		Assert.Same(ints, LS.Globals.SavableInt.GetInstance("test"));
		Assert.Equal(0, ints["missing"]);
		Assert.False(bools[3]);
		ints[3] = 7;
		ints["name"] = -2;
		bools["1-1"] = true;
		// Writes reach PlayerPrefs at once, under LS_ plus the instance name, a dot and the key,
		// here LS_test.3.
		Assert.Equal(7, PlayerPrefs.GetInt("LS_test.3"));
		Assert.Equal(-2, ints["name"]);
		Assert.True(bools["1-1"]);
		// DeleteAll clears only this instance's keys; the testFlags values and the fresh-start
		// girlScouted[1] survive.
		ints.DeleteAll();
		Assert.Equal(0, ints[3]);
		Assert.Equal(0, ints["name"]);
		Assert.True(bools["1-1"]);
		Assert.True(Globals.girlScouted[1]);
	}
}
