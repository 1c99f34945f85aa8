/*
 * Empty PropertyAttribute marker with no data; a PropertyDrawer can key on it.
 */
using UnityEngine;

 
public class MinMaxAttribute : PropertyAttribute { }
