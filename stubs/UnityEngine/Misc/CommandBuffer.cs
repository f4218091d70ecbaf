// Stand-in for Unity's UnityEngine.Rendering.CommandBuffer (engine not present): holds values, draws nothing.
// The commands are recorded as text lines in Commands, in the order they were given.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public class CommandBuffer
	{
		public readonly List<string> Commands = new List<string>();

		public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) =>
			Commands.Add("GetTemporaryRT " + nameID + " " + width + "x" + height + " " + depthBuffer + " " + filter);
		public void ReleaseTemporaryRT(int nameID) => Commands.Add("ReleaseTemporaryRT " + nameID);
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) =>
			Commands.Add("Blit " + source + " " + dest);
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) =>
			Commands.Add("Blit " + source + " " + dest + " " + (mat == null ? "null" : mat.name));
	}

	public struct RenderTargetIdentifier
	{
		readonly int nameID;
		readonly BuiltinRenderTextureType type;

		public RenderTargetIdentifier(int nameID) { this.nameID = nameID; type = BuiltinRenderTextureType.PropertyName; }
		public RenderTargetIdentifier(BuiltinRenderTextureType type) { nameID = -1; this.type = type; }

		public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
		public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);

		public override string ToString() => type == BuiltinRenderTextureType.PropertyName ? "#" + nameID : type.ToString();
	}

	public enum BuiltinRenderTextureType
	{
		PropertyName = -4,
		CurrentActive = 1,
		CameraTarget = 2,
	}

	public enum CameraEvent
	{
		BeforeDepthTexture = 0,
		AfterEverything = 22,
	}
}
