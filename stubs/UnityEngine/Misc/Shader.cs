// Stand-in for Unity's Shader (engine not present): holds values, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		// Each property name gets its own number, the same one every time it is asked for.
		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id))
			{
				id = ids.Count + 1;
				ids[name] = id;
			}
			return id;
		}
	}
}
