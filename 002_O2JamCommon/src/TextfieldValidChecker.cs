/*
 * Validates one sign-up text field by rule type and shows the result by turning one of two sprites
 * on and the other off. A caller passes the field's text and a ValidType to Check. Check sends it
 * to a private rule and stores the outcome only in the sprites' active state, which isValid later
 * reads back. The confirm-password rule also reads another field's text through target, so that
 * field must be linked and filled.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;

public class TextfieldValidChecker : MonoBehaviour 
{
    public enum ValidType
    {
        None = 0,
        ID,
        Password,
        ConfirmPassword,
        Email,
    }

    public SimpleSprite Valid;
    public SimpleSprite Invalid;

    public FT_Text target;

    char[] emailSplit = new char[] { '@' };

    /// <summary>
    /// Reads the outcome of the last Check from the Valid sprite; before any Check it reflects
    /// whatever state the sprite starts in.
    /// </summary>
    public bool isValid()
    {
        return Valid.gameObject.active;
    }

    public void Check(ValidType checkType, ref string str)
    {
        // ValidType.None matches no branch, so it stays false and the Invalid sprite is shown.
        bool isValid = false;

        if (checkType == ValidType.ID)
        {
            isValid = IDCheck(ref str);
        }
        else if (checkType == ValidType.Password)
        {
            isValid = PasswordCheck(ref str);
        }
        else if (checkType == ValidType.Email)
        {
            isValid = EmailCheck(ref str);
        }
        else if (checkType == ValidType.ConfirmPassword)
        {
            isValid = ConfirmPasswordCheck(ref str);
        }

        Valid.gameObject.active = isValid;
        Invalid.gameObject.active = !isValid;
    }

    public static bool IsAlphabetOrNum(ref string str)
    {
       // Null or empty input returns false before the pattern is built.
       if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        System.Text.RegularExpressions.Regex symbol_regex = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9]");
        byte[] utf8Bytes = DRATERIA_Text.StringToUTF8ByteArray(str);
        System.Text.Encoding enc = System.Text.Encoding.UTF8;
        string ch = enc.GetString(utf8Bytes);

        Debug.Log("Check :" + ch);
        if (symbol_regex.IsMatch(ch))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    
    bool IDCheck(ref string str)
    {
        // Accepts 4 to 12 characters, each an ASCII digit (48–57), uppercase letter (65–90) or
        // lowercase letter (97–122); "ab12" passes, while "abc" and "ab_12" fail.
        if (str.Length > 3 && str.Length <= 12)
        {
            for (int i = 0; i < str.Length; ++i)
            {
                //알파벳 또는 숫자
                if ((str[i] >= 48 && str[i] < 58) || (str[i] >= 65 && str[i] < 91) || (str[i] >= 97 && str[i] < 123))
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    bool PasswordCheck(ref string str)
    {
        // Only length is tested: 4 to 12 characters of any kind.
        if (str.Length < 4 || str.Length > 12)
        {
            return false;
        }

        return true;
    }

    bool ConfirmPasswordCheck(ref string str)
    {
        // Fails when no source field is linked, and also when the source's own text fails the
        // password rule, so an empty pair never counts as a match.
        if (target == null)
        {
            return false;
        }

        if (!PasswordCheck(ref target.m_SettedText))
        {
            return false;
        }

        if (str != target.m_SettedText)
        {
            return false;
        }
        
        return true;
    }

    bool EmailCheck(ref string str)
    {
        string[] splitStr = str.Split(emailSplit);
        if (splitStr.Length < 2)
        {
            return false;
        }

        if (!str.Contains("."))
        {
            return false;
        }

        return true;
    }
}
