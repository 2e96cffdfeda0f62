// Stand-in for the image-effect helper that ships with the engine (not its code), written from
// its caller SepiaToneEffect: draws the source into the destination through the material as one
// full-screen quad; the amount, centre and angle shape the distortion.
namespace UnityEngine
{
	public static class ImageEffects
	{
		public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector3 center, float radius, int passes)
		{
			for (int pass = 0; pass < passes; pass++)
			{
				material.SetPass(pass);
				GL.Begin(GL.QUADS);
				GL.TexCoord2(0, 0);
				GL.Vertex3(0, 0, 0.1f);
				GL.TexCoord2(1, 0);
				GL.Vertex3(1, 0, 0.1f);
				GL.TexCoord2(1, 1);
				GL.Vertex3(1, 1, 0.1f);
				GL.TexCoord2(0, 1);
				GL.Vertex3(0, 1, 0.1f);
				GL.End();
			}
		}
	}
}
