/*
 * Holds a level number set in the Unity Inspector.
 */
using UnityEngine;

public class CheckDifficulty : MonoBehaviour
{
    public int level;
}
