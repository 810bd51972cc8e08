/*
 * Fills the input field with an account string taken from the encrypted device identifier.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FindAccount : MonoBehaviour
{
    public InputField input;

    void Start()
    {
        string deviceUID = SystemInfo.deviceUniqueIdentifier;
        // Keeps the 21 characters starting at index 3, so Substring throws if the encrypted string
        // is shorter than 24 characters.
        string account = EncryptionCode.Encrypt(deviceUID).Substring(3, 21);
        input.text = account;
    }
}
