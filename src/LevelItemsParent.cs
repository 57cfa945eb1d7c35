/*
 * Restores each child item's shown or hidden state at startup from two parallel lists keyed by
 * child object name, and can rebuild those lists from the items found under it. Capturing clears
 * both lists, then appends name and visibility pairs in the same order, so index i of one list
 * always matches index i of the other.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelItemsParent : MonoBehaviour
{
    public List<string>   LevelItems_Keys   ;
    public List<bool>     LevelItems_Values ;

    // Use this for initialization

    void Start()
    {
        OnDeserialize();
    }

    void OnSerialize()
    {
        LevelItems_Keys.Clear();
        LevelItems_Values.Clear();

        var gameItems = this.GetComponentsInChildren(typeof(ILevelGameItemInterface));

        foreach(ILevelGameItemInterface gItem in gameItems)
        {
            LevelItems_Keys.Add(gItem.GetGameObjectName());
            LevelItems_Values.Add(gItem.GetVisibility());
        }
    }

    void OnDeserialize()
    {
        int count = 0;

        foreach(string key in LevelItems_Keys)
        {
            // Find takes the stored name as a path relative to this transform, and a zero duration
            // makes the change take effect at once.
            var item = this.transform.Find(key).GetComponent(typeof(ILevelGameItemInterface)) as ILevelGameItemInterface;

            if(LevelItems_Values[count] == true)
            {
                item.Show(0f);
            }
            else
            {
                item.Hide(0f);
            }

            count++;
        }
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
