using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShiningTrophy : MonoBehaviour {
    [SerializeField]
    private List<Image> stars;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < stars.Count; i++)
        {
        }
    }
}
