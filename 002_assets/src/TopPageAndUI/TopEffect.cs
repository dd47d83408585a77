/*
 * Drives the top screen's falling-object effect. AddObject spawns one sprite above the top edge
 * under the "falling_object" GameObject, and ObjectFalling, called repeatedly, moves and spins
 * every child until it drops out of view and is destroyed. Initialize must run before AddObject
 * because the sprites are created from the atlas it looks up. fallingCount cycles from 1 to 15
 * across AddObject calls: on 1 the sprite shows one of the player's facilities and plays a
 * matching voice through PlayVoice, and on every other count it is drawn from a fixed pool chosen
 * by the furthest cleared stage. Each sprite's name carries its fall speed and spin direction from
 * AddObject to ObjectFalling.
 */
using UnityEngine;

public class TopEffect {
    /// <summary>降るオブジェクトの画像が入ってるAtlas</summary>
    public static UIAtlas objectAtlas;

    /// <summary>
    /// Position in the 15-call spawn cycle; a value of 1 selects the facility branch in AddObject.
    /// </summary>
    public static int fallingCount = 1;
    public static float nextAutoWait = 3;

    /// <summary>
    /// 初期化処理。
    /// </summary>
    public static void Initialize()
    {
        // Looks up the atlas by its scene path; if either object is missing, a
        // NullReferenceException follows.
        objectAtlas = GameObject.Find("Textures").transform.Find("Girls_2").GetComponent<UIAtlas>();
    }



    /// <summary>
    /// 落下オブジェクトを処理
    /// </summary>
    public static void ObjectFalling() {
        // Unity defers Object.Destroy to the end of the frame, so childCount and the child indices
        // stay stable while this loop runs.
        for (var i = 0; i < GameObject.Find("falling_object").transform.childCount; i++) {
            var childObj = GameObject.Find("falling_object").transform.GetChild(i);
            // These defaults apply to a child whose name is not "1" to "6".
            var moveY = 10;
            var rotateZ = 3;

            // Names "1" to "3" fall 5, 10 and 15 units per call with positive spin, and "4" to "6"
            // fall at the same speeds with negative spin; AddObject assigns one of these names at
            // random.
            if (childObj.name == "1") {
                moveY = 5;
                rotateZ = 3;
            } else if (childObj.name == "2") {
                moveY = 10;
                rotateZ = 3;
            } else if (childObj.name == "3") {
                moveY = 15;
                rotateZ = 3;
            } else if (childObj.name == "4") {
                moveY = 5;
                rotateZ = -3;
            } else if (childObj.name == "5") {
                moveY = 10;
                rotateZ = -3;
            } else if (childObj.name == "6") {
                moveY = 15;
                rotateZ = -3;
            }

            // The move is in local space, so the fall is measured relative to the falling_object
            // parent.
            childObj.localPosition = new Vector3(childObj.localPosition.x, childObj.localPosition.y - moveY, childObj.localPosition.z);
            childObj.Rotate(new Vector3(0, 0, rotateZ));

            // A sprite named "2" that spawns at y 654 and falls 10 per call passes -650 after 131
            // calls and is then destroyed.
            if (childObj.localPosition.y < -650) {
                Object.Destroy(childObj.gameObject);
            }
        }
    }

