/*
 * Stores string pairs in PlayerPrefs with every character of both key and value shifted up by 8,
 * and reverses the shift on read.
 */
using UnityEngine;

public class DataBase : MonoBehaviour
{
    public static DataBase instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public bool Has(string key)
    {
        // The key must pass through Encrypt here just as in Set, or stored entries are never
        // found.
        if (PlayerPrefs.HasKey(Encrypt(key)))
            return true;
        return false;
    }

    public void Set(string key, string val)
    {
        PlayerPrefs.SetString(Encrypt(key), Encrypt(val));
    }

    /// <summary>
    /// A missing key returns the text null, not a null reference, so callers must compare against
    /// that string.
    /// </summary>
    public string Get(string key)
    {
        if (PlayerPrefs.HasKey(Encrypt(key)))
        {
            return Decrypt(PlayerPrefs.GetString(Encrypt(key)));
        }
        else
            return "null";
    }

    /// <summary>
    /// Example: "ab" becomes "ij". Decrypt subtracts the same 8, so the two offsets must stay equal
    /// for stored data to read back.
    /// </summary>
    string Encrypt(string str)
    {
        string output = string.Empty;

        for (int i = 0; i < str.Length; ++i)
        {
            output += (char)(str[i] + 8);
        }

        return output;
    }

    string Decrypt(string str)
    {
        string output = string.Empty;

        for (int i = 0; i < str.Length; ++i)
        {
            output += (char)(str[i] - 8);
        }

        return output;
    }
}
