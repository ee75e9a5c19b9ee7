/*
 * Keeps one game manager alive across scene loads, reachable through the static controller,
 * holding the running score and a three-entry high-score list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GM : MonoBehaviour
{
    public int score;
    
    public static GM controller;

    public List<int> records = new List<int>();
    
    private void Awake()
    {
        records.Insert(0, 0);
        records.Insert(1, 0);
        records.Insert(2, 0);
        if (controller == null)
        {
            controller = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

}