    /// <summary>
    /// 落下オブジェクトを追加
    /// </summary>
    public static void AddObject() {
        // With the effect switched off, nothing spawns and fallingCount does not advance.
        if (Globals.userData["EffectSwitch"] == 0) {
            return;
        }

        int addObj = 1;
        // Index 0 is never used. Candidates fill slots 1 to count so they can be drawn with
        // Random.Range(1, count + 1), whose integer upper bound is exclusive.
        var useArray = new int[42];

        if (fallingCount == 1) {
            var count = 1;
            // Facility 1 is always a candidate, and facilities 2 to 41 join only when their itemLv
            // is nonzero. If only itemLv[5] and itemLv[9] are set, slots 1 to 3 hold 1, 5 and 9
            // and count is 3.
            useArray[1] = 1;
            for (var i = 2; i <= 41; i++) {
                if (Globals.itemLv[i] != 0) {
                    count++;
                    useArray[count] = i;
                }
            }
            addObj = useArray[UnityEngine.Random.Range(1, count + 1)];
            // The sprite name is "Top_fall_shisetsu_" followed by the facility number, so the
            // atlas needs one sprite for each number that can be drawn.
            var spr = NGUITools.AddSprite(GameObject.Find("falling_object"), objectAtlas, "Top_fall_shisetsu_" + addObj);
            // A random name from "1" to "6" sets the sprite's speed and spin in ObjectFalling.
            spr.name = "" + UnityEngine.Random.Range(1, 7);
            spr.depth = 50;
            spr.MakePixelPerfect();
            // x is drawn from -360 to 359, and a y of 654 starts the sprite above the visible
            // area.
            spr.transform.localPosition = new Vector3(-360 + UnityEngine.Random.Range(0, 720), 654, 0);
            // Only this branch plays a voice, and it uses the facility number just drawn.
            PlayVoice(addObj);
        } else {
            var count = 1;
            // Stages are checked from the latest down, so the furthest cleared stage decides the
            // pool and lower clears are ignored.
            if (Globals.stageClear["9-1"]) {
                useArray[1] = 12;
                useArray[2] = 19;
                useArray[3] = 1;
                useArray[4] = 7;
                useArray[5] = 13;
                useArray[6] = 20;
                useArray[7] = 15;
                useArray[8] = 16;
                useArray[9] = 8;
                useArray[10] = 6;
                useArray[11] = 17;
                // count must match the number of slots filled, or the draw could land on an empty
                // slot that holds 0.
                count = 11;
            } else if (Globals.stageClear["7-1"]) {
                useArray[1] = 9;
                useArray[2] = 12;
                useArray[3] = 1;
                useArray[4] = 7;
                useArray[5] = 6;
                useArray[6] = 4;
                useArray[7] = 8;
                useArray[8] = 11;
                useArray[9] = 15;
                useArray[10] = 16;
                useArray[11] = 13;
                count = 11;
            } else if (Globals.stageClear["5-1"]) {
                useArray[1] = 9;
                useArray[2] = 12;
                useArray[3] = 4;
                useArray[4] = 8;
                useArray[5] = 1;
                useArray[6] = 2;
                useArray[7] = 7;
                useArray[8] = 11;
                useArray[9] = 6;
                useArray[10] = 13;
                count = 10;
            } else if (Globals.stageClear["3-1"]) {
                useArray[1] = 3;
                useArray[2] = 4;
                useArray[3] = 8;
                useArray[4] = 1;
                useArray[5] = 2;
                useArray[6] = 7;
                count = 6;
            } else {
                useArray[1] = 1;
                useArray[2] = 2;
                useArray[3] = 3;
                useArray[4] = 4;
                useArray[5] = 5;
                count = 5;
            }
            // Each entry in the pool is equally likely.
            addObj = useArray[UnityEngine.Random.Range(1, count + 1)];
            // These sprites use the "Top_fall_" prefix, a different set from the facility branch.
            var spr = NGUITools.AddSprite(GameObject.Find("falling_object"), objectAtlas, "Top_fall_" + addObj);
            spr.name = "" + UnityEngine.Random.Range(1, 7);
            spr.depth = 50;
            spr.MakePixelPerfect();
            spr.transform.localPosition = new Vector3(-360 + UnityEngine.Random.Range(0, 720), 654, 0);
        }

        fallingCount++;
        // The counter wraps after 15, so the first call and every 15th call after it use the
        // facility branch.
        if (fallingCount > 15) {
            fallingCount = 1;
        }
    }

