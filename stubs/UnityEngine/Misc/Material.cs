// Stand-in for Unity's Material (engine not present): holds values, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		internal Material() { }
		/// <summary>
		/// The shader is ignored, while Unity builds the material from it.
		/// </summary>
		public Material(Shader shader) { }
		public Material(Material source)
		{
			name = source.name;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
		}

		public Texture mainTexture { get => textures.TryGetValue("_MainTex", out var t) ? t : null; set => SetTexture("_MainTex", value); }

		public void SetTexture(string name, Texture value) => textures[name] = value;
	}
}
