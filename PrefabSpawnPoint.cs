/*
 * Places a prefab in the scene at load. Awake instantiates m_Prefab at this marker's position and
 * rotation under the same parent, then destroys the marker. In the editor it draws an icon showing
 * whether a prefab is set, and the prefab's bounds when selected.
 */
using UnityEngine;

public class PrefabSpawnPoint : MonoBehaviour
{
    public GameObject m_Prefab;

	// Use this for initialization
	void Awake()
	{
        InstantiatePrefab();
        Destroy(gameObject);
	}

    [ContextMenu("Instantiate Prefab")]
    private void InstantiatePrefab()
    {
        GameObject go = Instantiate(m_Prefab,
                                transform.position,
                                transform.rotation) as GameObject;
        // Keeping the parent puts the copy where the marker sat in the hierarchy.
        go.transform.parent = transform.parent;
    }

	private void OnDrawGizmos()
	{
	    if (m_Prefab)
	    {
            Gizmos.DrawIcon(transform.position, "Prefab Spawn Point.psd");
        }
	    else
	    {
            Gizmos.DrawIcon(transform.position, "Prefab Spawn Point Empty.psd");
	    }
	}
	
	private void OnDrawGizmosSelected()
	{
        if (m_Prefab)
        {
            BoundingBoxDisplay.DrawBoundsOfHierarchy(transform, m_Prefab.transform);
        }
	}
}
