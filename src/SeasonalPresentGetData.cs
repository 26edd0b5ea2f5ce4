/*
 * Pairs an event name with a prefab for an insert animation in a Unity asset; this code exposes no
 * setters for either.
 */
using UnityEngine;

public class SeasonalPresentGetData : ScriptableObject 
{
    [SerializeField]
    private string eventName;

    [SerializeField] 
    private GameObject insertAnimPrefab;
    
    public string EventName 
    { 
        get 
        { 
            return eventName; 
        } 
    }

    public GameObject InsertAnimPrefab 
    {
        get 
        {
            return insertAnimPrefab; 
        }
    }
}
