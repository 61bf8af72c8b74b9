/*
 * Shows a single move name in a text label set through SetMoveName.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveBreak : MonoBehaviour
{
    [SerializeField] private Text moveName;

    public void SetMoveName(string moveName)
    {
        this.moveName.text = moveName;
    }
}
