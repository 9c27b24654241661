/*
 * Three column identifiers, values 0 to 2, labelled C1 to C3 on screen.
 */
using UnityEngine;

public enum CN : int
{
    C1 = 0,
    C2 = 1,
    C3 = 2
}
