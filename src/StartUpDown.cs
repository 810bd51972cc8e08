using UnityEngine;
using UnityEngine.UI;
using System.Net.Sockets;
/// <summary>
/// Start and Update have empty bodies, so this component has no effect.
/// </summary>
public class StartUpDown : MonoBehaviour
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
