/*
 * On start, reads the "BOSSINFO" preference and calls SignTimer only when that value is empty or
 * missing; SignTimer itself has no body.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using DG.Tweening;

public class BOSS : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
		string bossInfo = PlayerPrefs.GetString("BOSSINFO");

		if (string.IsNullOrEmpty( bossInfo))
		{


			SignTimer();
		}
		else
		{
		
		}
	}

	public void SignTimer()
	{
	}

}
