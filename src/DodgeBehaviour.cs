/*
 * Holds empty DodgeStart and DodgeEnd hooks for a fighter's dodge.
 */
using UnityEngine;

public class DodgeBehaviour : MonoBehaviour 
{

    public void DodgeStart()
    {
    }

    public void DodgeEnd()
    {
    }
}
