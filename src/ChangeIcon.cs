using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty component; its Start and Update do nothing.
/// </summary>
public class ChangeIcon : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