    /// <summary>
    /// 置いたアイテムのボイスみたいなの鳴らす
    /// </summary>
    static void PlayVoice(int itemId) {
        // Stops three sound-effect slots so the new voice does not overlap one that is still
        // playing.
        com.dornetro.unityLibraries.LS.Sound.StopSE(1);
        com.dornetro.unityLibraries.LS.Sound.StopSE(2);
        com.dornetro.unityLibraries.LS.Sound.StopSE(3);

        // AddObject passes only facility numbers 1 to 41; any other value falls through to default
        // and plays nothing.
        switch (itemId) {
            case 0:
                // Random.Range(0, 2) returns 0 or 1 with equal chance, so each case written this
                // way picks each of its two voices half the time.
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(4);
                } else {
                    FaceAnimation.PlayVoice_c(4);
                }
                break;
            case 1:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(5);
                } else {
                    FaceAnimation.PlayVoice_c(5);
                }
                break;
            // Cases 2, 5 and 41 pair one character voice with a PlayVoice_other clip instead of a
            // second character voice.
            case 2:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_c(7);
                } else {
                    FaceAnimation.PlayVoice_other(1);
                }
                break;
            case 3:
                // Cases with a single call, like this one, always play the same voice.
                FaceAnimation.PlayVoice_k(35);
                break;
            case 4:
                FaceAnimation.PlayVoice_k(34);
                break;
            case 5:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(16);
                } else {
                    FaceAnimation.PlayVoice_other(2);
                }
                break;
            case 6:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(10);
                } else {
                    FaceAnimation.PlayVoice_c(9);
                }
                break;
            case 7:
                FaceAnimation.PlayVoice_c(38);
                break;
            case 8:
                FaceAnimation.PlayVoice_c(36);
                break;
            case 9:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(21);
                } else {
                    FaceAnimation.PlayVoice_c(21);
                }
                break;
            case 10:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(24);
                } else {
                    FaceAnimation.PlayVoice_c(24);
                }
                break;
            case 11:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(26);
                } else {
                    FaceAnimation.PlayVoice_c(26);
                }
                break;
            case 12:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(23);
                } else {
                    FaceAnimation.PlayVoice_c(23);
                }
                break;
            case 13:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(22);
                } else {
                    FaceAnimation.PlayVoice_c(22);
                }
                break;
            case 14:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(25);
                } else {
                    FaceAnimation.PlayVoice_c(25);
                }
                break;
            // Cases 6 and 15 share PlayVoice_c(9) as their second choice, and cases 26 and 27
            // share PlayVoice_c(31), so different facilities can sound the same.
            case 15:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(8);
                } else {
                    FaceAnimation.PlayVoice_c(9);
                }
                break;
            case 16:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(27);
                } else {
                    FaceAnimation.PlayVoice_c(27);
                }
                break;
            case 17:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(28);
                } else {
                    FaceAnimation.PlayVoice_c(28);
                }
                break;
            case 18:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(17);
                } else {
                    FaceAnimation.PlayVoice_c(17);
                }
                break;
            case 19:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(20);
                } else {
                    FaceAnimation.PlayVoice_c(20);
                }
                break;
            case 20:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(29);
                } else {
                    FaceAnimation.PlayVoice_c(29);
                }
                break;
            case 21:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(18);
                } else {
                    FaceAnimation.PlayVoice_c(18);
                }
                break;
            case 22:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(7);
                } else {
                    FaceAnimation.PlayVoice_c(8);
                }
                break;
            case 23:
                FaceAnimation.PlayVoice_c(37);
                break;
            case 24:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(6);
                } else {
                    FaceAnimation.PlayVoice_c(6);
                }
                break;
            case 25:
                FaceAnimation.PlayVoice_c(40);
                break;
            case 26:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(30);
                } else {
                    FaceAnimation.PlayVoice_c(31);
                }
                break;
            case 27:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(32);
                } else {
                    FaceAnimation.PlayVoice_c(31);
                }
                break;
            case 28:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(11);
                } else {
                    FaceAnimation.PlayVoice_c(12);
                }
                break;
            case 29:
                FaceAnimation.PlayVoice_k(36);
                break;
            case 30:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(15);
                } else {
                    FaceAnimation.PlayVoice_c(16);
                }
                break;
            case 31:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(14);
                } else {
                    FaceAnimation.PlayVoice_c(15);
                }
                break;
            case 32:
                FaceAnimation.PlayVoice_c(35);
                break;
            case 33:
                FaceAnimation.PlayVoice_k(37);
                break;
            case 34:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(10);
                } else {
                    FaceAnimation.PlayVoice_c(11);
                }
                break;
            case 35:
                FaceAnimation.PlayVoice_c(39);
                break;
            case 36:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(12);
                } else {
                    FaceAnimation.PlayVoice_c(13);
                }
                break;
            case 37:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(13);
                } else {
                    FaceAnimation.PlayVoice_c(14);
                }
                break;
            case 38:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(19);
                } else {
                    FaceAnimation.PlayVoice_c(19);
                }
                break;
            case 39:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(31);
                } else {
                    FaceAnimation.PlayVoice_c(32);
                }
                break;
            case 40:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_k(33);
                } else {
                    FaceAnimation.PlayVoice_c(34);
                }
                break;
            case 41:
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    FaceAnimation.PlayVoice_c(30);
                } else {
                    FaceAnimation.PlayVoice_other(3);
                }
                break;
            // Numbers without a case play nothing, even though the stop calls above have already
            // run.
            default:
                break;
        }
    }
}
