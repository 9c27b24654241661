/*
 * Four trigger kinds with fixed integer values 0 to 3, covering rooms, passages and doors.
 */
using UnityEngine;

public enum TriggerType : int
{
    OnRoomCenter = 0,    // отлично
    OnPassageCenter = 1, // отлично
    OnCloseDoorPassage = 2,  
    OnCloseDoorRoom = 3  
}
