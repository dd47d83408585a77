/*
 * Static helpers for showing numbers as sprite images and for reading the current time. Every
 * number setter funnels into the ulong SetImageNumbersWithComma. That method reverses the decimal
 * digits so sprite slot 1 holds the ones digit, then names each digit and comma sprite from a base
 * image name. GetUnixMicrotime returns seconds since 1970 with milliseconds as a three-digit
 * fraction.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class Utils
{

	public Utils ()
	{
	}

	/// <summary>
	/// Mirrors the string by writing character i into position Length-1-i; an empty string yields
	/// an empty string.
	/// </summary>
	public static string Reverse (string s)
	{
		char[] charArray = new char[s.Length];
 
		for (int i = s.Length - 1; i >= 0; i--) 
			charArray [s.Length - 1 - i] = s [i]; 

		return new string (charArray);
	}

    public static void SetImageNumbersWithComma(ulong number , UISprite[] numberSprites , string numberImageName , int numberCount , UISprite[] commaSprites = null , string commaImageName = "" , int commaCount = 0 , string dummyImageName = "")
    {
        string numberStr = number.ToString();  

        // Numbers too wide for the slots are clamped to all nines, e.g. 12345 with numberCount 4
        // shows 9999.
        if (numberStr.Length > numberCount)
        {
            numberStr = string.Empty;

            for (int i = 1; i <= numberCount; i++)
                numberStr += "9";
        } 

        numberStr = Utils.Reverse(numberStr);


        // Both sprite arrays are read from index 1, so each needs at least count+1 entries; slots
        // past the number's digits get the dummy sprite.
        for (int i = 1; i <= numberCount; i++)
        {
            if (i > numberStr.Length)
            {
                if (dummyImageName == string.Empty)
                    numberSprites[i].spriteName = numberImageName + "_dummy";
                else
                    numberSprites[i].spriteName = dummyImageName;
            } 
            else
            {
                numberSprites[i].spriteName = numberImageName + "_" + numberStr.Substring(i - 1, 1); 
            }
        } 

        for (int i = 1; i <= commaCount; i++)
        {
            // Comma i sits after the 3i-th digit and shows only if more digits follow: 12345 has
            // five digits, so comma 1 shows and comma 2 gets the dummy.
            if (numberStr.Length > (i * 3))
                commaSprites[i].spriteName = commaImageName;
            else
            {
                if (dummyImageName == string.Empty)
                    commaSprites[i].spriteName = commaImageName + "_dummy";
                else 
                    commaSprites[i].spriteName = dummyImageName;
            }
        }
    }

    public static void SetImageNumbersWithComma(int number, UISprite[] numberSprites, string numberImageName, int numberCount, UISprite[] commaSprites = null, string commaImageName = "", int commaCount = 0)
    {
        SetImageNumbersWithComma((ulong)number, numberSprites, numberImageName, numberCount, commaSprites, commaImageName, commaCount);
    }

    public static void SetImageNumbers(ulong number, UISprite[] numberSprites, string numberImageName, int numberCount)
    {
        SetImageNumbersWithComma(number, numberSprites, numberImageName, numberCount);
    }

    public static void SetImageNumbers(int number, UISprite[] numberSprites, string numberImageName, int numberCount)
    {
        SetImageNumbersWithComma((ulong)number , numberSprites , numberImageName , numberCount);
    }

    public static double GetUnixMicrotime()
    {
        DateTime dt = DateTime.Now;

        DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        int DiffSeconds = (int)(DateTime.UtcNow - dt1970).TotalSeconds;


        int curMilli = dt.Millisecond;
        string strMilli = string.Empty;

        // Pads milliseconds to three digits so 5 ms parses as .005, not .5.
        if (curMilli < 10)
            strMilli = "00";
        else if (curMilli < 100)
            strMilli = "0";


        return double.Parse(DiffSeconds + "." +  strMilli + curMilli, System.Globalization.CultureInfo.InvariantCulture);
    }
}
