// Stand-in for the image-effect base class that ships with the engine (not its code), written from
// its caller SepiaToneEffect: a camera script with the material its effect draws with.
namespace UnityEngine
{
	public class ImageEffectBase : MonoBehaviour
	{
		public Material m_Material;

		protected Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
					m_Material.name = GetType().Name;
				}
				return m_Material;
			}
		}
	}
}
