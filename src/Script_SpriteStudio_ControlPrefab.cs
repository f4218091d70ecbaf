using UnityEngine;
using Library_SpriteStudio.Miscellaneousness;
using Library_SpriteStudio.Serialize;

/**
	SpriteStudio Player for Unity
	(Prefab management for operation of SpriteStudio animation - works in Edit Mode as well)
 */
[System.SerializableAttribute]
[UnityEngine.ExecuteInEditMode]
public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{	/* DrawRoutine Related Management Object */
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;

	public Object PrefabUnderControl;

	/* Initialization */
	// Use this for initialization
	void Start()
	{
		if(null != PrefabUnderControl)
		{	/* Set Target Prefab to instance as child of this class */
			// The cast throws if PrefabUnderControl is not a GameObject.
			GameObject GameObject_Work = Asset.PrefabInstantiateChild(gameObject, (GameObject)PrefabUnderControl); 
			if(null != GameObject_Work)
			{
				Script_SpriteStudio_Root ScriptRoot = GameObject_Work.GetComponent<Script_SpriteStudio_Root>();
				// A child without Script_SpriteStudio_Root stays instantiated but is not linked to
				// this controller.
				if(null != ScriptRoot)
				{	/* The instance of the prefab must have "Script_SpriteStudio_Root" */
					/* Sets the management object of the equipment in the instance prefab side */
					ScriptRoot.InstanceGameObjectControl = gameObject;
					/* It works when the management object of the instance of the prefab side has not been set */
					if(null == ScriptRoot.InstanceManagerDraw)
					{
						// A draw manager already set on the prefab is kept. This one is only a
						// fallback.
						ScriptRoot.InstanceManagerDraw = InstanceManagerDraw;
					}
				}
			}
		}
	}
}
