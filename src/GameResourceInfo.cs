/*
 * An empty DBItem subtype that adds nothing of its own.
 */
using UnityEngine;

public class GameResourceInfo : DBItem
{
}
