/*
 * Writes one line of text to a file, creating the file and logging when it does not exist,
 * otherwise appending.
 */
using System.IO;
using UnityEngine;
public class CreateFile
{
    public void WriteFileByLine(string file_path, string str_info)
    {
        StreamWriter sw;
        if (!File.Exists(file_path))
        {
            sw = File.CreateText(file_path);
            Debug.Log("文件创建成功！");
        }
        else
        {
            sw = File.AppendText(file_path);
        }
        sw.WriteLine(str_info);
        sw.Close();
        sw.Dispose();
    }
}
