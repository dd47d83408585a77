/*
 * Computes each girl's level, skill level and attack values from the experience and equipment
 * stored in Globals, using the threshold and per-level tables in GirlsSetting. GetLV turns
 * experience into a level, and the level, skill and attack methods build on it. The Ikkatsu
 * variants repeat the same math as if the pooled userData "Exp" were first added to the girl. Team
 * totals sum the values of the three battle members.
 */
using UnityEngine;

/// <summary>
/// 女の子
/// </summary>
public class Girl
{
    /// <summary>
    /// 装備しているか
    /// </summary>
    public static int GetEquip(int girlNumber)
    {
        // A stored 0 counts as 1, so the equipment bonus in the skill formulas below is never
        // negative.
        return Globals.girlEquip[girlNumber] == 0 ? 1 : Globals.girlEquip[girlNumber];
    }
    /// <summary>
    /// レベルを取得。取得後にレベルアップしているならレベルアップする。
    /// </summary>
    public static int GetLV(int girlNumber)
    {
        int girlLV = 1;
        // Walks the thresholds from level 1 upward and stops at the first one the experience does
        // not reach; with thresholds 0, 100 and 250 for levels 1 to 3, an experience of 150 gives
        // level 2.
        for (int i = 1; i <= GirlsSetting.LVExp.Count; i++) {
            if (Globals.girlExp[girlNumber] >= GirlsSetting.LVExp[i]) {
                girlLV = i;
            } else {
                break;
            }
        }
        return girlLV;
    }

    /// <summary>
    /// スキルレベルを取得
    /// </summary>
    public static int GetSkillLV(int girlNumber)
    {
        // Every 10 levels adds one skill level, and each equipment step above 1 adds one more:
        // level 45 with equip 3 gives 45/10+1 = 5, plus 2 = 7, and the result is capped at 14.
        int skillLV = GetLV(girlNumber) / 10 + 1;
        skillLV += GetEquip(girlNumber) - 1;

        if (skillLV > 14) {
            skillLV = 14;
        }

        return skillLV;
    }

    /// <summary>
    /// アタック取得
    /// </summary>
    public static int GetRealAttack(int girlNumber)
    {
        // Number 0 yields 0, so a battle slot holding 0 adds nothing to the team sums.
        if (girlNumber == 0) {
            return 0;
        }
        return GirlsSetting.LVAttack[girlNumber][GetLV(girlNumber)];
    }

    /// <summary>
    /// タップアタック取得
    /// </summary>
    public static int GetRealTapAttack(int girlNumber)
    {
        if (girlNumber == 0) {
            return 0;
        }
        return GirlsSetting.LVTapAttack[girlNumber][GetLV(girlNumber)];
    }

    /// <summary>
    /// LvUpに必要な経験値の残り量を取得
    /// </summary>
    public static int GetNextExp(int girlNumber)
    {
        // Level 200 is the cap, so no further experience is needed there.
        if (GetLV(girlNumber) == 200) {
            return 0;
        }
        return GirlsSetting.LVExp[GetLV(girlNumber) + 1] - Globals.girlExp[girlNumber];
    }

    /// <summary>
    /// 一括取得した時に何LVになるか
    /// </summary>
    public static int GetIkkatsuLV(int girlNumber)
    {
        int nowExp;
        try {
            // checked turns an int overflow of the girl's experience plus the pool into an
            // exception, and the handler clamps the total to 2140000000 instead of letting it wrap
            // to a negative value.
            nowExp = checked(Globals.girlExp[girlNumber] + Globals.userData["Exp"]);
        } catch (System.OverflowException) {
            nowExp = 2140000000;
        }
        int girlLV = GetLV(girlNumber);
        // Scanning resumes from the current level because the combined experience cannot be lower;
        // the result is capped at 200.
        for (int i = girlLV; i <= GirlsSetting.LVExp.Count; i++) {
            if (nowExp >= GirlsSetting.LVExp[i]) {
                girlLV = i;
            } else {
                break;
            }
        }
        if (girlLV > 200) {
            girlLV = 200;
        }
        return girlLV;
    }

    /// <summary>
    /// 一括取得した時のLVの通常攻撃取得
    /// </summary>
    public static int GetIkkatsuAttack(int girlNumber)
    {
        return GirlsSetting.LVAttack[girlNumber][GetIkkatsuLV(girlNumber)];
    }

    /// <summary>
    /// 一括取得した時のLVのタップ攻撃取得
    /// </summary>
    public static int GetIkkatsuTapAttack(int girlNumber)
    {
        return GirlsSetting.LVTapAttack[girlNumber][GetIkkatsuLV(girlNumber)];
    }

    /// <summary>
    /// 一括取得した時のスキルレベル取得
    /// </summary>
    public static int GetIkkatsuSkillLV(int girlNumber)
    {
        int skillLV = GetIkkatsuLV(girlNumber) / 10 + 1;
        skillLV += GetEquip(girlNumber) - 1;

        if (skillLV > 14) {
            skillLV = 14;
        }

        return skillLV;
    }

    /// <summary>
    /// チーム通常攻撃取得
    /// </summary>
    public static ulong GetTeamAttack()
    {
        // The three values are summed as int and only then converted to ulong.
        return (ulong)(GetRealAttack(Globals.userData["battleMember1"]) + GetRealAttack(Globals.userData["battleMember2"]) + GetRealAttack(Globals.userData["battleMember3"]));
    }

    /// <summary>
    /// チームタップ攻撃取得
    /// </summary>
    public static ulong GetTeamTapAttack()
    {
        return (ulong)(GetRealTapAttack(Globals.userData["battleMember1"]) + GetRealTapAttack(Globals.userData["battleMember2"]) + GetRealTapAttack(Globals.userData["battleMember3"]));
    }

}
