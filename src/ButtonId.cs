/*
 * Holds the tags that raycast click handlers match buttons by.
 */
using UnityEngine;

public class ButtonId : MonoBehaviour {
   public string who;
   public string id;
   public int idLevel;
   
}
