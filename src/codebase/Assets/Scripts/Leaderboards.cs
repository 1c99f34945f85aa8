/*
 * Declares a MonoBehaviour component that, as shown, has no fields or methods.
 */
using UnityEngine;

public class Leaderboards : MonoBehaviour 
{
}
