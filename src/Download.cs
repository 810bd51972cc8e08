/*
 * Hooks this object's button to write one line of text into a file under the app's persistent data
 * folder, creating the file on first use and appending afterwards; a private helper deletes a
 * named file from a given folder.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net.Sockets;
using System.IO;
public class Download : MonoBehaviour {
	/// <summary>
	/// 获取暂存地址
	/// </summary>
	private string path;
	// Use this for initialization
	void Start () {
		// Set before the click handler is attached, because CreateFile builds its file location
		// from this field.
		path = Application.persistentDataPath;
		this.GetComponent<Button>().onClick.AddListener(()=> {
			CreateFile("BBB.text","sdf");

		});
	}
	public void CreateFile(string name,string info)
	{
		
		Debug.Log(path);

		   StreamWriter sw;
        FileInfo fi = new FileInfo((path  +"//"+ name));
        // CreateText starts a new file while AppendText keeps what is there, so each click adds
        // one more line to the same file.
        if(!fi.Exists)
        {

        sw = fi.CreateText();

        }
        else
        {

        sw = fi.AppendText();

        }

		sw.WriteLine(info);
        sw.Close();
        sw.Dispose();

	}

	/// <summary>
	/// 删除文件
	/// </summary>
	/// <param name="path"></param>
	/// <param name="name"></param>
	private void DeleteFile(string path,string name)
	{
		
		File.Delete(path + "//" + name);
	}
}
