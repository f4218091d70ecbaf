/*
 * Subclass of SimplePolygon that sets visible to true before the base setup runs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimplePolygon2 : SimplePolygon
{
    protected override void onAwake()
    {
        visible = true;
        base.onAwake();
    }
}
