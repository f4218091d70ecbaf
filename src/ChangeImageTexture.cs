/*
 * Component with no members of its own; the attribute makes Unity add an Image wherever it is
 * attached.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class ChangeImageTexture : LocalMono
{
}
