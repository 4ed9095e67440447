/*
 * Declares a scene component whose Start does nothing.
 */
using UnityEngine;

public class PFSceneFunctionality : MonoBehaviour
{
    void Start () 
    {
    }
}
