using Messages;
using UnityEngine;
using UnityEngine.UI;
using CommonLib;

/// <summary>
/// Empty component.
/// </summary>
public class WinPlayerProfiles : MonoBehaviour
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
