/*
 * An empty ScriptableObject base that data assets such as GameResourceInfo derive from.
 */
using UnityEngine;

public class DBItem : ScriptableObject
{
}
