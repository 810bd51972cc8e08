using UnityEngine;

public class Compress
{
    public static void Create()
    {
        CreateFile createFile = new CreateFile();
        // Round-trip check: writes the source text, its EncryptionRank form and the decrypted
        // result to three files.
        string original = Resources.Load<TextAsset>("爱的就是你").text;
        createFile.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA1.txt", original);
        string ccc = EncryptionCode.EncryptionRank(original);
        createFile.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA2.txt", ccc);
        ccc = EncryptionCode.DecryptionRank(ccc);
        createFile.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA3.txt", ccc);
        // Logs True only when DecryptionRank exactly restores the loaded text.
        Debug.Log(ccc == original);
    }

    public static void Write(int path, string content)
    {
        CreateFile createFile = new CreateFile();
        // The number becomes part of the file name, so 3 writes AAA3.txt in the NewFILE folder.
        createFile.WriteFileByLine(@"C:\Users\Administrator\Documents\NewFILE\AAA" + path + ".txt"
            , content);
    }
}
