/*
 * Checks what a fresh Play.Start leaves behind: the Top scenery, 20 points in the header, girls 1
 * to 3 scouted and placed in battle slots 1 to 3, the first-boot user values, and the item, team,
 * training, battle and shop layouts filled in.
 */
using Xunit;

public class StartTests {
	[Fact]
	public void FreshStartOpensTopWithFirstBootValues() {
		Play.Start();
		Assert.Equal("Top", Play.Scenery);
		Assert.Equal("20", Play.Digits("Layout_FrontPanel_point/Header", "TotalPoint_", 19));
		for (int girl = 1; girl <= 3; girl++) {
			Assert.True(Globals.girlScouted[girl]);
			Assert.Equal(girl, Globals.userData["battleMember" + girl]);
		}
		Assert.Equal(1, Globals.userData["automationHour"]);
		Assert.Equal(1, Globals.userData["topDoubleTap"]);
		Assert.Equal(1, Globals.userData["EffectSwitch"]);
		// every scenery's Initialize ran
		Assert.False(Play.Get("Layout_ItemList/ItemListScroll/ItemListBase").activeSelf);
		// Item rows run up to item_41, and the team and training lists run up to 15 girls.
		Assert.Equal("item_icon_41", Play.Sprite("Layout_ItemList/ItemListScroll/item_41/Icon"));
		Assert.Equal("Member_15", Play.Get("Layout_Team/TeamScroll/Member_15").name);
		Assert.Equal("Girl_15", Play.Get("Layout_Training/TrainingScroll/Girl_15").name);
		Assert.Equal("Girl_15", Play.Get("Layout_TrainingIkkatsu/IkkatsuScroll/Girl_15").name);
		Assert.Equal("speed_1", Play.Sprite("Layout_Battle_UI/BattleUI/BattleSpeedToggleButton"));
		Assert.Equal("shop_buton_buy_4", Play.Sprite("Layout_Shop/ShopScroll/Girl_4/girl_price_base"));
		Assert.NotEmpty(StageSetting.stageHP);
	}
}
