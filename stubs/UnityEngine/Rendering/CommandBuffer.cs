// Stand-in for Unity's UnityEngine.Rendering.CommandBuffer (engine not present): draws nothing.
namespace UnityEngine.Rendering
{
	public class CommandBuffer
	{
		public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) { }
		public void ReleaseTemporaryRT(int nameID) { }
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
	}

	public struct RenderTargetIdentifier
	{
		/// <summary>
		/// Every id and built-in type converts to the same default value, while Unity keeps which
		/// target was meant.
		/// </summary>
		public static implicit operator RenderTargetIdentifier(int nameID) => default;
		public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => default;
	}

	public enum BuiltinRenderTextureType
	{
		CurrentActive = 1,
		CameraTarget = 2,
	}

	public enum CameraEvent
	{
		BeforeDepthTexture = 0,
		AfterEverything = 22,
	}
}
