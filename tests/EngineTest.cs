using UnityEngine;

/// <summary>Each test starts from a fresh engine state (the engine's state is static).</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		Host.Reset();
	}
}
