/*
 * Provides static DES helpers that turn a string into Base64 ciphertext and back, plus an Awake
 * that starts a coroutine loading a CSV into GlobalData.WxSkilList. Both helpers build the DES key
 * from the first eight characters of the given key, UTF-8 encoded, and use the static Keys array
 * as the IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


public class ResupdateTest : ResUpdate
{
    public static String Key = "KEY_PLACEHOLDER";
    /// <summary>
    /// Used as the IV by both helpers; it must stay eight bytes, the DES block size.
    /// </summary>
    static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    void Awake()
    {
        StartCoroutine(Helper.LoadCsvYield<WxSkill>("prisalio_wx_skill", GlobalData.WxSkilList, 1));
    }
    public static String EncryptDES(String encryptString, String encryptKey)
    {
        try
        {
            // A key shorter than eight characters, or one whose first eight characters encode to
            // more than eight bytes, throws, and the method then returns the input unchanged.
            byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
            DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new System.IO.MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Convert.ToBase64String(mStream.ToArray());
        }
        catch (Exception ex)
        {
            // Any failure returns the plaintext as-is, so callers get unencrypted text back.
            return encryptString;
        }
    }

    public static String DecryptDES(String decryptString, String decryptKey)
    {
        try
        {
            byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
            byte[] rgbIV = Keys;
            // Input must be Base64 produced with the same key and IV; bad Base64 or padding
            // throws, and the input string is returned unchanged.
            byte[] inputByteArray = Convert.FromBase64String(decryptString);
            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return System.Text.Encoding.UTF8.GetString(mStream.ToArray());
        }
        catch (Exception ex)
        {
            return decryptString;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
