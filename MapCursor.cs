/*
 * Marks the spawned cursor object so Map can find it by type.
 */
using UnityEngine;

[AddComponentMenu("Map/Map Cursor")]
public class MapCursor : MonoBehaviour
{
}
