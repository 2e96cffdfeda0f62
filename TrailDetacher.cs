using UnityEngine;

// Let's a projectile's contrails fade out even after it is destroyed
public class TrailDetacher : MonoBehaviour
{
    public GameObject m_Trail;
    public float m_Duration = 10.0f;
    
    /// <summary>
    /// Unparents the trail so it survives the projectile being destroyed, then removes it after
    /// m_Duration seconds.
    /// </summary>
    private void OnDestroyed() {
        if (m_Trail) {
            m_Trail.transform.parent = null;
            Destroy(m_Trail, m_Duration);
        }
    }
}
