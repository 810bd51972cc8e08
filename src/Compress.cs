/*
 * Reads a text resource and runs it through EncryptionCode's rank encryption and decryption,
 * writing the original, encrypted and decrypted text to three fixed files. It then logs whether
 * the round trip returned the exact original text.
 */
using UnityEngine;

public class Compress
{
    public static void Create()
    {
        CreateFile createFile = new CreateFile();
        string original = Resources.Load<TextAsset>("爱的就是你").text;
        createFile.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA1.txt", original);
        string text = EncryptionCode.EncryptionRank(original);
        createFile.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA2.txt", text);
        text = EncryptionCode.DecryptionRank(text);
        createFile.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA3.txt", text);
        // Logs True only when DecryptionRank fully reverses EncryptionRank for this input.
        Debug.Log(text == original);
    }

    /// <summary>
    /// Writes content to a file whose name is built from number, so calls with the same number
    /// write to the same path.
    /// </summary>
    public static void Write(int number, string content)
    {
        CreateFile createFile = new CreateFile();
        createFile.WriteFileByLine(@"C:\Users\Administrator\Documents\NewFILE\AAA" + number + ".txt"
            , content);
    }
}
