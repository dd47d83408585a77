/*
 * Sets up a game's character roster and level tables as static data: an enum of 15 member
 * characters and 20 enemies, skill types, costume animation paths, weapon sprite names, experience
 * thresholds and per-level attack values. Initialize must run before anything reads this data. It
 * fills girlWeapon, LVExp, LVAttack, LVTapAttack and enemyWeapon in that order and then calls
 * initCharaDefs, which reads the two weapon tables to build one CharaDef per Chara value and
 * publishes them in charaDefs. The lookup methods then map a plain integer or enemy number to a
 * CharaDef through the Chara values. Every array is sized one larger than needed so that
 * characters and levels can be indexed from 1, and slot 0 is left unused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All state is static and shared, so every caller sees the tables built by the most recent
/// Initialize call. Until then charaDefs is null and the jagged array rows are null.
/// </summary>
public class GirlsSetting
{
	/// <summary>
	/// Values start at 1, so the members run 1 to 15 and the enemies continue from 16 to 35. The
	/// lookups, the weapon tables and isEnemy all rely on this numbering, so inserting or
	/// reordering a value shifts every index after it.
	/// </summary>
	public enum Chara {
		Sakura = 1,
		Kurumi,
		Mayu,
		Sanae,
		Chiaki,
		Shizuku,
		Saya,
		Misaki,
		Arisa,
		Kyoka,
		Charlotte,
		Minami,
		Yuzuki,
		Panty,
		/// <summary>
		/// Manami is 15, the last member. The next value, E1Witch, is 16, which is the threshold
		/// isEnemy tests and the value GetEnemyCharaDefByIndex(1) resolves to.
		/// </summary>
		Manami,
		// エネミー
		E1Witch,
		E2TwinDrillGold,
		E3BlackLong,
		E4TwinTailPurple,
		E5WhiteHeadware,
		E6CatEar,
		E7RedHeadware,
		E8Killer,
		E9BlueLong,
		E10EyeBandaged,
		/// <summary>
		/// E11 through E20 take the values 26 to 35. E20 is the highest value, so
		/// GetMemberCharaDefByIndex(36) or GetEnemyCharaDefByIndex(21) finds no match and throws.
		/// </summary>
		E11,
		E12,
		E13,
		E14,
		E15,
		E16,
		E17,
		E18,
		E19,
		E20,
	}

	/// <summary>
	/// Values are explicit, so they can be stored or compared as integers. None (0) is the default,
	/// and every enemy CharaDef keeps it because none of them sets skillType. There is no
	/// TapAttackUp1, so TapAttackUp2 is 4 rather than the next value after AutoAttackUp3.
	/// </summary>
	public enum SkillType {
		None = 0,
		AutoAttackUp1 = 1,
		AutoAttackUp2 = 2,
		AutoAttackUp3 = 3,
		TapAttackUp2 = 4,
		TapAttackUp3 = 5,
		AutoHealUp1 = 6,
		AutoHealUp2 = 7,
		AutoHealUp3 = 8,
		TapHealUp1 = 9,
		TapHealUp2 = 10,
		TapHealUp3 = 11,
		GuardUp = 12,
		ExperienceUp = 13,
	};

	/// <summary>
	/// Holds one costume as a pair of animation resource paths, one for the resting pose and one
	/// for the attack.
	/// </summary>
	public class CostumeDef{
		public string restAnimPath;
		public string attackAnimPath;
		/// <summary>
		/// Both arguments get the same folder prefix. For example,
		/// "enemy_02_maid_enemy_02_stay_ssa" is stored as
		/// "SpriteStudioPrefabs/enemy_02_maid_enemy_02_stay_ssa". Callers therefore pass bare asset
		/// names, and passing a name that already includes the folder would produce a doubled
		/// prefix.
		/// </summary>
		public CostumeDef(string restAnim, string attackAnim){
			restAnimPath = "SpriteStudioPrefabs/" + restAnim;
			attackAnimPath = "SpriteStudioPrefabs/" + attackAnim;
		}
	}

	/// <summary>
	/// Describes one character: its numeric index, skill, Chara value, costume list and three
	/// weapon sprite names. Members get four costumes and enemies get one in initCharaDefs.
	/// </summary>
	public class CharaDef{
		/// <summary>
		/// The default of -1 is below 16, so a CharaDef whose index is never set counts as a member
		/// in isEnemy and gets the "weapon_" prefix.
		/// </summary>
		public int index = -1;
		public SkillType skillType;
		public Chara chara;
		public List<CostumeDef> costumeDefs;
		/// <summary>
		/// Filled only by the weaponIndices setter. It stays null until weaponIndices is assigned,
		/// and it always has exactly three entries after that.
		/// </summary>
		public string[] weaponSpriteNames;

		/// <summary>
		/// Write-only property. It reads value[1] to value[3] and turns them into sprite names, so
		/// the array must have at least four elements, and slot 0 is ignored. Each assignment
		/// replaces weaponSpriteNames with a new array. For example, Sakura's girlWeapon row
		/// {0,1,2,3} gives "weapon_1", "weapon_2", "weapon_3". A null array, such as a weapon row
		/// read before Initialize fills it, throws as soon as value[id] is indexed.
		/// </summary>
		public int[] weaponIndices{
			set{
				weaponSpriteNames = new string[3];
				for (int id = 1; id <= 3; id ++){
					// The prefix depends on index at the moment this setter runs. In an object
					// initializer, index must therefore be assigned before weaponIndices, as
					// initCharaDefs does. Setting index afterwards does not rename the sprites
					// already built.
					if (isEnemy){
						weaponSpriteNames[id - 1] = "enemy_weapon_" + value[id];
					}else{
						weaponSpriteNames[id - 1] = "weapon_" + value[id];
					}
				}
			}
		}
		
		/// <summary>
		/// Any index of 16 or more counts as an enemy. Every enemy entry in initCharaDefs sets
		/// index to 16 rather than its own Chara value, so index cannot tell enemies apart; chara
		/// identifies them instead.
		/// </summary>
		public bool isEnemy{
			get{
				return index >= 16;
			}
		}
	}

	/// <summary>
	/// Null until initCharaDefs runs. It is then replaced in a single assignment, so readers never
	/// see a half-built dictionary.
	/// </summary>
	public static Dictionary<Chara, CharaDef> charaDefs;

	/// <summary>
	/// Maps a level from 1 to 201 to an experience total, filled by Initialize. Level 1 maps to 0,
	/// and the values rise with every level. Because it is a dictionary, a level outside 1 to 201
	/// throws KeyNotFoundException instead of returning a default.
	/// </summary>
	public static Dictionary<int, int> LVExp = new Dictionary<int, int>();
	/// <summary>
	/// Both level tables are indexed [character 1..15][level 1..200]. Slot 0 of the outer array is
	/// never filled, and each row has 201 entries so that level 200 is a valid index.
	/// </summary>
	public static int[][] LVAttack = new int[16][];
	public static int[][] LVTapAttack = new int[16][];
	/// <summary>
	/// Rows 1 to 15 hold member weapon numbers in slots 1 to 3, read by the weaponIndices setter.
	/// </summary>
	public static int[][] girlWeapon = new int[16][];
	/// <summary>
	/// Sized 21 so that enemy rows 1 to 20 can be indexed directly. Enemy n reads row n, not row n
	/// + 15.
	/// </summary>
	public static int[][] enemyWeapon = new int[21][];

	/// <summary>
	/// The steps depend on each other in order. Row 1 of LVAttack and LVTapAttack must be complete
	/// before the loop that derives rows 2 to 15. Both weapon tables must be filled before
	/// initCharaDefs reads them. Calling it again reallocates the arrays and overwrites the LVExp
	/// keys, so a repeat call does not fail on duplicate keys.
	/// </summary>
	public static void Initialize()
	{
		// Creates rows of four with slot 0 left at 0, matching the setter, which reads only slots
		// 1 to 3.
		for(int i = 1; i <= 15; i++)
			girlWeapon[i] = new int[4];

		// Member weapon numbers overlap between neighbouring characters. For example, weapon 1
		// appears in rows 1 and 2 and weapon 3 in rows 1, 3 and 4, so several members share the
		// same "weapon_N" sprite.
		girlWeapon[ 1][1]=1; girlWeapon[ 1][2]=2; girlWeapon[ 1][3]=3;
		girlWeapon[ 2][1]=1; girlWeapon[ 2][2]=4; girlWeapon[ 2][3]=5;
		girlWeapon[ 3][1]=3; girlWeapon[ 3][2]=4; girlWeapon[ 3][3]=5;
		girlWeapon[ 4][1]=3; girlWeapon[ 4][2]=4; girlWeapon[ 4][3]=6;
		girlWeapon[ 5][1]=6; girlWeapon[ 5][2]=7; girlWeapon[ 5][3]=8;
		girlWeapon[ 6][1]=7; girlWeapon[ 6][2]=8; girlWeapon[ 6][3]=9;
		girlWeapon[ 7][1]=8; girlWeapon[ 7][2]=9; girlWeapon[ 7][3]=10;
		girlWeapon[ 8][1]=9; girlWeapon[ 8][2]=10; girlWeapon[ 8][3]=11;
		girlWeapon[ 9][1]=12; girlWeapon[ 9][2]=11; girlWeapon[ 9][3]=10;
		girlWeapon[10][1]=11; girlWeapon[10][2]=13; girlWeapon[10][3]=14;
		girlWeapon[11][1]=15; girlWeapon[11][2]=13; girlWeapon[11][3]=14;
		girlWeapon[12][1]=15; girlWeapon[12][2]=16; girlWeapon[12][3]=14;
		girlWeapon[13][1]=17; girlWeapon[13][2]=16; girlWeapon[13][3]=18;
		girlWeapon[14][1]=17; girlWeapon[14][2]=19; girlWeapon[14][3]=18;
		girlWeapon[15][1]=19; girlWeapon[15][2]=20; girlWeapon[15][3]=21;

		// Experience values are written by key, one per level. Level 1 starts at 0, and each later
		// entry is larger than the one before it. For example, level 2 is 15 and level 10 is 252.
		LVExp[ 1]=0;
		LVExp[ 2]=15;
		LVExp[ 3]=32;
		LVExp[ 4]=52;
		LVExp[ 5]=75;
		LVExp[ 6]=101;
		LVExp[ 7]=131;
		LVExp[ 8]=166;
		LVExp[ 9]=206;
		LVExp[10]=252;
		LVExp[11]=322;
		LVExp[12]=402;
		LVExp[13]=495;
		LVExp[14]=601;
		LVExp[15]=724;
		LVExp[16]=865;
		LVExp[17]=1026;
		LVExp[18]=1213;
		LVExp[19]=1427;
		LVExp[20]=1673;
		LVExp[21]=2073;
		LVExp[22]=2533;
		LVExp[23]=3062;
		LVExp[24]=3670;
		LVExp[25]=4370;
		LVExp[26]=5175;
		LVExp[27]=6100;
		LVExp[28]=7164;
		LVExp[29]=8387;
		LVExp[30]=9795;
		LVExp[31]=11795;
		LVExp[32]=14095;
		LVExp[33]=16740;
		LVExp[34]=19781;
		LVExp[35]=23279;
		LVExp[36]=27302;
		LVExp[37]=31928;
		LVExp[38]=37248;
		LVExp[39]=43366;
		LVExp[40]=50402;
		LVExp[41]=59402;
		LVExp[42]=69752;
		LVExp[43]=81654;
		LVExp[44]=95342;
		LVExp[45]=111083;
		LVExp[46]=129186;
		LVExp[47]=150003;
		LVExp[48]=173943;
		LVExp[49]=201475;
		LVExp[50]=233135;
		LVExp[51]=273135;
		LVExp[52]=319135;
		LVExp[53]=372035;
		LVExp[54]=432870;
		LVExp[55]=502831;
		LVExp[56]=583285;
		LVExp[57]=675807;
		LVExp[58]=782208;
		LVExp[59]=904569;
		LVExp[60]=1045284;
		LVExp[61]=1225284;
		LVExp[62]=1432284;
		LVExp[63]=1670334;
		LVExp[64]=1944092;
		LVExp[65]=2258913;
		LVExp[66]=2620957;
		LVExp[67]=3037308;
		LVExp[68]=3516112;
		LVExp[69]=4066736;
		LVExp[70]=4699953;
		LVExp[71]=5449953;
		LVExp[72]=6312453;
		LVExp[73]=7304328;
		LVExp[74]=8444985;
		LVExp[75]=9756739;
		LVExp[76]=11265257;
		LVExp[77]=13000053;
		LVExp[78]=14995068;
		LVExp[79]=17289335;
		LVExp[80]=19927742;
		LVExp[81]=22961910;
		LVExp[82]=26451204;
		LVExp[83]=30289427;
		LVExp[84]=34511472;
		LVExp[85]=39155722;
		LVExp[86]=44264396;
		LVExp[87]=49883939;
		LVExp[88]=56065435;
		LVExp[89]=62865081;
		LVExp[90]=70004709;
		LVExp[91]=77501319;
		LVExp[92]=85372759;
		LVExp[93]=93637771;
		LVExp[94]=102316034;
		LVExp[95]=111428210;
		LVExp[96]=120995995;
		LVExp[97]=131042169;
		LVExp[98]=141590652;
		LVExp[99]=152666559;
		LVExp[100]=164296261;
		LVExp[101]=176042260;
		LVExp[102]=187905719;
		LVExp[103]=199887813;
		LVExp[104]=211989728;
		LVExp[105]=224212661;
		LVExp[106]=236557825;
		LVExp[107]=249026440;
		LVExp[108]=261619740;
		LVExp[109]=274338974;
		LVExp[110]=287185401;
		LVExp[111]=300160291;
		LVExp[112]=313264931;
		LVExp[113]=326500617;
		LVExp[114]=339868660;
		LVExp[115]=353370383;
		LVExp[116]=367007123;
		LVExp[117]=380780231;
		LVExp[118]=394691070;
		LVExp[119]=408741017;
		LVExp[120]=422931464;
		LVExp[121]=437263815;
		LVExp[122]=451739490;
		LVExp[123]=466359921;
		LVExp[124]=481126557;
		LVExp[125]=496040859;
		LVExp[126]=511104305;
		LVExp[127]=526318384;
		LVExp[128]=541684605;
		LVExp[129]=557204487;
		LVExp[130]=572879569;
		LVExp[131]=588711401;
		LVExp[132]=604701552;
		LVExp[133]=620851604;
		LVExp[134]=637163156;
		LVExp[135]=653637825;
		LVExp[136]=670277239;
		LVExp[137]=687083048;
		LVExp[138]=704056916;
		LVExp[139]=721200521;
		LVExp[140]=738515563;
		LVExp[141]=756003755;
		LVExp[142]=773666829;
		LVExp[143]=791506534;
		LVExp[144]=809524636;
		LVExp[145]=827722919;
		LVExp[146]=846103185;
		LVExp[147]=864667253;
		LVExp[148]=883416963;
		LVExp[149]=902354169;
		LVExp[150]=921480747;
		LVExp[151]=940798591;
		LVExp[152]=960309614;
		LVExp[153]=980015746;
		LVExp[154]=999918940;
		LVExp[155]=1020021166;
		LVExp[156]=1040324415;
		LVExp[157]=1060830695;
		LVExp[158]=1081542039;
		LVExp[159]=1102460496;
		LVExp[160]=1123588138;
		LVExp[161]=1144927055;
		LVExp[162]=1166479363;
		LVExp[163]=1188247193;
		LVExp[164]=1210232701;
		LVExp[165]=1232438065;
		LVExp[166]=1254865482;
		LVExp[167]=1277517174;
		LVExp[168]=1300395382;
		LVExp[169]=1323502372;
		LVExp[170]=1346840433;
		LVExp[171]=1370295183;
		LVExp[172]=1393867208;
		LVExp[173]=1417557092;
		LVExp[174]=1441365426;
		LVExp[175]=1465292802;
		LVExp[176]=1489339814;
		LVExp[177]=1513507062;
		LVExp[178]=1537795145;
		LVExp[179]=1562204670;
		LVExp[180]=1586736241;
		LVExp[181]=1611390471;
		LVExp[182]=1636167972;
		LVExp[183]=1661069360;
		LVExp[184]=1686095255;
		LVExp[185]=1711246280;
		LVExp[186]=1736523060;
		LVExp[187]=1761926224;
		LVExp[188]=1787456403;
		LVExp[189]=1813114234;
		LVExp[190]=1838900353;
		LVExp[191]=1864815404;
		LVExp[192]=1890860029;
		LVExp[193]=1917034878;
		LVExp[194]=1943340601;
		LVExp[195]=1969777852;
		LVExp[196]=1996347290;
		LVExp[197]=2023049575;
		LVExp[198]=2049885371;
		LVExp[199]=2076855346;
		LVExp[200]=2103960172;
		// The top entry, 2133960172, still fits in an int because int.MaxValue is 2147483647,
		// leaving about 13.5 million of headroom. Extending the table or raising these values
		// would need a wider type.
		LVExp[201]=2133960172;

		// Only rows 1 to 15 are created, so LVAttack[0] and LVTapAttack[0] stay null, and reading
		// them throws.
		for(int i = 1; i <= 15; i++)
		{
			LVAttack[i]=new int[201];
			LVTapAttack[i]=new int[201];
		}

		// Row 1 is the base curve, and every other member row is computed from it. The per-level
		// step grows in stages: +5 up to level 9, +10 up to 20, +15 up to 30, +20 up to 40, +25 up
		// to 50, +40 up to 60, +55 up to 70, +90 up to 80 and +135 up to 90.
		LVAttack[1][1] = 50;
		LVAttack[1][2] = 55;
		LVAttack[1][3] = 60;
		LVAttack[1][4] = 65;
		LVAttack[1][5] = 70;
		LVAttack[1][6] = 75;
		LVAttack[1][7] = 80;
		LVAttack[1][8] = 85;
		LVAttack[1][9] = 90;
		LVAttack[1][10] = 100;
		LVAttack[1][11] = 110;
		LVAttack[1][12] = 120;
		LVAttack[1][13] = 130;
		LVAttack[1][14] = 140;
		LVAttack[1][15] = 150;
		LVAttack[1][16] = 160;
		LVAttack[1][17] = 170;
		LVAttack[1][18] = 180;
		LVAttack[1][19] = 190;
		LVAttack[1][20] = 200;
		LVAttack[1][21] = 215;
		LVAttack[1][22] = 230;
		LVAttack[1][23] = 245;
		LVAttack[1][24] = 260;
		LVAttack[1][25] = 275;
		LVAttack[1][26] = 290;
		LVAttack[1][27] = 305;
		LVAttack[1][28] = 320;
		LVAttack[1][29] = 335;
		LVAttack[1][30] = 350;
		LVAttack[1][31] = 370;
		LVAttack[1][32] = 390;
		LVAttack[1][33] = 410;
		LVAttack[1][34] = 430;
		LVAttack[1][35] = 450;
		LVAttack[1][36] = 470;
		LVAttack[1][37] = 490;
		LVAttack[1][38] = 510;
		LVAttack[1][39] = 530;
		LVAttack[1][40] = 550;
		LVAttack[1][41] = 575;
		LVAttack[1][42] = 600;
		LVAttack[1][43] = 625;
		LVAttack[1][44] = 650;
		LVAttack[1][45] = 675;
		LVAttack[1][46] = 700;
		LVAttack[1][47] = 725;
		LVAttack[1][48] = 750;
		LVAttack[1][49] = 775;
		LVAttack[1][50] = 800;
		LVAttack[1][51] = 840;
		LVAttack[1][52] = 880;
		LVAttack[1][53] = 920;
		LVAttack[1][54] = 960;
		LVAttack[1][55] = 1000;
		LVAttack[1][56] = 1040;
		LVAttack[1][57] = 1080;
		LVAttack[1][58] = 1120;
		LVAttack[1][59] = 1160;
		LVAttack[1][60] = 1200;
		LVAttack[1][61] = 1255;
		LVAttack[1][62] = 1310;
		LVAttack[1][63] = 1365;
		LVAttack[1][64] = 1420;
		LVAttack[1][65] = 1475;
		LVAttack[1][66] = 1530;
		LVAttack[1][67] = 1585;
		LVAttack[1][68] = 1640;
		LVAttack[1][69] = 1695;
		LVAttack[1][70] = 1750;
		LVAttack[1][71] = 1840;
		LVAttack[1][72] = 1930;
		LVAttack[1][73] = 2020;
		LVAttack[1][74] = 2110;
		LVAttack[1][75] = 2200;
		LVAttack[1][76] = 2290;
		LVAttack[1][77] = 2380;
		LVAttack[1][78] = 2470;
		LVAttack[1][79] = 2560;
		LVAttack[1][80] = 2650;
		LVAttack[1][81] = 2785;
		LVAttack[1][82] = 2920;
		LVAttack[1][83] = 3055;
		LVAttack[1][84] = 3190;
		LVAttack[1][85] = 3325;
		LVAttack[1][86] = 3460;
		LVAttack[1][87] = 3595;
		LVAttack[1][88] = 3730;
		LVAttack[1][89] = 3865;
		LVAttack[1][90] = 4000;
		// From level 91 to 150 the step is a flat +200, reaching 16000 at level 150. It then rises
		// by +400, +600, +700, +800 and finally +1200 per level, ending at 53000 at level 200.
		LVAttack[1][91] = 4200;
		LVAttack[1][92] = 4400;
		LVAttack[1][93] = 4600;
		LVAttack[1][94] = 4800;
		LVAttack[1][95] = 5000;
		LVAttack[1][96] = 5200;
		LVAttack[1][97] = 5400;
		LVAttack[1][98] = 5600;
		LVAttack[1][99] = 5800;
		LVAttack[1][100]= 6000;
		LVAttack[1][101] = 6200;
		LVAttack[1][102] = 6400;
		LVAttack[1][103] = 6600;
		LVAttack[1][104] = 6800;
		LVAttack[1][105] = 7000;
		LVAttack[1][106] = 7200;
		LVAttack[1][107] = 7400;
		LVAttack[1][108] = 7600;
		LVAttack[1][109] = 7800;
		LVAttack[1][110]= 8000;
		LVAttack[1][111] = 8200;
		LVAttack[1][112] = 8400;
		LVAttack[1][113] = 8600;
		LVAttack[1][114] = 8800;
		LVAttack[1][115] = 9000;
		LVAttack[1][116] = 9200;
		LVAttack[1][117] = 9400;
		LVAttack[1][118] = 9600;
		LVAttack[1][119] = 9800;
		LVAttack[1][120] = 10000;
		LVAttack[1][121] = 10200;
		LVAttack[1][122] = 10400;
		LVAttack[1][123] = 10600;
		LVAttack[1][124] = 10800;
		LVAttack[1][125] = 11000;
		LVAttack[1][126] = 11200;
		LVAttack[1][127] = 11400;
		LVAttack[1][128] = 11600;
		LVAttack[1][129] = 11800;
		LVAttack[1][130] = 12000;
		LVAttack[1][131] = 12200;
		LVAttack[1][132] = 12400;
		LVAttack[1][133] = 12600;
		LVAttack[1][134] = 12800;
		LVAttack[1][135] = 13000;
		LVAttack[1][136] = 13200;
		LVAttack[1][137] = 13400;
		LVAttack[1][138] = 13600;
		LVAttack[1][139] = 13800;
		LVAttack[1][140] = 14000;
		LVAttack[1][141] = 14200;
		LVAttack[1][142] = 14400;
		LVAttack[1][143] = 14600;
		LVAttack[1][144] = 14800;
		LVAttack[1][145] = 15000;
		LVAttack[1][146] = 15200;
		LVAttack[1][147] = 15400;
		LVAttack[1][148] = 15600;
		LVAttack[1][149] = 15800;
		LVAttack[1][150] = 16000;
		LVAttack[1][151] = 16400;
		LVAttack[1][152] = 16800;
		LVAttack[1][153] = 17200;
		LVAttack[1][154] = 17600;
		LVAttack[1][155] = 18000;
		LVAttack[1][156] = 18400;
		LVAttack[1][157] = 18800;
		LVAttack[1][158] = 19200;
		LVAttack[1][159] = 19600;
		LVAttack[1][160]= 20000;
		LVAttack[1][161] = 20600;
		LVAttack[1][162] = 21200;
		LVAttack[1][163] = 21800;
		LVAttack[1][164] = 22400;
		LVAttack[1][165] = 23000;
		LVAttack[1][166] = 23600;
		LVAttack[1][167] = 24200;
		LVAttack[1][168] = 24800;
		LVAttack[1][169] = 25400;
		LVAttack[1][170] = 26000;
		LVAttack[1][171] = 26700;
		LVAttack[1][172] = 27400;
		LVAttack[1][173] = 28100;
		LVAttack[1][174] = 28800;
		LVAttack[1][175] = 29500;
		LVAttack[1][176] = 30200;
		LVAttack[1][177] = 30900;
		LVAttack[1][178] = 31600;
		LVAttack[1][179] = 32300;
		LVAttack[1][180] = 33000;
		LVAttack[1][181] = 33800;
		LVAttack[1][182] = 34600;
		LVAttack[1][183] = 35400;
		LVAttack[1][184] = 36200;
		LVAttack[1][185] = 37000;
		LVAttack[1][186] = 37800;
		LVAttack[1][187] = 38600;
		LVAttack[1][188] = 39400;
		LVAttack[1][189] = 40200;
		LVAttack[1][190] = 41000;
		LVAttack[1][191] = 42200;
		LVAttack[1][192] = 43400;
		LVAttack[1][193] = 44600;
		LVAttack[1][194] = 45800;
		LVAttack[1][195] = 47000;
		LVAttack[1][196] = 48200;
		LVAttack[1][197] = 49400;
		LVAttack[1][198] = 50600;
		LVAttack[1][199] = 51800;
		LVAttack[1][200]= 53000;

		// The tap curve starts at 3 and repeats values at low levels. For example, levels 1 to 4
		// are all 3, so the truncating multipliers later in Initialize can leave some derived
		// low-level values equal to their neighbours.
		LVTapAttack[1][1] = 3;
		LVTapAttack[1][2] = 3;
		LVTapAttack[1][3] = 3;
		LVTapAttack[1][4] = 3;
		LVTapAttack[1][5] = 4;
		LVTapAttack[1][6] = 4;
		LVTapAttack[1][7] = 4;
		LVTapAttack[1][8] = 4;
		LVTapAttack[1][9] = 5;
		LVTapAttack[1][10] = 5;
		LVTapAttack[1][11] = 6;
		LVTapAttack[1][12] = 6;
		LVTapAttack[1][13] = 7;
		LVTapAttack[1][14] = 7;
		LVTapAttack[1][15] = 8;
		LVTapAttack[1][16] = 8;
		LVTapAttack[1][17] = 9;
		LVTapAttack[1][18] = 9;
		LVTapAttack[1][19] = 10;
		LVTapAttack[1][20] = 10;
		LVTapAttack[1][21] = 11;
		LVTapAttack[1][22] = 12;
		LVTapAttack[1][23] = 12;
		LVTapAttack[1][24] = 13;
		LVTapAttack[1][25] = 14;
		LVTapAttack[1][26] = 15;
		LVTapAttack[1][27] = 15;
		LVTapAttack[1][28] = 16;
		LVTapAttack[1][29] = 17;
		LVTapAttack[1][30] = 18;
		LVTapAttack[1][31] = 19;
		LVTapAttack[1][32] = 20;
		LVTapAttack[1][33] = 21;
		LVTapAttack[1][34] = 22;
		LVTapAttack[1][35] = 23;
		LVTapAttack[1][36] = 24;
		LVTapAttack[1][37] = 25;
		LVTapAttack[1][38] = 26;
		LVTapAttack[1][39] = 27;
		LVTapAttack[1][40] = 28;
		LVTapAttack[1][41] = 29;
		LVTapAttack[1][42] = 30;
		LVTapAttack[1][43] = 31;
		LVTapAttack[1][44] = 33;
		LVTapAttack[1][45] = 34;
		LVTapAttack[1][46] = 35;
		LVTapAttack[1][47] = 36;
		LVTapAttack[1][48] = 38;
		LVTapAttack[1][49] = 39;
		LVTapAttack[1][50] = 40;
		LVTapAttack[1][51] = 42;
		LVTapAttack[1][52] = 44;
		LVTapAttack[1][53] = 46;
		LVTapAttack[1][54] = 48;
		LVTapAttack[1][55] = 50;
		LVTapAttack[1][56] = 52;
		LVTapAttack[1][57] = 54;
		LVTapAttack[1][58] = 56;
		LVTapAttack[1][59] = 58;
		LVTapAttack[1][60] = 60;
		LVTapAttack[1][61] = 63;
		LVTapAttack[1][62] = 66;
		LVTapAttack[1][63] = 68;
		LVTapAttack[1][64] = 71;
		LVTapAttack[1][65] = 74;
		LVTapAttack[1][66] = 77;
		LVTapAttack[1][67] = 79;
		LVTapAttack[1][68] = 82;
		LVTapAttack[1][69] = 85;
		LVTapAttack[1][70] = 88;
		LVTapAttack[1][71] = 92;
		LVTapAttack[1][72] = 97;
		LVTapAttack[1][73] = 101;
		LVTapAttack[1][74] = 106;
		LVTapAttack[1][75] = 110;
		LVTapAttack[1][76] = 115;
		LVTapAttack[1][77] = 119;
		LVTapAttack[1][78] = 124;
		LVTapAttack[1][79] = 128;
		LVTapAttack[1][80] = 133;
		LVTapAttack[1][81] = 139;
		LVTapAttack[1][82] = 146;
		LVTapAttack[1][83] = 153;
		LVTapAttack[1][84] = 160;
		LVTapAttack[1][85] = 166;
		LVTapAttack[1][86] = 173;
		LVTapAttack[1][87] = 180;
		LVTapAttack[1][88] = 187;
		LVTapAttack[1][89] = 193;
		// From level 90 to 200 the tap curve rises by exactly 10 per level, from 200 to 1300.
		LVTapAttack[1][90] = 200;
		LVTapAttack[1][91] = 210;
		LVTapAttack[1][92] = 220;
		LVTapAttack[1][93] = 230;
		LVTapAttack[1][94] = 240;
		LVTapAttack[1][95] = 250;
		LVTapAttack[1][96] = 260;
		LVTapAttack[1][97] = 270;
		LVTapAttack[1][98] = 280;
		LVTapAttack[1][99] = 290;
		LVTapAttack[1][100]= 300;
		LVTapAttack[1][101] = 310;
		LVTapAttack[1][102] = 320;
		LVTapAttack[1][103] = 330;
		LVTapAttack[1][104] = 340;
		LVTapAttack[1][105] = 350;
		LVTapAttack[1][106] = 360;
		LVTapAttack[1][107] = 370;
		LVTapAttack[1][108] = 380;
		LVTapAttack[1][109] = 390;
		LVTapAttack[1][110]= 400;
		LVTapAttack[1][111] = 410;
		LVTapAttack[1][112] = 420;
		LVTapAttack[1][113] = 430;
		LVTapAttack[1][114] = 440;
		LVTapAttack[1][115] = 450;
		LVTapAttack[1][116] = 460;
		LVTapAttack[1][117] = 470;
		LVTapAttack[1][118] = 480;
		LVTapAttack[1][119] = 490;
		LVTapAttack[1][120] = 500;
		LVTapAttack[1][121] = 510;
		LVTapAttack[1][122] = 520;
		LVTapAttack[1][123] = 530;
		LVTapAttack[1][124] = 540;
		LVTapAttack[1][125] = 550;
		LVTapAttack[1][126] = 560;
		LVTapAttack[1][127] = 570;
		LVTapAttack[1][128] = 580;
		LVTapAttack[1][129] = 590;
		LVTapAttack[1][130] = 600;
		LVTapAttack[1][131] = 610;
		LVTapAttack[1][132] = 620;
		LVTapAttack[1][133] = 630;
		LVTapAttack[1][134] = 640;
		LVTapAttack[1][135] = 650;
		LVTapAttack[1][136] = 660;
		LVTapAttack[1][137] = 670;
		LVTapAttack[1][138] = 680;
		LVTapAttack[1][139] = 690;
		LVTapAttack[1][140] = 700;
		LVTapAttack[1][141] = 710;
		LVTapAttack[1][142] = 720;
		LVTapAttack[1][143] = 730;
		LVTapAttack[1][144] = 740;
		LVTapAttack[1][145] = 750;
		LVTapAttack[1][146] = 760;
		LVTapAttack[1][147] = 770;
		LVTapAttack[1][148] = 780;
		LVTapAttack[1][149] = 790;
		LVTapAttack[1][150]= 800;
		LVTapAttack[1][151] = 810;
		LVTapAttack[1][152] = 820;
		LVTapAttack[1][153] = 830;
		LVTapAttack[1][154] = 840;
		LVTapAttack[1][155] = 850;
		LVTapAttack[1][156] = 860;
		LVTapAttack[1][157] = 870;
		LVTapAttack[1][158] = 880;
		LVTapAttack[1][159] = 890;
		LVTapAttack[1][160]= 900;
		LVTapAttack[1][161] = 910;
		LVTapAttack[1][162] = 920;
		LVTapAttack[1][163] = 930;
		LVTapAttack[1][164] = 940;
		LVTapAttack[1][165] = 950;
		LVTapAttack[1][166] = 960;
		LVTapAttack[1][167] = 970;
		LVTapAttack[1][168] = 980;
		LVTapAttack[1][169] = 990;
		LVTapAttack[1][170] = 1000;
		LVTapAttack[1][171] = 1010;
		LVTapAttack[1][172] = 1020;
		LVTapAttack[1][173] = 1030;
		LVTapAttack[1][174] = 1040;
		LVTapAttack[1][175] = 1050;
		LVTapAttack[1][176] = 1060;
		LVTapAttack[1][177] = 1070;
		LVTapAttack[1][178] = 1080;
		LVTapAttack[1][179] = 1090;
		LVTapAttack[1][180] = 1100;
		LVTapAttack[1][181] = 1110;
		LVTapAttack[1][182] = 1120;
		LVTapAttack[1][183] = 1130;
		LVTapAttack[1][184] = 1140;
		LVTapAttack[1][185] = 1150;
		LVTapAttack[1][186] = 1160;
		LVTapAttack[1][187] = 1170;
		LVTapAttack[1][188] = 1180;
		LVTapAttack[1][189] = 1190;
		LVTapAttack[1][190] = 1200;
		LVTapAttack[1][191] = 1210;
		LVTapAttack[1][192] = 1220;
		LVTapAttack[1][193] = 1230;
		LVTapAttack[1][194] = 1240;
		LVTapAttack[1][195] = 1250;
		LVTapAttack[1][196] = 1260;
		LVTapAttack[1][197] = 1270;
		LVTapAttack[1][198] = 1280;
		LVTapAttack[1][199] = 1290;
		LVTapAttack[1][200]= 1300;

		// Builds rows 2 to 15 from row 1 for levels 1 to 200. Each id has its own multiplier and
		// offset, and row 1 itself is never changed. An id with no branch here would keep a row of
		// zeros.
		for(int id = 2; id <= 15; id++)
		{
			for (int i = 1; i <= 200; i++)
			{
				if (id==2)
				{
					// The double result is truncated by the int cast, not rounded. At level 1, 50
					// × 1.05 = 52.5 becomes 52, and the tap value 3 × 0.95 = 2.85 becomes 2.
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.05);
					LVTapAttack[id][i] = (int)(LVTapAttack[1][i]*0.95);
				}
				else if (id==3)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*0.95);
					LVTapAttack[id][i] = (int)(LVTapAttack[1][i]*1.05);
				}
				else if (id==4)
				{
					// The offset is added before truncation. At level 1 the attack is 50 × 1.05 +
					// 5 = 57.5, which becomes 57, and the tap value is 3 × 1.05 + 1 = 4.15, which
					// becomes 4.
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.05+5);
					LVTapAttack[id][i] = (int)(LVTapAttack[1][i]*1.05+1);
				}
				else if (id==5)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.07+10);
					// For ids 5 to 9 only the attack row changes, and the tap row is copied
					// straight from row 1.
					LVTapAttack[id][i] = LVTapAttack[1][i];
				}
				else if (id==6)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.10+20);
					LVTapAttack[id][i] = LVTapAttack[1][i];
				}
				else if (id==7)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.15+30);
					LVTapAttack[id][i] = LVTapAttack[1][i];
				}
				else if (id==8)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.20+40);
					LVTapAttack[id][i] = LVTapAttack[1][i];
				}
				else if (id==9)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.25+50);
					LVTapAttack[id][i] = LVTapAttack[1][i];
				}
				else if (id==10)
				{
					// Whole-number factors keep this in int arithmetic, so no cast is needed. At
					// level 1 the attack is 50 × 2 + 600 = 700 and the tap value is 3 × 2 + 50 =
					// 56. The largest result in this loop, id 14 at level 200 (53000 × 2.2 + 640 =
					// 117240), is far below int.MaxValue.
					LVAttack[id][i] = LVAttack[1][i]*2+600;
					LVTapAttack[id][i] = LVTapAttack[1][i]*2+50;
				}
				else if (id==11)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.9+580);
					LVTapAttack[id][i] = (int)(LVTapAttack[1][i]*2.1+55);
				}
				else if (id==12)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*2.1+620);
					LVTapAttack[id][i] = (int)(LVTapAttack[1][i]*1.9+45);
				}
				else if (id==13)
				{
					// Uses the same formula as id 12, so rows 12 and 13 hold identical values.
					// Changing one branch does not change the other.
					LVAttack[id][i] = (int)(LVAttack[1][i]*2.1+620);
					LVTapAttack[id][i] = (int)(LVTapAttack[1][i]*1.9+45);
				}
				else if (id==14)
				{
					LVAttack[id][i] = (int)(LVAttack[1][i]*2.2+640);
					LVTapAttack[id][i] = (int)(LVTapAttack[1][i]*1.8+48);
				}
				else if (id==15)
				{
					// Uses the same formula as id 11, so rows 11 and 15 hold identical values.
					LVAttack[id][i] = (int)(LVAttack[1][i]*1.9+580);
					LVTapAttack[id][i] = (int)(LVTapAttack[1][i]*2.1+55);
				}
			}
		}

		// Rows 1 to 20 are created with four slots each, and slot 0 stays 0 as in girlWeapon.
		// enemyWeapon[0] stays null.
		for(int i = 1; i <= 20; i++)
			enemyWeapon[i] = new int[4];

		// Each enemy row n holds 3n − 2, 3n − 1 and 3n, so no weapon number is shared. For
		// example, row 4 gives "enemy_weapon_10", "enemy_weapon_11" and "enemy_weapon_12".
		enemyWeapon[ 1][1]=1;  enemyWeapon[ 1][2]=2;  enemyWeapon[ 1][3]=3;
		enemyWeapon[ 2][1]=4;  enemyWeapon[ 2][2]=5;  enemyWeapon[ 2][3]=6;
		enemyWeapon[ 3][1]=7;  enemyWeapon[ 3][2]=8;  enemyWeapon[ 3][3]=9;
		enemyWeapon[ 4][1]=10; enemyWeapon[ 4][2]=11; enemyWeapon[ 4][3]=12;
		enemyWeapon[ 5][1]=13; enemyWeapon[ 5][2]=14; enemyWeapon[ 5][3]=15;
		enemyWeapon[ 6][1]=16; enemyWeapon[ 6][2]=17; enemyWeapon[ 6][3]=18;
		enemyWeapon[ 7][1]=19; enemyWeapon[ 7][2]=20; enemyWeapon[ 7][3]=21;
		enemyWeapon[ 8][1]=22; enemyWeapon[ 8][2]=23; enemyWeapon[ 8][3]=24;
		enemyWeapon[ 9][1]=25; enemyWeapon[ 9][2]=26; enemyWeapon[ 9][3]=27;
		enemyWeapon[10][1]=28; enemyWeapon[10][2]=29; enemyWeapon[10][3]=30;
		enemyWeapon[11][1]=31; enemyWeapon[11][2]=32; enemyWeapon[11][3]=33;
		enemyWeapon[12][1]=34; enemyWeapon[12][2]=35; enemyWeapon[12][3]=36;
		enemyWeapon[13][1]=37; enemyWeapon[13][2]=38; enemyWeapon[13][3]=39;
		enemyWeapon[14][1]=40; enemyWeapon[14][2]=41; enemyWeapon[14][3]=42;
		enemyWeapon[15][1]=43; enemyWeapon[15][2]=44; enemyWeapon[15][3]=45;
		enemyWeapon[16][1]=46; enemyWeapon[16][2]=47; enemyWeapon[16][3]=48;
		enemyWeapon[17][1]=49; enemyWeapon[17][2]=50; enemyWeapon[17][3]=51;
		enemyWeapon[18][1]=52; enemyWeapon[18][2]=53; enemyWeapon[18][3]=54;
		enemyWeapon[19][1]=55; enemyWeapon[19][2]=56; enemyWeapon[19][3]=57;
		enemyWeapon[20][1]=58; enemyWeapon[20][2]=59; enemyWeapon[20][3]=60;

		// Must come after both weapon tables are filled, because each CharaDef initializer reads a
		// row through the weaponIndices setter, and a null row would throw there.
		initCharaDefs();
	}

	/// <summary>
	/// Scans every Chara value for one whose integer equals index and returns that entry from
	/// charaDefs. Members are 1 to 15 and enemies are 16 to 35. Before initCharaDefs has run,
	/// charaDefs is null and the lookup throws.
	/// </summary>
	public static CharaDef GetMemberCharaDefByIndex(int index){
		foreach(Chara chara in Enum.GetValues(typeof(Chara))){
			if((int)chara == index){
				return charaDefs[chara];
			}
		}
		// Reached for any index outside 1 to 35, such as 0 or 36. It throws a UnityException
		// rather than returning null.
		throw new UnityException("インデックスに対応したキャラが見つかりませんでした。");
	}

	/// <summary>
	/// Enemy numbers start at 1, so adding 15 skips the members. Enemy 1 becomes 16 (E1Witch) and
	/// enemy 20 becomes 35 (E20), while enemy 0 resolves to Manami (15) rather than failing.
	/// </summary>
	public static CharaDef GetEnemyCharaDefByIndex(int index){
		return GetMemberCharaDefByIndex(index + 15);
	}

	/// <summary>
	/// Builds a CharaDef for each of the 35 Chara values. Each one gets its index and then its
	/// weapon row, so that isEnemy already sees the right index when the weaponIndices setter runs.
	/// Members use girlWeapon[(int)chara], and enemies use enemyWeapon[1..20]. The collection
	/// initializer adds entries with Add, so listing a key twice throws ArgumentException while the
	/// dictionary is being built.
	/// </summary>
	public static void initCharaDefs()
	{
		// This local shadows the static field of the same name. The entries are collected here,
		// and the static reference is replaced only after every entry has been built. Several
		// enemies reuse the same costume assets, for example E2TwinDrillGold and E12, E3BlackLong
		// and E13, and E8Killer and E17.
		Dictionary<Chara, CharaDef> charaDefs = new Dictionary<Chara, CharaDef>() {
			{
				Chara.Sakura,
				new CharaDef() {
					index = 1,
					skillType = SkillType.AutoHealUp1,
					chara = Chara.Sakura,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_02_fukatu_enemy_02_stay_ssa","enemy_02_fukatu_enemy_02_throws_ssa"),
						new CostumeDef("enemy_02_idolA_enemy_02_stay_ssa","enemy_02_idolA_enemy_02_throws_ssa"),
						new CostumeDef("enemy_02_maid_enemy_02_stay_ssa","enemy_02_maid_enemy_02_throws_ssa"),
						new CostumeDef("enemy_02_mizugi_03_enemy_02_stay_ssa","enemy_02_mizugi_03_enemy_02_throws_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Sakura],
				}
			},
			{
				Chara.Kurumi,
				new CharaDef() {
					index = 2,
					skillType = SkillType.TapHealUp1,
					chara = Chara.Kurumi,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_03_fukatu_enemy_03_stay_ssa","enemy_03_fukatu_enemy_03_throws_ssa"),
						new CostumeDef("enemy_03_idolB_enemy_03_stay_ssa","enemy_03_idolB_enemy_03_throws_ssa"),
						new CostumeDef("enemy_03_nurse_enemy_03_stay_ssa","enemy_03_nurse_enemy_03_throws_ssa"),
						new CostumeDef("enemy_03_mizugi_02_enemy_03_stay_ssa","enemy_03_mizugi_02_enemy_03_throws_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Kurumi],
				}
			},
			{
				Chara.Mayu,
				new CharaDef() {
					index = 3,
					skillType = SkillType.AutoAttackUp1,
					chara = Chara.Mayu,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_05_fukatu_enemy_05_stay_ssa","enemy_05_fukatu_enemy_05_throws_ssa"),
						new CostumeDef("enemy_05_seifukuA_enemy_05_stay_ssa","enemy_05_seifukuA_enemy_05_throws_ssa"),
						new CostumeDef("enemy_05_idolC_enemy_05_stay_ssa","enemy_05_idolC_enemy_05_throws_ssa"),
						new CostumeDef("enemy_05_maid_enemy_05_stay_ssa","enemy_05_maid_enemy_05_throws_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Mayu],
				}
			},
			{
				Chara.Sanae,
				new CharaDef() {
					index = 4,
					skillType = SkillType.AutoHealUp2,
					chara = Chara.Sanae,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy13_seifukuA_enemy13_stay_ssa","enemy13_seifukuA_enemy13_throws_ssa"),
						new CostumeDef("enemy13_idolA_enemy13_stay_ssa","enemy13_idolA_enemy13_throws_ssa"),
						new CostumeDef("enemy13_pajama_enemy13_stay_ssa","enemy13_pajama_enemy13_throws_ssa"),
						new CostumeDef("enemy13_enemy13_stay_ssa","enemy13_enemy13_throws_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Sanae],
				}
			},
			{
				Chara.Chiaki,
				new CharaDef() {
					index = 5,
					skillType = SkillType.TapAttackUp2,
					chara = Chara.Chiaki,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy15_fukatsu_enemy15_stay_ssa","enemy15_fukatsu_enemy15_throws_ssa"),
						new CostumeDef("enemy15_idolA_enemy15_stay_ssa","enemy15_idolA_enemy15_throws_ssa"),
						new CostumeDef("enemy15_mizugi_06_enemy15_stay_ssa","enemy15_mizugi_06_enemy15_throws_ssa"),
						new CostumeDef("enemy15_enemy15_stay_ssa","enemy15_enemy15_throws_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Chiaki],
				}
			},
			{
				Chara.Shizuku,
				new CharaDef() {
					index = 6,
					skillType = SkillType.TapHealUp2,
					chara = Chara.Shizuku,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_16_seifukuA_enemy_16_stay_ssa","enemy_16_seifukuA_enemy_16_throw_ssa"),
						new CostumeDef("enemy_16_idolC_enemy_16_stay_ssa","enemy_16_idolC_enemy_16_throw_ssa"),
						new CostumeDef("enemy_16_maid_enemy_16_stay_ssa","enemy_16_maid_enemy_16_throw_ssa"),
						new CostumeDef("enemy_16_enemy_16_stay_ssa","enemy_16_enemy_16_throw_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Shizuku],
				}
			},
			{
				Chara.Saya,
				new CharaDef() {
					index = 7,
					skillType = SkillType.AutoHealUp2,
					chara = Chara.Saya,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_18_fukatu_enemy_18_stay_ssa","enemy_18_fukatu_enemy_18_throw_ssa"),
						new CostumeDef("enemy_18_idolA_enemy_18_stay_ssa","enemy_18_idolA_enemy_18_throw_ssa"),
						new CostumeDef("enemy_18_mizugi_07_enemy_18_stay_ssa","enemy_18_mizugi_07_enemy_18_throw_ssa"),
						new CostumeDef("enemy_18_enemy_18_stay_ssa","enemy_18_enemy_18_throw_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Saya],
				}
			},
			{
				Chara.Misaki,
				new CharaDef() {
					index = 8,
					skillType = SkillType.AutoAttackUp2,
					chara = Chara.Misaki,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_17_nurse_enemy_17_stay_ssa","enemy_17_nurse_enemy_17_throw_ssa"),
						new CostumeDef("enemy_17_mizugi_09_enemy_17_stay_ssa","enemy_17_mizugi_09_enemy_17_throw_ssa"),
						new CostumeDef("enemy_17_mizugi_10_enemy_17_stay_ssa","enemy_17_mizugi_10_enemy_17_throw_ssa"),
						new CostumeDef("enemy_17_enemy_17_stay_ssa","enemy_17_enemy_17_throw_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Misaki],
				}
			},
			{
				Chara.Arisa,
				new CharaDef() {
					index = 9,
					skillType = SkillType.TapHealUp2,
					chara = Chara.Arisa,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_19_maid_enemy_19_stay_ssa","enemy_19_maid_enemy_19_throw_ssa"),
						new CostumeDef("enemy_19_nurse_enemy_19_stay_ssa","enemy_19_nurse_enemy_19_throw_ssa"),
						new CostumeDef("enemy_19_mizugi_11_enemy_19_stay_ssa","enemy_19_mizugi_11_enemy_19_throw_ssa"),
						new CostumeDef("enemy_19_enemy_19_stay_ssa","enemy_19_enemy_19_throw_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Arisa],
				}
			},
			{
				Chara.Kyoka,
				new CharaDef() {
					index = 10,
					skillType = SkillType.ExperienceUp,
					chara = Chara.Kyoka,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("sakurai_seifuku_sakurai_stay_seifukiu_ssa","sakurai_seifuku_sakurai_throws_seifuku_ssa"),
						new CostumeDef("sakurai_idolA_sakurai_stay_idolA_ssa","sakurai_idolA_sakurai_throws_idolA_ssa"),
						new CostumeDef("sakurai_idolB_sakurai_stay_idolB_ssa","sakurai_idolB_sakurai_throws_idolB_ssa"),
						new CostumeDef("sakurai_mizugi_sakurai_stay_mizugi_ssa","sakurai_mizugi_sakurai_throws_mizugi_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Kyoka],
				}
			},
			{
				Chara.Charlotte,
				new CharaDef() {
					index = 11,
					skillType = SkillType.GuardUp,
					chara = Chara.Charlotte,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("fukatsu_fukatsu_stay_ssa","fukatsu_fukatsu_throws_01_ssa"),
						new CostumeDef("fukatsu_idolC_fukatu_stay_idolC_ssa","fukatsu_idolC_fukatsu_throws_idolC_ssa"),
						new CostumeDef("fukatsu_idolB_fukatu_stay_idolB_ssa","fukatsu_idolB_fukatsu_throws_idolB_ssa"),
						new CostumeDef("fukatsu_mizugi_fukatsu_stay_mizugi_ssa","fukatsu_mizugi_fukatsu_throws_mizugi_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Charlotte],
				}
			},
			{
				Chara.Minami,
				new CharaDef() {
					index = 12,
					skillType = SkillType.AutoHealUp3,
					chara = Chara.Minami,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("noutore_fukatsu_noutore_stay_fukatsu_ssa","noutore_fukatsu_noutore_throws_fukatsu_ssa"),
						new CostumeDef("noutore_idolB_noutore_stay_idolB_ssa","noutore_idolB_noutore_throws_idolB_ssa"),
						new CostumeDef("noutore_idolC_noutore_stay_idolC_ssa","noutore_idolC_noutore_throws_idolC_ssa"),
						new CostumeDef("noutore_maid_noutore_stay_maid_ssa","noutore_maid_noutore_throws_maid_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Minami],
				}
			},
			{
				Chara.Yuzuki,
				new CharaDef() {
					index = 13,
					skillType = SkillType.TapHealUp3,
					chara = Chara.Yuzuki,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_09_fukatu_enemy_09_stay_ssa","enemy_09_fukatu_enemy_09_throws_ssa"),
						new CostumeDef("enemy_09_idolB_enemy_09_stay_ssa","enemy_09_idolB_enemy_09_throws_ssa"),
						new CostumeDef("enemy_09_idolC_enemy_09_stay_ssa","enemy_09_idolC_enemy_09_throws_ssa"),
						new CostumeDef("enemy_09_mizugi_04_enemy_09_stay_ssa","enemy_09_mizugi_04_enemy_09_throws_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Yuzuki],
				}
			},
			{
				Chara.Panty,
				new CharaDef() {
					index = 14,
					skillType = SkillType.AutoAttackUp3,
					chara = Chara.Panty,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy14_idolB_enemy14_stay_ssa","enemy14_idolB_enemy14_throws_ssa"),
						new CostumeDef("enemy14_idolC_enemy14_stay_ssa","enemy14_idolC_enemy14_throws_ssa"),
						new CostumeDef("enemy14_mizugi_05_enemy14_stay_ssa","enemy14_mizugi_05_enemy14_throws_ssa"),
						new CostumeDef("enemy14_enemy14_stay_ssa","enemy14_enemy14_throws_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Panty],
				}
			},
			{
				Chara.Manami,
				new CharaDef() {
					index = 15,
					skillType = SkillType.TapAttackUp3,
					chara = Chara.Manami,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_20_fukatu_enemy_20_stay_ssa","enemy_20_fukatu_enemy_20_throw_ssa"),
						new CostumeDef("enemy_20_maid_enemy_20_stay_ssa","enemy_20_maid_enemy_20_throw_ssa"),
						new CostumeDef("enemy_20_mizugi_08_enemy_20_stay_ssa","enemy_20_mizugi_08_enemy_20_throw_ssa"),
						new CostumeDef("enemy_20_enemy_20_stay_ssa","enemy_20_enemy_20_throw_ssa"),
					},
					weaponIndices = girlWeapon[(int)Chara.Manami],
				}
			},
			{
				Chara.E1Witch,
				new CharaDef(){
					index = 16,
					chara = Chara.E1Witch,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("konno_idolB_konno_stay_idolB_ssa","konno_idolB_konno_throws_idolB_ssa"),
					},
					weaponIndices = enemyWeapon[1],
				}
			},
			{
				Chara.E2TwinDrillGold,
				new CharaDef(){
					index = 16,
					chara = Chara.E2TwinDrillGold,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("arisa_norse_arisa_stay_norse_ssa","arisa_norse_arisa_throws_norse_ssa")
					},
					weaponIndices = enemyWeapon[2],
				}
			},
			{
				Chara.E3BlackLong,
				new CharaDef(){
					index = 16,
					chara = Chara.E3BlackLong,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_11_enemy_11_stay_ssa","enemy_11_enemy_11_throw_ssa"),
					},
					weaponIndices = enemyWeapon[3],
				}
			},
			{
				Chara.E4TwinTailPurple,
				new CharaDef(){
					index = 16,
					chara = Chara.E4TwinTailPurple,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("takamachi_seifuku_takamachi_stay_seifuku_ssa","takamachi_seifuku_takamachi_throws_seifuku_ssa"),
					},
					weaponIndices = enemyWeapon[4],
				}
			},
			{
				Chara.E5WhiteHeadware,
				new CharaDef(){
					index = 16,
					chara = Chara.E5WhiteHeadware,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_04_enemy_04_stay_ssa","enemy_04_enemy_04_throws_ssa"),
					},
					weaponIndices = enemyWeapon[5],
				}
			},
			{
				Chara.E6CatEar,
				new CharaDef(){
					index = 16,
					chara = Chara.E6CatEar,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_08_enemy_08_stay_ssa","enemy_08_enemy_08_throws_ssa"),
					},
					weaponIndices = enemyWeapon[6],
				}
			},
			{
				Chara.E7RedHeadware,
				new CharaDef(){
					index = 16,
					chara = Chara.E7RedHeadware,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("chiaki_idolC_chiaki_stay_idolC_ssa","chiaki_idolC_chiaki_throws_idolC_ssa"),
					},
					weaponIndices = enemyWeapon[7],
				}
			},
			{
				Chara.E8Killer,
				new CharaDef(){
					index = 16,
					chara = Chara.E8Killer,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy12_enemy12_stay_ssa","enemy12_enemy12_throws_ssa"),
					},
					weaponIndices = enemyWeapon[8],
				}
			},
			{
				Chara.E9BlueLong,
				new CharaDef(){
					index = 16,
					chara = Chara.E9BlueLong,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_06_enemy_06_stay_ssa","enemy_06_enemy_06_throws_ssa"),
					},
					weaponIndices = enemyWeapon[9],
				}
			},
			{
				Chara.E10EyeBandaged,
				new CharaDef(){
					index = 16,
					chara = Chara.E10EyeBandaged,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("misaki_mizugi_misaki_stay_mizugi_ssa","misaki_mizugi_misaki_throws_mizugi_ssa"),
					},
					weaponIndices = enemyWeapon[10],
				}
			},
			{
				Chara.E11,
				new CharaDef(){
					index = 16,
					chara = Chara.E11,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_10_enemy_10_stay_ssa","enemy_10_enemy_10_throw_ssa"),
					},
					weaponIndices = enemyWeapon[11],
				}
			},
			{
				Chara.E12,
				new CharaDef(){
					index = 16,
					chara = Chara.E12,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("arisa_norse_arisa_stay_norse_ssa","arisa_norse_arisa_throws_norse_ssa"),
					},
					weaponIndices = enemyWeapon[12],
				}
			},
			{
				Chara.E13,
				new CharaDef(){
					index = 16,
					chara = Chara.E13,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_11_enemy_11_stay_ssa","enemy_11_enemy_11_throw_ssa"),
					},
					weaponIndices = enemyWeapon[13],
				}
			},
			{
				Chara.E14,
				new CharaDef(){
					index = 16,
					chara = Chara.E14,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("kashiwagi_idolB_kashiwagi_stay_idolB_ssa","kashiwagi_idolB_kashiwagi_throws_idolB_ssa"),
					},
					weaponIndices = enemyWeapon[14],
				}
			},
			{
				Chara.E15,
				new CharaDef(){
					index = 16,
					chara = Chara.E15,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("manami_idolC_manami_stay_idolC_ssa","manami_idolC_manami_throws_idolC_ssa"),
					},
					weaponIndices = enemyWeapon[15],
				}
			},
			{
				Chara.E16,
				new CharaDef(){
					index = 16,
					chara = Chara.E16,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy_07_enemy_07_stay_ssa","enemy_07_enemy_07_throws_ssa"),
					},
					weaponIndices = enemyWeapon[16],
				}
			},
			{
				Chara.E17,
				new CharaDef(){
					index = 16,
					chara = Chara.E17,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enemy12_enemy12_stay_ssa","enemy12_enemy12_throws_ssa"),
					},
					weaponIndices = enemyWeapon[17],
				}
			},
			{
				Chara.E18,
				new CharaDef(){
					index = 16,
					chara = Chara.E18,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("natsume_idolB_natsume_stay_idolB_ssa","natsume_idolB_natume_throws_idolB_ssa"),
					},
					weaponIndices = enemyWeapon[18],
				}
			},
			{
				Chara.E19,
				new CharaDef(){
					index = 16,
					chara = Chara.E19,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("yuuki_idolB_yuuki_stay_idolB_ssa","yuuki_idolB_yuuki_throws_idolB_ssa"),
					},
					weaponIndices = enemyWeapon[19],
				}
			},
			{
				Chara.E20,
				new CharaDef(){
					index = 16,
					chara = Chara.E20,
					costumeDefs = new List<CostumeDef>() {
						new CostumeDef("enomoto_mizugi_enomoto_stay_mizugi_ssa","enomoto_mizugi_enomoto_throws_mizugi_ssa"),
					},
					weaponIndices = enemyWeapon[20],
				}
			},
		};
		// The static field changes only here, so an exception thrown while the entries are being
		// built leaves the previous dictionary, or null, in place.
		GirlsSetting.charaDefs = charaDefs;
	}
}
