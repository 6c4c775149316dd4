/*
 * Inspector-set data for a selectable character: its ID, coin price, sell mode, store item and
 * unlock flag.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Character Infos")]
public class CharacterInfos : MonoBehaviour
{
    public string nameID;
    public int coinPrice;
    public SellMode sellMode;
    public string storeItemID;
    public string apSalarEvent;
    public bool unlocked;
}
